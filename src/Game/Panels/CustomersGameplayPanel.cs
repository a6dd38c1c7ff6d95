/*
 * Runs the HUD for customer-order levels. OnEnable registers for win and pause events, extends
 * move or time limits with edition bonuses and plays a load sound. The update routine then polls
 * CustomersGameplay every 0.2 s to refresh moves, time, remaining customers and the blender fill
 * and stars, and it hands undistributed customers to empty CustomerMark slots. Slots call back
 * into GetCustomerSpriteRandom to pick a face that no slot currently shows. m_customersDistributed
 * only ever grows, so each customer is handed to a slot at most once.
 */
using System.Collections;
using System.Collections.Generic;
using Framework.Events;
using Game.Data;
using Game.Editions;
using Game.Events;
using Game.Gameplays;
using Game.NEW;
using Game.Services;
using Framework.Types;
using UnityEngine;
using UnityEngine.UI;
using AudioClipInfo = Game.NEW.Data.AudioClipInfo;
using ILevelWinHandler = Game.Events.ILevelWinHandler;
using Game.Panels;

namespace Game.Panels
{
    public sealed class CustomersGameplayPanel : GameplayPanel, ILevelWinHandler, IPauseHandler
    {
        #region Fields

        [SerializeField]
        private Game.Settings.GlobalSettings m_globalSettgins;

        [SerializeField]
        private Game.Settings.CustomersGameplaySettings m_customersGameplaySettings;

        [SerializeField]
        DropBoosters boostersPanel;

        [SerializeField, Tooltip("Поле для отображения числа оставшихся посетителей.")]
        private Text m_remainingCustomersTextField;

        [SerializeField]
        private CustomerMark m_prefabCustomerMark;

        [SerializeField]
        private Transform m_customersArea;

        [SerializeField]
        private CustomerMark[] m_customerMarkArray;

        CustomersGameplay m_customersGameplay;
        private List<Customer> m_customersDistributed = new List<Customer>();

        [SerializeField, Header("Audio")]
        private AudioClipInfo m_levelLoadedSound;

        [SerializeField]
        private AudioClipInfo m_allOrdersCompleted;

        #endregion Fields

        #region Properties

        #region BlenderPanel

        [Header("Blender Panel")]
        [SerializeField]
        Blender m_blender;
        [SerializeField]
        BlenderStar m_blenderStars;
        BlenderStar BlenderStar
        {
            get{return m_blenderStars; }
        }

        private Settings.CustomersGameplaySettings CustomersGameplaySettings
        {
            get { return m_customersGameplaySettings; }
        }

        #endregion

        public int RemainingCustomers
        {
            set
            {
                if (m_remainingCustomersTextField == null)
                {
                    return;
                }

                m_remainingCustomersTextField.text = value.ToString();
            }
        }

        /// <summary>
        /// When nothing is assigned in the inspector, this falls back to every CustomerMark under
        /// the customers area, inactive ones included.
        /// </summary>
        CustomerMark[] CustomerMarkArray
        {
            get
            {
                if (m_customerMarkArray == null || m_customerMarkArray.Length == 0)
                {
                    m_customerMarkArray = m_customersArea.GetComponentsInChildren<CustomerMark>(true);
                }
                return m_customerMarkArray;
            }
            set
            {
                m_customerMarkArray = value;
            }
        }

        public CustomersGameplay CustomersGameplay
        {
            // The result is cached once found; while no CustomersGameplay exists, each access
            // searches the scene again.
            get { return m_customersGameplay ?? (m_customersGameplay = FindObjectOfType<CustomersGameplay>()); }
        }

        private AudioClipInfo LevelLoadedSound
        {
            get { return m_levelLoadedSound; }
        }

        private AudioClipInfo AllOrdersCompleted
        {
            get { return m_allOrdersCompleted; }
        }

        public Blender Blender
        {
            get { return m_blender; }
        }

        #endregion Properties

        #region Methods

        public void WinLevel()
        {
            // Winning goes through the event service, so registered win handlers, including this
            // panel's sound handler, are notified.
            EventServiceProvider.OnLevelWin();
        }

