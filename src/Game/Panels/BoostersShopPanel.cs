/*
 * Shop panel for one booster; whoever opens it sets BoosterId, the localization keys, the price,
 * the amount and the analytics alias. While enabled, it pauses through the event service, listens
 * for coin changes and registers localization placeholders that read the panel's values; disabling
 * undoes all three. The buy button is interactable only when the profile's coins cover CoinsPrice.
 * Buying adds Amount uses, subtracts the price and saves. The free button shows a rewarded video
 * under BoosterId. A successful result stores the watch time and cooldown, then opens a message
 * panel whose callback grants FreeBoostersPerVideo uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Services;
using Game.Data;
using Game.Editions;
using Game.Events;
using Game.Types;
using Framework.Types;

namespace Game.Panels
{
    public sealed class BoostersShopPanel : Panel, ICoinsChangeHandler, IRewardedVideoShowed, IEscapeKeyReaction
    {
        #region Private and protected members.
        [SerializeField]
        private string _revardVideoPlacement = "boosterShop";
        /// <summary>
        /// Profile key under which the watch time of the last rewarded video is stored. It is
        /// separate from the placement name that the ad service reports.
        /// </summary>
        private string _placementCooldown = "boosterShop";

        [SerializeField]
        private Image m_bannerImage = null;

        [SerializeField]
        [ReadOnly]
        private string m_boosterDescriptionLocalizationKey = null;

        [SerializeField]
        [ReadOnly]
        private int m_coinsPrice = 25;

        [SerializeField]
        [ReadOnly]
        private int m_amount = 1;

        [SerializeField]
        private Text m_priceAndAmountTextField = null;

        [SerializeField]
        private Text m_additionalDescriptionTextField = null;

        [SerializeField]
        private Text m_currentCoinsTextField = null;

        /// <summary>
        /// Serialized default. Values assigned through FreeBoostersPerVideo are clamped to 1..100,
        /// but a value set in the inspector bypasses that setter.
        /// </summary>
        [SerializeField]
        private int m_freeBoostersPerVideo = 1;

        [SerializeField]
        private Button m_buyButton = null;
        #endregion Private and protected members.

        #region Properties.
        private string RevardVideoPlacement { get { return _revardVideoPlacement; } }
        private Image BannerImage { get { return m_bannerImage; } }
        /// <summary>
        /// Reads and replaces the sprite of the banner Image directly. BannerImage must be
        /// assigned, or both accessors throw.
        /// </summary>
        public Sprite BannerImageSprite
        {
            get
            {
                var image = BannerImage;
                var sprite = image.sprite;
                return sprite;
            }
            set
            {
                var image = BannerImage;
                image.sprite = value;
            }
        }

        /// <summary>
        /// Serves both as the ad placement for loading, readiness, showing and result matching, and
        /// as the profile key for booster uses.
        /// </summary>
        public string BoosterId { get; set; }

        public string BoosterDescriptionLocalizationKey
        {
            get { return m_boosterDescriptionLocalizationKey; }
            set { m_boosterDescriptionLocalizationKey = value; }
        }

        public string BoosterNameLocalizationKey { get; set; }

        public string AnalyticsAlias { get; set; }

        public int CoinsPrice
        {
            get { return m_coinsPrice; }
            set { m_coinsPrice = value; }
        }

        public int Amount
        {
            get { return m_amount; }
            set { m_amount = value; }
        }

        /// <summary>
        /// Write-only; the value is silently ignored when no description text field is assigned.
        /// </summary>
        public string AdditionalDescription
        {
            set
            {
                if (m_additionalDescriptionTextField == null) { return; }
                m_additionalDescriptionTextField.text = value;
            }
        }

        public int FreeBoostersPerVideo
        {
            get { return m_freeBoostersPerVideo; }
            // For example, 0 becomes 1 and 250 becomes 100.
            set { m_freeBoostersPerVideo = Mathf.Clamp(value, 1, 100); }
        }

        /// <summary>
        /// Write-only. Formats the count with the "N" specifier and the number format provider of
        /// the localization service, so grouping and decimals follow that provider; under invariant
        /// settings, 1234 shows as "1,234.00".
        /// </summary>
        private int CurrentCoins
        {
            set
            {
                if (m_currentCoinsTextField != null)
                {
                    var localizationService = LocalizationServiceProvider;
                    var numberFormatProvider = localizationService.NumberFormatProvider;
                    var text = value.ToString("N", numberFormatProvider);
                    m_currentCoinsTextField.text = text;
                }
            }
        }
        #endregion Properties.

        #region Methods.
        /// <summary>
        /// Undoes OnEnable. It unpauses, stops coin notifications and registers null for each of
        /// the five placeholders.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            var serviceProvider = EventServiceProvider;
            serviceProvider.OnPause(false);
            serviceProvider.RemoveListener<ICoinsChangeHandler>(this);

            var localizationServiceProvider = LocalizationServiceProvider;
            localizationServiceProvider.SetString("{shop_booster_money}", null);
            localizationServiceProvider.SetString("{shop_booster_count}", null);
            localizationServiceProvider.SetString("{boosters_shop_current_booster_description}", null);
            localizationServiceProvider.SetString("{shop_booster_count_free}", null);
            localizationServiceProvider.SetString("{booster_type}", null);
        }

        /// <summary>
        /// Placeholders are registered as delegates. The lambdas read CoinsPrice, Amount,
        /// FreeBoostersPerVideo and the booster keys when they are invoked, not when they are
        /// registered.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            var serviceProvider = EventServiceProvider;
            serviceProvider.AddListener<ICoinsChangeHandler>(this);
            serviceProvider.OnPause(true);

            var localizationServiceProvider = LocalizationServiceProvider;
            localizationServiceProvider.SetString("{shop_booster_money}", () => { return CoinsPrice.ToString(); });
            localizationServiceProvider.SetString("{shop_booster_count}", () => { return Amount.ToString(); });
            localizationServiceProvider.SetString("{boosters_shop_current_booster_description}", GetCurrentBoosterDescription);
            localizationServiceProvider.SetString("{shop_booster_count_free}", () => { return FreeBoostersPerVideo.ToString(); });
            // Resolves {booster_type} to the localized name behind BoosterNameLocalizationKey,
            // using a second lookup through the same service.
            localizationServiceProvider.SetString("{booster_type}", () => {
                return localizationServiceProvider.GetString(BoosterNameLocalizationKey);
            });
        }

        /// <summary>
        /// Runs once, after the first OnEnable. It loads the ad under BoosterId ahead of any
        /// free-button press, then sets the coin label and the buy button from the profile's
        /// current coins.
        /// </summary>
        private void Start()
        {
            AdServiceProvider.Load(BoosterId);

            var coins = ProfileServiceProvider.Coins;
            CurrentCoins = coins;

            UpdateBuyButtonUsingCoins(coins);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Keeps the coin label and the buy button in step with the profile while the panel is
        /// enabled.
        /// </summary>
        void ICoinsChangeHandler.OnCoinsChange(int _value)
        {
            CurrentCoins = _value;

            UpdateBuyButtonUsingCoins(_value);
        }

        /// <summary>
        /// Unsubscribes first, whatever the result, so each ShowVideo call handles at most one
        /// notification. Failed results and other placements then return without a reward.
        /// </summary>
        void IRewardedVideoShowed.OnRewardedVideoShowed(bool _result, string _placement, int _reward)
        {
            EventServiceProvider.RemoveListener<IRewardedVideoShowed>(this);

            if (!_result || _placement != BoosterId) { return; }

            // Stores local-time ticks under _placementCooldown, and stores the placement's timeout
            // in minutes as the reward cooldown.
            long now = DateTime.Now.Ticks;
            ProfileServiceProvider.SetLastWatchedAdTime(_placementCooldown, now);
            int time = AdServiceProvider.GetAdTimeOutInMinutes(_placement);
            ProfileServiceProvider.SetRewardCooldown(time);

            //Счетчик просмотров     
            EventServiceProvider.OnVideoRewardWatched();

            string headerText = GetRewardVideoMessageHeader();
            string messageText = LocalizationServiceProvider.GetString("msg_txt_video_reward_booster_description");
            // GetFreeBoosters is handed to the message panel as its callback rather than called
            // here.
            UIServiceProvider.DoShowMessagePanel(headerText, messageText, GetFreeBoosters);
        }

        void IEscapeKeyReaction.React()
        {
            HidePanel();
        }

        public void OnCloseButtonClick()
        {
            HidePanel();
        }

        /// <summary>
        /// Has no coin check of its own; it relies on UpdateBuyButtonUsingCoins keeping the button
        /// non-interactable when coins are short. With the default Amount, 3 stored uses become 4,
        /// tagged BUY, and the default CoinsPrice of 25 is subtracted before saving.
        /// </summary>
        public void OnBuyButtonClick()
        {
            var boosterAlias = BoosterId;
            var profile = ProfileServiceProvider;
            var remainingUses = ProfileServiceProvider.GetRemainingBoosterUses(boosterAlias);

            remainingUses += Amount;
            profile.SetRemainingBoosterUses(boosterAlias, remainingUses, EBoosterRemainingUsesChangeType.BUY);

            profile.Coins -= CoinsPrice;

            profile.Save();

            var analytics = new PurchaseBoosterAnalyticsData();
            analytics.Type = AnalyticsAlias;
            AnalyticsServiceProvider.LogEvent(analytics);
        }

        /// <summary>
        /// Shows a fade panel, then slides the coin shop in from the top. This panel is not hidden,
        /// so it remains underneath.
        /// </summary>
        public void OnAddCoinsButtonClick()
        {
            UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            UIServiceProvider.DoShowPanel<CoinsShopPanel>(EShowAnimation.SlideFromTopCenter, false);
        }

        public void OnGetFreeButtonClick()
        {
            ShowVideo();
        }

        /// <summary>
        /// Hides the fade panel only when the content service returns one, then slides this panel
        /// out. The close button and the escape key both use it.
        /// </summary>
        private void HidePanel()
        {
            var uiService = UIServiceProvider;

            FadePanel fadePanel = null;
            if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
            {
                uiService.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
            }

            uiService.DoHidePanel<BoostersShopPanel>(EHideAnimation.SlideToBottomCenter);
        }

        /// <summary>
        /// Subscribes before checking readiness. When the ad is not ready, nothing is shown and the
        /// subscription remains until the next rewarded-video result arrives.
        /// </summary>
        private void ShowVideo()
        {
            var serviceProvider = EventServiceProvider;

            var adService = AdServiceProvider;

            serviceProvider.AddListener<IRewardedVideoShowed>(this);
            bool isReady = adService.IsReady(BoosterId);
            if (isReady)
            {
                adService.Show(BoosterId);
            }
        }

        /// <summary>
        /// Adds FreeBoostersPerVideo to the stored uses, tagged GET_FREE; with the default, 2 uses
        /// become 3. It then logs a reward analytics event with the source "Video Ad".
        /// </summary>
        private void GetFreeBoosters()
        {
            var boosterAlias = BoosterId;
            var profile = ProfileServiceProvider;
            var remainingUses = profile.GetRemainingBoosterUses(boosterAlias);

            remainingUses += FreeBoostersPerVideo;
            profile.SetRemainingBoosterUses(boosterAlias, remainingUses, EBoosterRemainingUsesChangeType.GET_FREE);

            var analytics = new RewardBoosterAnalyticsData();
            analytics.Source = "Video Ad";
            AnalyticsServiceProvider.LogEvent(analytics);
        }

        /// <summary>
        /// True when coins minus the price is zero or more. With a price of 25, 25 coins give 0 and
        /// pass, while 24 coins give -1 and fail.
        /// </summary>
        private bool HaveEnougCoins(int _value)
        {
            var appliedCoinsPrice = _value - CoinsPrice;
            var min = 0;
            var result = appliedCoinsPrice >= min;
            return result;
        }

        /// <summary>
        /// Does nothing when no buy button is assigned. Otherwise the button is interactable
        /// exactly when HaveEnougCoins passes.
        /// </summary>
        private void UpdateBuyButtonUsingCoins(int _coinsValue)
        {
            if (m_buyButton == null) { return; }

            var result = HaveEnougCoins(_coinsValue);
            m_buyButton.interactable = result;
        }

        private string GetRewardVideoMessageHeader()
        {
            var localizationServiceProvider = LocalizationServiceProvider;
            var result = localizationServiceProvider.GetString("msg_txt_video_reward_header");
            return result;
        }

        /// <summary>
        /// Registered as the {boosters_shop_current_booster_description} delegate, so it reads
        /// BoosterDescriptionLocalizationKey each time it is invoked.
        /// </summary>
        private string GetCurrentBoosterDescription()
        {
            var localizationServiceProvider = LocalizationServiceProvider;
            var result = localizationServiceProvider.GetString(BoosterDescriptionLocalizationKey);
            return result;
        }
        #endregion Methods.
    }
}
