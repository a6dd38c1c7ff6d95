/*
 * Runs the customer-serving level mode. Customers are built one by one from the entries of a
 * loaded info list and are fed by chips and substrates destroyed on the field. Start spawns up to
 * three customers and launches a per-frame routine that advances the timer and raises the goal,
 * time-limit or move-limit event. Each destroy event starts a feeding routine that picks one
 * customer and flies an effect from the target to it. When a customer's last in-flight effect
 * lands and it is no longer hungry, it hides and is destroyed, the served counter goes up, and a
 * replacement may spawn. The counter's current value plus the on-screen count index the info
 * array, so changing either elsewhere shifts which entry the next customer gets.
 */
using Framework;
using Framework.Types;

using Game.Chips;
using Game.Data;
using Game.Effects;
using Game.Events;
using Game.Fields;
using Game.Levels;
using Game.Services;
using Game.Slots;
using Game.Substrates;
using Game.Types;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplays
{
    /// <summary>
    /// Типы механики испытаний уровня.
    /// Уровень
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class CustomersGameplay : Gameplay,
        IChipDestroyHandler,
        IChipsCombineHandler,
        IChipsSwapHandler,
        ISubstrateDestroyHandler
    {
        /// <summary>
        /// Счетчик посетителей.
        /// </summary>
        [SerializeField, Tooltip("Счетчик посетителей.")]
        private Int32Counter m_customersCounter;
        /// <summary>
        /// Per-customer settings, one entry per customer to serve; its length becomes the counter's
        /// maximum in Load and OnValidate.
        /// </summary>
        [SerializeField]
        private CustomerInfoList m_customerInfoList;
        /// <summary>
        /// Количество обслуженных посетителей для получения первой звезды.
        /// </summary>
        [SerializeField, Tooltip("Нужно обслужить посетителей для получения 1 звезды.")]
        private Int32 m_customerTarget1;
        /// <summary>
        /// Количество обслуженных посетителей для получения второй звезды.
        /// </summary>
        [SerializeField, Tooltip("Нужно обслужить посетителей для получения 2 звезд.")]
        private Int32 m_customerTarget2;
        /// <summary>
        /// Количество обслуженных посетителей для получения третьей звезды.
        /// </summary>
        [SerializeField, Tooltip("Нужно обслужить посетителей для получения 3 звезд.")]
        private Int32 m_customerTarget3;
        /// <summary>
        /// Customers currently on screen, in spawn order; feeding scans it front to back for a
        /// hungry match, then back to front for any match.
        /// </summary>
        [SerializeField, ReadOnly]
        private List<Customer> m_customersList;

        public CustomersGameplay()
        {

        }

        public override Boolean IsCompleted
        {
            get
            {
                List<Customer> customersList = CustomersList;
                Int32 customersListCount = customersList.Count;
                Int32 countersRemains = CustomersCounter.Remains;
                // Completed when every customer still counted as remaining is already on screen
                // and none of them is hungry, e.g. 3 on screen, Remains 3, all fed; an empty list
                // with Remains 0 also counts, since Exists on an empty list returns false.
                if (customersListCount == countersRemains)
                {
                    if (!customersList.Exists(item => item.IsHungry))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Customers
        public Int32Counter CustomersCounter
        {
            get
            {
                if (m_customersCounter == null)
                {
                    m_customersCounter = new Int32Counter();
                }
                return m_customersCounter;
            }
        }
        public Int32 CustomerTarget1
        {
            get
            {
                return m_customerTarget1;
            }
            private set
            {
                m_customerTarget1 = value;
            }
        }
        public Int32 CustomerTarget2
        {
            get
            {
                return m_customerTarget2;
            }
            private set
            {
                m_customerTarget2 = value;
            }
        }
        public Int32 CustomerTarget3
        {
            get
            {
                return m_customerTarget3;
            }
            private set
            {
                m_customerTarget3 = value;
            }
        }

        // CustomerInfo
        private CustomerInfoList CustomerInfoList
        {
            get
            {
                return m_customerInfoList;
            }
            set
            {
                m_customerInfoList = value;
            }
        }

        protected override sealed void OnDisable()
        {
            base.OnDisable();
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            eventServiceProvider.RemoveListener<IChipDestroyHandler>(this);
            eventServiceProvider.RemoveListener<IChipsCombineHandler>(this);
            eventServiceProvider.RemoveListener<IChipsSwapHandler>(this);
            eventServiceProvider.RemoveListener<ISubstrateDestroyHandler>(this);
            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            // Replaces the provider registered in OnEnable with null, pairing this disable with
            // that enable.
            localizationServiceProvider.SetString("{gameplay_customers_max}", null);
        }

        protected override sealed void OnEnable()
        {
            base.OnEnable();
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            // These four subscriptions are paired with the removals in OnDisable, so re-enabling
            // does not register this object twice.
            eventServiceProvider.AddListener<IChipDestroyHandler>(this);
            eventServiceProvider.AddListener<IChipsCombineHandler>(this);
            eventServiceProvider.AddListener<IChipsSwapHandler>(this);
            eventServiceProvider.AddListener<ISubstrateDestroyHandler>(this);
            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            // The lambda is called by the localization service when text is built, not now, so it
            // shows MaxValue as it is at that time, such as after Load has set it.
            localizationServiceProvider.SetString("{gameplay_customers_max}", () =>
            {
                Int32 maxValue = CustomersCounter.MaxValue;
                return maxValue.ToString();
            });
        }

        protected override sealed void OnValidate()
        {
            // After the base checks, the counter's maximum follows the number of configured
            // customers, e.g. 8 info entries give MaxValue 8.
            base.OnValidate();
            // CustomersCounter
            CustomersCounter.MaxValue = CustomerInfoList.Length;
            // Each target is then limited to 0–100 and chained so target1 ≤ target2 ≤ target3 ≤
            // MaxValue: with 5, 2, 10 and MaxValue 8, target1 becomes 2, target2 stays 2, target3
            // becomes 8.
            CustomersCounter.Clamp();
            // CustomerTarget1
            CustomerTarget1 = CustomersGameplayUtility.ClampCustomerTarget(CustomerTarget1);
            // CustomerTarget2
            CustomerTarget2 = CustomersGameplayUtility.ClampCustomerTarget(CustomerTarget2);
            // CustomerTarget3
            CustomerTarget3 = CustomersGameplayUtility.ClampCustomerTarget(CustomerTarget3);
            // CustomerTarget1
            CustomerTarget1 = Mathf.Clamp(CustomerTarget1, 0, CustomerTarget2);
            // CustomerTarget2
            CustomerTarget2 = Mathf.Clamp(CustomerTarget2, CustomerTarget1, CustomerTarget3);
            // CustomerTarget3
            CustomerTarget3 = Mathf.Clamp(CustomerTarget3, CustomerTarget2, CustomersCounter.MaxValue);
        }

        protected override sealed void Reset()
        {
            base.Reset();
            // CustomersCounter
            CustomersCounter.Clamp();
            CustomersCounter.Reset();
            // CustomerTarget1
            CustomerTarget1 = CustomersGameplayUtility.CUSTOMER_TARGET_1_VALUE_DEFAULT;
            // CustomerTarget2
            CustomerTarget2 = CustomersGameplayUtility.CUSTOMER_TARGET_2_VALUE_DEFAULT;
            // CustomerTarget3
            CustomerTarget3 = CustomersGameplayUtility.CUSTOMER_TARGET_3_VALUE_DEFAULT;
        }

        private void Start()
        {
            // Customers exist before the update routine makes its first check.
            CreateCustomers();
            // Operation
            Operation updateOperation = new Operation(this, DoUpdateRoutine);
            updateOperation.Start();
            // The destroy handlers read UpdateOperation.IsComplete, and it is assigned only here,
            // so those events are expected only after Start has run.
            UpdateOperation = updateOperation;
        }


        public override void Load(Bundle _bundle)
        {
            // Targets are read first, then the info list, and the counter's maximum is taken from
            // the list length last. If a target key is missing, the utility getter writes its
            // default into the bundle.
            base.Load(_bundle);
            // CustomerTarget1
            CustomerTarget1 = CustomersGameplayUtility.GetCustomerTarget1(_bundle);
            // CustomerTarget2
            CustomerTarget2 = CustomersGameplayUtility.GetCustomerTarget2(_bundle);
            // CustomerTarget3
            CustomerTarget3 = CustomersGameplayUtility.GetCustomerTarget3(_bundle);
            // CustomerInfoList
            CustomerInfoList = CustomersGameplayUtility.GetCustomerInfoList(_bundle);
            // CustomersCounter
            CustomersCounter.MaxValue = CustomerInfoList.Length;
            CustomersCounter.Clamp();
        }

        void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            // Feeding runs only while the update operation is not complete; each destroyed chip
            // feeds at most one customer, in its own coroutine.
            if (!UpdateOperation.IsComplete)
            {
                StartCoroutine(FeedCustomersRoutine(_chip));
            }
        }

        void IChipsCombineHandler.OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType)
        {
            // Only forwards to the base virtual handler, which counts the move.
            OnChipsCombine(_slot0, _chip0, _slot1, _chip1, _chipsCombineType);
        }

        void IChipsSwapHandler.OnChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
        {
            OnChipsSwap(_slot0, _chip0, _slot1, _chip1);
        }

        void ISubstrateDestroyHandler.OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType)
        {
            // Substrates feed customers the same way chips do, under the same check.
            if (!UpdateOperation.IsComplete)
            {
                StartCoroutine(FeedCustomersRoutine(_substrate));
            }
        }

        private Field Field
        {
            get
            {
                Level level = Level;
                Field field = level.Field;
                return field;
            }
        }

        public List<Customer> CustomersList
        {
            get
            {
                if (m_customersList == null)
                {
                    m_customersList = new List<Customer>();
                }
                return m_customersList;
            }
        }

        private IEnumerator DoUpdateRoutine()
        {
            // Waits one frame before reading Level and its Field. The routine then keeps these
            // cached references for its whole life, so a Level assigned later is not seen.
            yield return null;
            // Variables
            // EventServiceProvider
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            // Level
            Level level = Level;
            // Field
            Field field = level.Field;
            // TimeCounter
            Timer timeCounter = TimeCounter;
            // MovesCounter
            Int32Counter movesCounter = MovesCounter;
            // UpdateOperation
            Operation updateOperation = UpdateOperation;
            // Update
            while (true)
            {
                // Each pass waits a frame and advances the timer only while the level is started.
                // The goal is checked first, so a level completed on the same frame its limits are
                // hit reports success. The time and move limits are checked only while the field
                // is not locked; if both are full on one frame, the time-limit event wins. Pause
                // is set on the operation before each event is raised.
                yield return null;
                // LevelStarted
                if (level.IsStarted)
                {
                    // TimeCount
                    timeCounter.Update(Time.deltaTime);
                    // Goal
                    if (IsCompleted)
                    {
                        // UpdateOperation
                        updateOperation.Pause = true;
                        // LevelGoalComplete
                        eventServiceProvider.OnLevelGoalComplete();
                    }
                    // FieldUnlocked
                    else if (!((ILockable)field).IsLocked)
                    {
                        // DoWaitForUnlock
                        field.DoWaitUnlock(0.2f);
                        // LevelTimeLimitReached
                        if (HasTimeLimit && timeCounter.IsFull)
                        {
                            // UpdateOperation
                            updateOperation.Pause = true;
                            // LevelTimeLimitReached
                            eventServiceProvider.OnLevelTimeLimitReached();
                        }
                        // LevelMoveLimitReached
                        else if (HasMoveLimit && movesCounter.IsFull)
                        {
                            // UpdateOperation
                            updateOperation.Pause = true;
                            // LevelMoveLimitReached
                            eventServiceProvider.OnLevelMoveLimitReached();
                        }
                    }
                }
            }
        }

        private void CreateCustomer()
        {
            // GenerateNewCustomer reads CustomersList.Count to pick the info entry, so the
            // customer is added only after it is generated; adding first would skip an entry.
            Customer customer = GenerateNewCustomer();
            CustomersList.Add(customer);
        }

        private void CreateCustomers()
        {
            Int32Counter customersCounter = CustomersCounter;
            Int32 remains = customersCounter.Remains;
            // At most three customers are on screen at once, fewer when fewer remain, e.g. Remains
            // 2 creates two.
            const Int32 count = 3;
            for (Int32 i = 0; i < count && i < remains; i++)
            {
                CreateCustomer();
            }
        }

        private void DestroyCustomer(Customer _customer)
        {
            // Remove returning false makes a second call for the same customer a no-op, so the
            // counter rises once per customer.
            if (CustomersList.Remove(_customer))
            {
                UnityEngine.Object.Destroy(_customer.gameObject);
                Int32Counter customersCounter = CustomersCounter;
                // The served count is capped at MaxValue.
                if (customersCounter.MaxValue > customersCounter.CurrentValue)
                {
                    customersCounter.CurrentValue++;
                }
                Int32 customersListCount = CustomersList.Count;
                // A replacement spawns only while more customers are unserved than are on screen.
                // With MaxValue 10, CurrentValue 4 and 2 on screen, 6 > 2, so one is created. With
                // CurrentValue 8, 2 is not > 2, so the queue shrinks toward the end.
                Int32 customersCounterDifferance = customersCounter.MaxValue - customersCounter.CurrentValue;
                if (customersCounterDifferance > customersListCount)
                {
                    CreateCustomer();
                }
            }
        }

        private IEnumerator FeedCustomersRoutine(Entity _target)
        {
            // The count is read once. The first pass looks front to back for a hungry customer
            // that accepts the target, and the second falls back to the last accepting customer
            // even if it is not hungry. Only the first match is fed; if no customer accepts the
            // target, nothing happens.
            Int32 customersCount = CustomersList.Count;
            // Target
            for (Int32 i = 0; i < customersCount; i++)
            {
                Customer customer = CustomersList[i];
                if (customer.IsAcceptable(_target) && customer.IsHungry)
                {
                    yield return StartCoroutine(DoAnimateFeedCustomerRoutine(customer, _target, true));
                    yield break;
                }
            }
            // Standart
            for (Int32 i = customersCount - 1; i >= 0; i--)
            {
                Customer customer = CustomersList[i];
                if (customer.IsAcceptable(_target))
                {
                    yield return StartCoroutine(DoAnimateFeedCustomerRoutine(customer, _target, true));
                    yield break;
                }
            }
        }

        private IEnumerator DoAnimateFeedCustomerRoutine(Customer _customer, Entity _target, Boolean _playTargetMove)
        {
            Boolean running = true;
            // WaitingForTargets counts effects still flying toward this customer, so a customer
            // fed twice in quick succession hides only after the later effect lands.
            ++_customer.WaitingForTargets;
            Action onFinish = () =>
            {
                running = false;
                --_customer.WaitingForTargets;
                // TargetCount is capped at TargetLimit.
                if (_customer.TargetCount < _customer.TargetLimit)
                {
                    _customer.TargetCount++;
                }
                // The customer hides only when no other effect is pending and IsHungryNow is
                // false; otherwise OnRecieve handles this arrival. The hide callback later
                // destroys the customer through OnCompleteCustomerHide.
                if (_customer.WaitingForTargets == 0 && !_customer.IsHungryNow)
                {
                    _customer.OnCompleteCustomerHide += OnCompleteCustomerHide;
                    _customer.OnHide();
                }
                else
                {
                    _customer.OnRecieve();
                }
            };
            // CustomerOrderEffect
            if (_playTargetMove)
            {
                if (_target != null && _customer != null)
                {

                    // Variables
                    Transform targetTransform = _target.transform;
                    Transform customerTransform = _customer.transform;
                    Vector3 targetLossyScale = targetTransform.lossyScale;
                    Color targetColor = GetColor(_target);
                    SpriteRenderer targetSpriteRenderer = _target.GetSpriteRenderer(0);
                    Sprite targetSprite = targetSpriteRenderer.sprite;
                    Vector2 targetPosition = targetTransform.position;
                    Vector2 customerPosition = customerTransform.position;
                    Vector2 direction = customerPosition - targetPosition;
                    Single distance = direction.magnitude;
                    Single speed = 10f;
                    // Flight time comes from Utility.GetDuration over the target-to-customer
                    // distance at speed 10, then is clamped to 0.4–1.6 seconds, so very short or
                    // very long flights still get a bounded duration.
                    Single duration = Utility.GetDuration(distance, speed);
                    duration = Mathf.Clamp(duration, 0.4f, 1.6f);
                    // PlayCustomerOrderEffect
                    PlayCustomerOrderEffect(targetPosition, targetLossyScale, customerTransform, targetSprite, targetColor, duration, 0f, onFinish);
                }
            }
            else
            {
                // Without the flying effect the finish step runs at once, so the wait loop below
                // never yields.
                onFinish();
            }

            // The routine ends only after onFinish has run, which lets FeedCustomersRoutine's
            // yield wait for the effect to land.
            while (running)
            {
                yield return null;
            }
        }

        public void OnCompleteCustomerHide(Customer _customer)
        {
            // The handler is removed before destruction so the customer's delegate no longer
            // refers to this gameplay.
            if (_customer.OnCompleteCustomerHide != null)
            {
                _customer.OnCompleteCustomerHide -= OnCompleteCustomerHide;
            }
            DestroyCustomer(_customer);
        }

        private Color GetColor(AComponent _component)
        {
            // Only IColorChip components supply a color; all other components tint the effect
            // white.
            if (_component is IColorChip)
            {
                IColorChip colorChip = _component as IColorChip;
                EColor color = colorChip.Color;
                Color returnColor = color.ConvertToColor();
                return returnColor;
            }
            return Color.white;
        }

        private void PlayCustomerOrderEffect(Vector3 _startPosition, Vector3 _startScale, Transform _transform, Sprite _sprite, Color _color, Single _duration, Single _delay, Action _onFinish)
        {
            CustomerOrderEffect customerOrderEffect = ContentServiceProvider.Create<Entity>("Prefabs/Effects/CustomerOrderEffect", true) as CustomerOrderEffect;
            Transform effectTransform = customerOrderEffect.transform;
            effectTransform.position = _startPosition;
            effectTransform.localScale = _startScale;
            customerOrderEffect.Sprite = _sprite;
            customerOrderEffect.Color = _color;
            // The effect is placed at the target before being parented to the customer. SetParent
            // with its default keeps the world position, so the flight starts where the target was
            // and ends at the customer's position.
            effectTransform.SetParent(_transform);
            Vector3 endPosition = _transform.position;
            customerOrderEffect.EndPosition = endPosition;
            Vector3 lossyScale = _transform.lossyScale;
            // The end scale is the reciprocal of the customer's world scale, e.g. a lossy scale of
            // (2, 2, 1) gives (0.5, 0.5, 1).
            Vector3 endScale = new Vector3(
                1f / lossyScale.x,
                1f / lossyScale.y,
                1f / lossyScale.z
                );
            customerOrderEffect.EndScale = endScale;
            customerOrderEffect.Duration = _duration;
            customerOrderEffect.Delay = _delay;
            // The finish callback is handed to the effect; calling it is what releases the waiting
            // feed routine.
            customerOrderEffect.OnComplete = _onFinish;
            customerOrderEffect.Play();
        }

        private Customer GenerateNewCustomer()
        {
            // CustomerInfo
            CustomerInfo[] customerInfoArray = CustomerInfoList.CustomerInfoArray;
            // The index is served plus on-screen customers, i.e. the next unused entry: with
            // CurrentValue 4 and 2 on screen, entry 6 is used. DestroyCustomer creates a customer
            // only while MaxValue - CurrentValue exceeds the list count, which keeps this index
            // below MaxValue, the array length.
            CustomerInfo customerInfo = customerInfoArray[CustomersCounter.CurrentValue + CustomersList.Count];
            // Customer
            GameObject customerPrefab = ContentServiceProvider.Create<GameObject>("Prefabs/Gameplays/Customer", false);
            Customer customer = customerPrefab.GetComponent<Customer>();
            customer.TargetAssetId = customerInfo.TargetAssetId;
            // Each customer wants a random number of targets drawn from its entry's
            // MinTarget..MaxTarget range, counted from zero.
            Int32 targetLimit = Utility.GetRandomInt32(customerInfo.MinTarget, customerInfo.MaxTarget);
            customer.TargetLimit = targetLimit;
            customer.TargetCount = 0;
            // Return
            return customer;
        }
    }
}
