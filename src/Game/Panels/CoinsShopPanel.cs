/*
 * Coin shop that lists in-app products and offers a rewarded video for free coins. On Start, it
 * shows the coins and loads the ad with its timeout and last watch time. After a one-second wait
 * behind a wait panel, it asks the store for products. OnProductsLoaded copies the prices into
 * InAppSettings and builds one row per product, and purchases return through OnProductPurchased.
 * Each frame, Update either enables the video button or shows a countdown. While enabled, the
 * panel pauses and listens for product, video and coin events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game.Data;
using Game.Editions;
using Game.Events;
using Game.Gameplays;
using Game.NEW.Data;
using Game.Types;
using Game.Settings;
using System.Collections.Generic;

using AudioClipInfo = Game.NEW.Data.AudioClipInfo;

namespace Game.Panels
{
    public sealed class CoinsShopPanel : Panel, IProductPurchased, IProductsLoaded, IRewardedVideoShowed, ICoinsChangeHandler, IEscapeKeyReaction
    {
        #region Private and protected members.

		[SerializeField]
		private InAppSettings m_InAppSettings;

        [SerializeField]
        private InAppDataView m_BaseViewPrefab;

        [SerializeField]
        private RectTransform m_separatorRectTransform;

        [SerializeField]
        private RectTransform m_ContentRectTransform;

        [SerializeField]
        [Tooltip("Поле для отображения текущего числа монет.")]
        private Text m_currentCoinsField = null;

        [SerializeField]
        private AudioClipInfo m_coinsAudioClipInfo = null;

        [SerializeField]
        [Header("Rewarded Button")]
        private Button m_rewardedVideoButton = null;

        [SerializeField]
        private GameObject m_rewardedVideoButtonActiveText = null;

        [SerializeField]
        private Text m_rewardedVideoButtonElapsedTimeText = null;

        /// <summary>
        /// Placement used to load and show the ad, look up its timeout, store the watch time and
        /// match video results.
        /// </summary>
        [SerializeField]
        private string m_rewardedVideoPlacement = "rewardedVideo";
        #endregion Private and protected members.
		
		#region Properties.
        public RectTransform SeparatorRectTransform { get { return m_separatorRectTransform; } }

		private int m_IsOpenedHash;

        /// <summary>
        /// Write-only. Formats the count with the "N" specifier and the number provider of the
        /// localization service; it is skipped when no field is assigned.
        /// </summary>
        public int Coins
        {
            set
            {
                if (m_currentCoinsField != null)
                {
                    var localizationService = LocalizationServiceProvider;
                    var numberFormatProvider = localizationService.NumberFormatProvider;
                    var text = value.ToString("N", numberFormatProvider);
                    m_currentCoinsField.text = text;
                }
            }
        }

        private AudioClipInfo CoinsAudioClipInfo { get { return m_coinsAudioClipInfo; } }

        private GameObject RewardedVideoButtonActiveText { get { return m_rewardedVideoButtonActiveText; } }

        private Text RewardedVideoButtonElapsedTimeText { get { return m_rewardedVideoButtonElapsedTimeText; } }

        private string RewardedAdPlacementName { get { return m_rewardedVideoPlacement; } }

        /// <summary>
        /// Both values are filled in Start. Until then they are 0, which makes IsAdCanBeWatched
        /// true.
        /// </summary>
        private int AdTimeout { get; set; }

        private long LastWatchedAdTime { get; set; }

        /// <summary>
        /// True once more ticks than the timeout have passed since LastWatchedAdTime. With a
        /// 30-minute timeout, 29 minutes after a watch gives false and 31 minutes gives true.
        /// </summary>
        private bool IsAdCanBeWatched
        {
            get
            {
                var adTimeout = TimeSpan.FromMinutes(AdTimeout).Ticks;
                var nowTicks = DateTime.Now.Ticks;
                var elapsedTicks = nowTicks - LastWatchedAdTime;
                var result = elapsedTicks > adTimeout;
                return result;
            }
        }

        /// <summary>
        /// Formats the remaining cooldown as mm:ss, so 4 minutes 5 seconds left gives "04:05". Only
        /// the Minutes and Seconds components are used, so 75 minutes left shows "15:00".
        /// </summary>
        private string ElapsedTimeToEnableAdText
        {
            get
            {
                var adTimeout = TimeSpan.FromMinutes(AdTimeout).Ticks;
                var nowTicks = DateTime.Now.Ticks;
                var elapsedTicks = nowTicks - LastWatchedAdTime;
                var restElapsedTicks = adTimeout - elapsedTicks;
                var restMinutes = TimeSpan.FromTicks(restElapsedTicks).Minutes;
                var restSeconds = TimeSpan.FromTicks(restElapsedTicks).Seconds;
                var result = string.Format("{0}:{1}", restMinutes.ToString("D2"), restSeconds.ToString("D2"));
                return result;
            }
        }

        /// <summary>
        /// Write-only; the value is ignored when no elapsed-time Text is assigned.
        /// </summary>
        private string RewardedVideoButtonTimeText
        {
            set
            {
                if (RewardedVideoButtonElapsedTimeText == null) { return; }
                RewardedVideoButtonElapsedTimeText.text = value;
            }
        }

		#endregion Properties.

		#region Methods.

        /// <summary>
        /// Reverses OnEnable: it unpauses and removes all four listeners.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            var serviceProvider = EventServiceProvider;
            serviceProvider.OnPause(false);
            serviceProvider.RemoveListener<IProductsLoaded>(this);
            serviceProvider.RemoveListener<IProductPurchased>(this);
            serviceProvider.RemoveListener<IRewardedVideoShowed>(this);
            serviceProvider.RemoveListener<ICoinsChangeHandler>(this);
        }

        /// <summary>
        /// CheckFreeButtonActive runs on every enable, but it can only activate the free button,
        /// never hide it.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

			CheckFreeButtonActive();

            var serviceProvider = EventServiceProvider;
            serviceProvider.OnPause(true);
            serviceProvider.AddListener<IProductsLoaded>(this);
            serviceProvider.AddListener<IProductPurchased>(this);
            serviceProvider.AddListener<IRewardedVideoShowed>(this);
            serviceProvider.AddListener<ICoinsChangeHandler>(this);
        }

        /// <summary>
        /// Runs once, after the first OnEnable. The active text and the countdown text are set as
        /// opposites of IsAdCanBeWatched; Update refreshes interactivity and the countdown string,
        /// but not which of the two texts is shown.
        /// </summary>
        private void Start()
        {
            Coins = ProfileServiceProvider.Coins;

            AdServiceProvider.Load(RewardedAdPlacementName);

            AdTimeout = AdServiceProvider.GetAdTimeOutInMinutes(RewardedAdPlacementName);

            LastWatchedAdTime = ProfileServiceProvider.GetLastWatchedAdTime(RewardedAdPlacementName);

            RewardedVideoButtonActiveText.gameObject.SetActive(IsAdCanBeWatched);
            RewardedVideoButtonElapsedTimeText.gameObject.SetActive(!IsAdCanBeWatched);

            DoRequestProducts();
        }

        /// <summary>
        /// Polled every frame. While the cooldown runs, the button is disabled and the countdown is
        /// rewritten; afterwards, interactivity follows the ad service's readiness.
        /// </summary>
        private void Update()
        {
            var rewardedVideoButton = m_rewardedVideoButton;

            if (IsAdCanBeWatched)
            {
                var adService = AdServiceProvider;
                rewardedVideoButton.interactable = adService.IsReady(RewardedAdPlacementName);
            }
            else
            {
                rewardedVideoButton.interactable = false;
                RewardedVideoButtonTimeText = ElapsedTimeToEnableAdText;
            }
        }

		/// <summary>
		/// Always hides the wait panel first. Only successful purchases of the six listed coin
		/// product IDs credit coins; any other ID is logged as an error.
		/// </summary>
		void IProductPurchased.OnProductPurchased(bool _result, string _productID)
		{
			var uiService = UIServiceProvider;
            uiService.DoHidePanel<WaitPanel>(EHideAnimation.FadeOut);

			if (_result && !string.IsNullOrEmpty(_productID))
			{
				switch (_productID)
				{
                    case "Coins_01":
                    case "Coins_02":
                    case "Coins_03":
                    case "Coins_04":
                    case "Coins_05":
                    case "Coins_06":
                        OnCoinsBought(_productID);
                        break;
                    default:
                        Debug.LogErrorFormat("Код для продукта с идентификатором {0} не написан ещё.", _productID);
                        break;
				}
			}
		}

		/// <summary>
		/// On success, store prices are copied into InAppSettings before the rows are built, so
		/// each row's Init sees the store price. On failure, a message panel with an empty callback
		/// reports the error.
		/// </summary>
		void IProductsLoaded.OnProductsLoaded(bool _result, KeyValuePair<string, string>[] _products)
		{
			var uiService = UIServiceProvider;
			uiService.DoHidePanel<WaitPanel>(EHideAnimation.FadeOut);
            
            if (_result && _products != null)
            {                
                LoadPricesToInAppData(_products);

                OnProductsRetrived(m_InAppSettings.Products);
            }
            else
            {
                var localizationService = LocalizationServiceProvider;
                const string headerLocalizationKey = "shop_gold_txt_products_error_header";
                const string messageLocalizationKey = "shop_gold_txt_products_error_description";

                var headerText = localizationService.GetString(headerLocalizationKey);
                var messageText = localizationService.GetString(messageLocalizationKey);
                UIServiceProvider.DoShowMessagePanel(headerText, messageText, () => { return; });
            }
		}

		/// <summary>
		/// Each pair maps a product ID to a price string; IDs that InAppSettings does not know are
		/// skipped.
		/// </summary>
		private void LoadPricesToInAppData(KeyValuePair<string, string>[] _data)
		{
			if (_data == null) { return; }

			for (int i = 0; i < _data.Length; i++)
			{
				var inAppData = m_InAppSettings.GetProduct(_data[i].Key);

				if (inAppData == null) { continue; }

                inAppData.Price = _data[i].Value;
			}
		}

		/// <summary>
		/// Acts only on successful results for this panel's placement. The {msg_video_reward}
		/// placeholder is set before the description is fetched. Coins are added in the message
		/// panel's callback, while the watch time is stored and the texts switch to the countdown
		/// right away.
		/// </summary>
		void IRewardedVideoShowed.OnRewardedVideoShowed(bool _result, string _placement, int _reward)
		{
            if (!_result || _placement != RewardedAdPlacementName) 
            {

            }
            else
            {  
                var headerText = GetRewardVideoMessageHeader();

                LocalizationServiceProvider.SetString("{msg_video_reward}", () => { return _reward.ToString(); });

                var messageText = LocalizationServiceProvider.GetString("msg_txt_video_reward_description");
                UIServiceProvider.DoShowMessagePanel(headerText, messageText, () => { ProfileServiceProvider.Coins += _reward; });
                var analytics = new RewardCoinsAnalyticsData();
                analytics.Source = "Video Ad";
                AnalyticsServiceProvider.LogEvent(analytics);

                var now = DateTime.Now.Ticks;
                ProfileServiceProvider.SetLastWatchedAdTime(_placement, now);
                LastWatchedAdTime = now;
                RewardedVideoButtonActiveText.gameObject.SetActive(IsAdCanBeWatched);
                RewardedVideoButtonElapsedTimeText.gameObject.SetActive(!IsAdCanBeWatched);
            }

			
		}
        /// <summary>
        /// Activates _FreeButton only when edition data exists and IsFreeCoins is set.
        /// </summary>
        private void CheckFreeButtonActive()
        {
            if (Edition.HasData && Edition.Data.IsFreeCoins)
            {
                _FreeButton.SetActive(true);
            }
        }

        [SerializeField]
        private GameObject _FreeButton = null;

        /// <summary>
        /// Sets IsBoughtInapp on the profile to true for every coin change received while the panel
        /// is enabled, whatever caused it, then refreshes the label.
        /// </summary>
        void ICoinsChangeHandler.OnCoinsChange(int _value)
        {
            var serviceProvider = ProfileServiceProvider;
            serviceProvider.IsBoughtInapp = true;
            Coins = _value;
        }
        /// <summary>
        /// Shows the wait panel, waits one second, then requests the products. OnProductsLoaded or
        /// OnProductPurchased hides the wait panel again.
        /// </summary>
        private System.Collections.IEnumerator DoRequestProductsRoutine()
        {
            var uiServiceProvider = UIServiceProvider;
            uiServiceProvider.DoShowPanel<WaitPanel>(EShowAnimation.FadeIn, true);
            yield return new WaitForSeconds(1f);
            var serviceProvider = StoreServiceProvider;
            serviceProvider.RequestProducts();
        }

        /// <summary>
        /// The coroutine runs on this component, so it stops if the GameObject is deactivated
        /// before the second has passed.
        /// </summary>
        private YieldInstruction DoRequestProducts()
        {
            return StartCoroutine(DoRequestProductsRoutine());
        }

        void IEscapeKeyReaction.React()
        {
            Hide();
        }

		// UI methods.   
        public void OnRewardedVideoButtonClick()
        {
            // Shows the ad without a readiness check; Update keeps the button non-interactable
            // until the cooldown is over and IsReady passes.
            var adService = AdServiceProvider;
            adService.Show(RewardedAdPlacementName);
        }

		public void OnCloseButtonClick()
		{
            Hide();
		}
        #endregion Methods.

        #region Temporary.
        private string GetRewardVideoMessageHeader()
        {
            var localizationServiceProvider = LocalizationServiceProvider;
            var result = localizationServiceProvider.GetString("msg_txt_video_reward_header");
            return result;
        }
        /// <summary>
        /// Stacks one InAppDataView per product from the top of the content downward, with a
        /// separator copy between neighbours but not after the last. With 3 rows of height 100 and
        /// separators of 10, the rows sit at y 0, -110 and -220, and the content grows by 320.
        /// </summary>
        private void OnProductsRetrived(InAppData[] _inAppInfoArray)
        {
            var count = _inAppInfoArray.Length;
            if(count > 0)
            {
                var contentRectTransform = m_ContentRectTransform;
                var contentSizeDelta = contentRectTransform.sizeDelta;
                
                var prefab = m_BaseViewPrefab;
                var prefabRectTransform = prefab.RectTransform;
                var prefabSizeDelta = prefabRectTransform.sizeDelta;
                var prefabHeight = prefabSizeDelta.y;

                var separatorRectTransform = SeparatorRectTransform;
                var separatorSizeDelta = separatorRectTransform.sizeDelta;
                var separatorHeight = separatorSizeDelta.y;

                var anchoredPosition = Vector3.zero;
                for (int i = 0; i < count; i++)
                {
                    var inAppInfoData = _inAppInfoArray[i];

                    var inAppDataViewObject = Instantiate<InAppDataView>(prefab);
                    var inAppDataViewRectTransform = inAppDataViewObject.RectTransform;
                    // Passing false to SetParent keeps local values, so the anchoredPosition set
                    // next is relative to the content.
                    inAppDataViewRectTransform.SetParent(contentRectTransform, false);
                    inAppDataViewRectTransform.anchoredPosition = anchoredPosition;
                    inAppDataViewObject.Init(inAppInfoData);

                    contentSizeDelta.y += prefabHeight;
                    anchoredPosition.y -= prefabHeight;

                    if (i + 1 < count)
                    {
                        var separatorRectTransformObject = Instantiate<RectTransform>(separatorRectTransform);
                        separatorRectTransformObject.SetParent(contentRectTransform, false);
                        separatorRectTransformObject.anchoredPosition = anchoredPosition;

                        contentSizeDelta.y += separatorHeight;
                        anchoredPosition.y -= separatorHeight;
                    }
                }
                contentRectTransform.sizeDelta = contentSizeDelta;
            }
        }

        /// <summary>
        /// Returns without any change when the settings or the product are missing. Otherwise it
        /// credits CoinsCount and saves, broadcasts the purchase, sends "MoneySpended" tagged
        /// LastCompleteLevel, and plays the coin sound.
        /// </summary>
        private void OnCoinsBought(string _productId)
        {
            if (m_InAppSettings == null || _productId == null) { return; }

            var inAppInfo = m_InAppSettings.GetProduct(_productId);
            if (inAppInfo == null) { return; }


			ProfileServiceProvider.Coins += inAppInfo.CoinsCount;
			ProfileServiceProvider.Save();
			EventServiceProvider.OnCoinsPurchased();
			SendAnalytics("MoneySpended", ETypeAnalyticsData.LastCompleteLevel);


            var audioProvider = AudioServiceProvider;
            var clipInfo = CoinsAudioClipInfo;
            audioProvider.PlayEffect(clipInfo);
        }

		/// <summary>
		/// Hides the fade panel only if the content service provides one, then slides the shop out.
		/// The close button and the escape key both use it.
		/// </summary>
		private void Hide()
		{
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
                UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

            UIServiceProvider.DoHidePanel<CoinsShopPanel>(EHideAnimation.SlideToBottomCenter);
		}

		private void SendAnalytics(string nameEvent,ETypeAnalyticsData typeData)
		{
			var eventsService = EventServiceProvider;
			eventsService.OnSendAnalyticsData(nameEvent,typeData);
		}
        #endregion Temporary.
    }
}