        #endregion Methods


        #region Initialization

        protected override void OnDisable()
        {
            EventServiceProvider.RemoveListener<ILevelWinHandler>(this);
            EventServiceProvider.RemoveListener<IPauseHandler>(this);
            base.OnDisable();
        }

        protected override void OnEnable()
        {
            EventServiceProvider.AddListener<ILevelWinHandler>(this);
            EventServiceProvider.AddListener<IPauseHandler>(this);

            var customersGameplay = CustomersGameplay;

            if (Edition.HasData && customersGameplay != null && customersGameplay.HasMoveLimit)
            {
                // Bonuses apply only to the limit type the level has, and a level with both limits
                // gets both bonuses.
                customersGameplay.MovesCounter.MaxValue += Edition.Data.AdditionalMoves;

            }
            if (Edition.HasData && customersGameplay != null && customersGameplay.HasTimeLimit)
            {
                customersGameplay.TimeCounter.MaxValue += Edition.Data.AdditionalTime;
            }                    

            AudioServiceProvider.PlayEffect(LevelLoadedSound);

            base.OnEnable();
        }

        void IPauseHandler.OnPause(bool value)
        {
            // The pause flag is consulted only before the polling loop starts.
            isPaused = value;
        }

        bool isPaused;
        protected override IEnumerator DoUpdateRoutine()
        {
            // Waits for the gameplay object to exist and, if paused at that moment, for unpause,
            // before reading the booster flags.
            yield return new WaitWhile(() => CustomersGameplay == null);
            if (isPaused)
                yield return new WaitWhile(() => isPaused == true);
            var customersGameplay = CustomersGameplay;
            Blender blender = Blender;
            Progress blenderProgress = blender.Progress; 
            

            // Booster buttons are set once here and are not refreshed inside the loop.
            FirstBoosterButtonEnabled = customersGameplay.FirstBoosterEnabled;
            SecondBoosterButtonEnabled = customersGameplay.SecondBoosterEnabled;
            ThirdBoosterButtonEnabled = customersGameplay.ThirdBoosterEnabled;
            while (customersGameplay != null)
            {
                var movesCounter = customersGameplay.MovesCounter;
                var timeCounter = customersGameplay.TimeCounter;
                var customersCounter = customersGameplay.CustomersCounter;
                var customersList = customersGameplay.CustomersList;

                var hasMoveLimit = customersGameplay.HasMoveLimit;
                var hasTimeLimit = customersGameplay.HasTimeLimit;

                HasMoveLimit = hasMoveLimit;
                HasTimeLimit = hasTimeLimit;

                RemainingMoves = movesCounter.Remains;

                // A negative TimeRemainsDisplay falls back to the time counter's remaining value.
                var remainingTime = customersGameplay.TimeRemainsDisplay < 0 ? timeCounter.Remains : customersGameplay.TimeRemainsDisplay;
                SetRemainingTime(remainingTime, timeCounter.MaxValue);

                if (hasMoveLimit && RemainingMoves < 5)
                {
                    // Below five moves, the fluid and pointer drop 5 units per move from -11.2.
                    // For example, 3 moves left gives -11.2 - (4 - 3) * 5 = -16.2, and 0 moves
                    // gives -31.2. Stars 3 and 2 hide when exactly 3 and 1 moves remain.
                    blender.BlenderFluid.m_anchoredPosition0.y = - 11.2f - (4 - RemainingMoves) * 5;
                    blender.BlenderPointer.m_anchoredPosition0.y = -11.2f - (4 - RemainingMoves) * 5;
                    switch (RemainingMoves)
                    {
                        case 3:
                            BlenderStar.HidenStar(3);
                            break;
                        case 1:
                            BlenderStar.HidenStar(2);
                            break;
                        default:
                            break;
                    }
                }
                if (hasTimeLimit && remainingTime < 21)
                {
                    // Under 21 seconds the height tracks time directly, so 15.5 s gives -15.7. The
                    // cast truncates, so star 3 is hidden on every tick during 19.x s and star 2
                    // during 9.x s.
                    blender.BlenderFluid.m_anchoredPosition0.y = - 31.2f + remainingTime;
                    blender.BlenderPointer.m_anchoredPosition0.y = - 31.2f + remainingTime;
                    switch ((int)remainingTime)
                    {
                        case 19:
                            BlenderStar.HidenStar(3);
                            break;
                        case 9:
                            BlenderStar.HidenStar(2);
                            break;
                        default:
                            break;
                    }
                }
                // Shows customers still to come, for example 10 remaining with 3 already in the
                // active list shows 7.
                RemainingCustomers = customersCounter.Remains - customersList.Count;

                for (var i = 0; i < CustomerMarkArray.Length; i++)
                {
                    var customerMark = CustomerMarkArray[i];
                    Customer customer = customerMark.Customer;

                    // Only empty slots are filled here, and a slot with no customer available is
                    // hidden.
                    if (customer == null)
                    {
                        if(TryGetNextUndistributedCustomer(customersList, out customer))
                        {
                            customerMark.Customer = customer;
                            customerMark.gameObject.SetActive(true);
                            m_customersDistributed.Add(customer);
                        }
                        else
                        {
                            customerMark.gameObject.SetActive(false);
                        }
                    }

                    // An empty slot gets 0; otherwise the value is limit minus count, so limit 5
                    // with count 3 shows 2.
                    customerMark.RemainingTargets = customer == null ? 0 : customer.TargetLimit - customer.TargetCount;
                }

                // Progress is the remaining fraction of the move limit, otherwise of the time
                // limit, otherwise 0. For example, 12 of 20 moves left gives 0.6.
                var progress = 0f;

                if (hasMoveLimit)
                {
                    progress = Mathf.InverseLerp(0, movesCounter.MaxValue, movesCounter.Remains);
                }
                else if (hasTimeLimit)
                {
                    progress = Mathf.InverseLerp(0, timeCounter.MaxValue, timeCounter.Remains);
                }

                blenderProgress.Value0 = progress;

                yield return new WaitForSeconds(0.2f);
            }
        }

