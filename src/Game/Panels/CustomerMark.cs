/*
 * Binds one customer slot on the gameplay panel to a Customer and drives the slot's Animator.
 * Assigning Customer reparents the customer under the slot, sets the order sprite and a random
 * face, and subscribes to the customer's receive and hide events; assigning null, as OnDisable
 * does, unsubscribes them. Each receive fires the receive trigger and raises a counter fed to the
 * animator. A coroutine started in OnEnable zeroes that counter after MaxFeedSequenceTime passes
 * without a receive, and OnCompleteHide forwards completion to the bound customer.
 */
using System.Collections;
using Game.Editions;
using Game.Gameplays;
using Game.Settings;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Framework.Types;

namespace Game.Panels
{
    [RequireComponent(typeof(Animator))]
    public sealed class CustomerMark : AComponent
    {
        #region Fields

        [SerializeField, ReadOnly]
        private Customer m_customer;
        [SerializeField]
        private CustomerTreatsSettings m_customerTreatData;
        [SerializeField]
        private CustomersGameplayPanel m_customersGameplayPanel;
        [SerializeField]
        private SpriteRenderer m_orderSpriteRenderer;
        [SerializeField]
        private SpriteRenderer m_customerSriteRenderer;
        [SerializeField]
        private Text m_indicatorField;
        [SerializeField]
        private GameObject m_indicatorReady;
        [SerializeField]
        private RectTransform m_customerPosition;

        private int m_recievedCount;

        [SerializeField, Tooltip("Максимальное время, через которое сбросится таймер полученных кексов подряд.")]
        private float m_maxFeedSequenceTime = 2f;

        #endregion Fields

        #region Properties

        public Customer Customer
        {
            get { return m_customer; }
            // A non-null value is placed and subscribed before it is stored, while null
            // unsubscribes the currently stored customer's handlers.
            set
            {
                if (value != null)
                {
                    PlaceCustomer(value);
                    value.OnRecieve += DoRecieve;
                    value.OnHide += DoHide;
                }
                else if(m_customer != null)
                {
                    m_customer.OnRecieve -= DoRecieve;
                    m_customer.OnHide -= DoHide;
                }

                m_customer = value;
            }
        }

        public int RemainingTargets
        {
            set
            {
                if (m_indicatorField == null) return;

                // A count of zero or less leaves the text unchanged and shows the ready indicator.
                // A positive count writes the number and hides the indicator; for example, 2 shows
                // "2" with the indicator off.
                var result = value <= 0;
                if (!result)
                {
                    var remainText = value.ToString();
                    m_indicatorField.text = remainText;
                }
                SetReadyIndicatorVisibility(result);
            }
        }

        private float MaxFeedSequenceTime
        {
            get { return m_maxFeedSequenceTime; }
        }

        private float CurrentFeedTime
        {
            get;
            set;
        }

        private int RecivedCount
        {
            get { return m_recievedCount; }
            set
            {
                // Every write, including the coroutine's reset to zero, restarts the feed timer,
                // so the window is measured from the last change.
                CurrentFeedTime = 0;
                m_recievedCount = value;                
                Animator.SetInteger(AnimatorConstants.HASH_RECIVED_COUNT, m_recievedCount);
            }
        }

        private bool IsFirstRun
        {
            get; set;
        }

        private CustomerTreatsSettings CustomerTreatData
        {
            get { return m_customerTreatData; }
        }

        private CustomersGameplayPanel CustomersGameplayPanel
        {
            get { return m_customersGameplayPanel; }
        }

        private Sprite OrderSprite
        {
            set
            {
                if (m_orderSpriteRenderer == null) return;
                m_orderSpriteRenderer.sprite = value;
            }

        }

        public Sprite CustomerSprite
        {
            get
            {
                var renderer = m_customerSriteRenderer;
                var result = renderer.sprite;
                return result;
            }
            set
            {
                var renderer = m_customerSriteRenderer;
                if (renderer != null)
                {
                    renderer.sprite = value;
                }
            }
        }

        #endregion Properties

        #region MonoBehaviour

        void OnEnable()
        {
            // IsFirstRun suppresses the show trigger for the first customer placed after enabling.
            IsFirstRun = true;
            StartCoroutine(ResetRecivedCount());
        }

        void OnDisable()
        {
            Customer = null;
        }

        #endregion MonoBehaviour

        #region Coroutine functions

        private IEnumerator ResetRecivedCount()
        {
            while (true)
            {
                // With the default 2 seconds, receives at 0.5 s and 1.8 s raise the count to 2,
                // and another 2 s without a receive drops it back to 0.
                if (CurrentFeedTime >= MaxFeedSequenceTime)
                {
                    RecivedCount = 0;
                }
                CurrentFeedTime += Time.deltaTime;
                yield return null;
            }
        }

        #endregion Coroutine functions

        public void PlaceCustomer(Customer _customer)
        {
            var customerTransfrom = _customer.transform;

            // Passing false keeps the customer's local position, rotation and scale, so it is
            // positioned relative to the slot rather than keeping its world placement.
            customerTransfrom.SetParent(m_customerPosition, false);

            var customerTreatData = CustomerTreatData;

            // If the treat settings or the data for the customer's asset id are missing, the
            // method stops after reparenting and leaves the sprites, triggers and IsFirstRun
            // untouched.
            if (customerTreatData == null) return;

            var customerId = _customer.TargetAssetId;
            var customerData = customerTreatData.GetData(customerId);
            if (customerData == null) return;

            var customersGameplayPanel = CustomersGameplayPanel;
            var spriteRandom = customersGameplayPanel.GetCustomerSpriteRandom();

            OrderSprite = customerData.TreatSprite;

            CustomerSprite = spriteRandom;

            if (!IsFirstRun)
            {
                Animator.SetTrigger(AnimatorConstants.HASH_SHOW);
            }

            IsFirstRun = false;

            // Hide and receive triggers left from the previous customer are cleared so the new
            // customer does not play them at once.
            Animator.ResetTrigger(AnimatorConstants.HASH_HIDE);
            Animator.ResetTrigger(AnimatorConstants.HASH_RECIEVE);
        }

        public void DoHide()
        {
            Animator.SetTrigger(AnimatorConstants.HASH_HIDE);
        }

        public void DoRecieve()
        {
            Animator.SetTrigger(AnimatorConstants.HASH_RECIEVE);
            ++RecivedCount;
        }

        private void SetReadyIndicatorVisibility(bool _isVisible)
        {
            if (m_indicatorReady == null) return;
            m_indicatorReady.SetActive(_isVisible);
        }

        public void OnCompleteHide()
        {
            if (m_customer != null)
                m_customer.OnCompleteHide();
        }
    }
}