        #endregion Initialization

        #region ILevelWinHandler Implementation
        void ILevelWinHandler.OnLevelWin()
        {
            AudioServiceProvider.PlayEffect(AllOrdersCompleted);
        }

        #endregion ILevelWinHandler Implementation

        public Sprite GetCustomerSpriteRandom()
        {
            var customerGameplaySettings = CustomersGameplaySettings;

            var customerSpriteList = customerGameplaySettings.CustomerSpriteList;

            var customerSpriteCount = customerSpriteList.Count;

            if (customerSpriteCount > 0)
            {
                // Copies the configured sprites, removes each one a slot currently shows, and
                // picks randomly among the rest. It returns null if the settings list is empty or
                // every sprite is in use. For example, 4 sprites with 3 slots showing distinct
                // ones leaves a single choice.
                using (var cachedSprite = AutoList<Sprite>.Create())
                {
                    cachedSprite.AddRange(customerSpriteList);

                    CustomerMark[] markArray = m_customerMarkArray;
                    var markArrayLength = markArray.Length;

                    if (markArrayLength > 0)
                    {
                        for (var i = 0; i < markArrayLength; i++)
                        {
                            var mark = markArray[i];
                            var customerSprite = mark.CustomerSprite;
                            cachedSprite.Remove(customerSprite);
                        }
                    }

                    var cachedSpriteCount = cachedSprite.Count;

                    if (cachedSpriteCount > 0)
                    {
                        var spriteRandom = cachedSprite.GetRandomElement();
                        return spriteRandom;
                    }

                    return null;
                }
            }
            return null;
        }

        private bool TryGetNextUndistributedCustomer(List<Customer> _customersList, out Customer _undistributedCustomer)
        {
            // Returns the first customer in list order not yet distributed, so slots are filled in
            // the gameplay's list order.
            for (int i = 0; i < _customersList.Count; i++)
            {
                Customer customer = _customersList[i];
                if(!m_customersDistributed.Contains(customer))
                {
                    _undistributedCustomer = customer;
                    return true;
                }

            }
            _undistributedCustomer = null;
            return false;
        }
    }
}
