/*
 * Lets the player get one more life by paying coins or by watching a rewarded ad, and keeps both
 * buttons in step with the lives count and the ad cooldown. While enabled it pauses events,
 * listens for lives changes and fills the lives and price placeholders used by localized text;
 * OnDisable undoes each of these. The cooldown is measured from the tick time saved in the profile
 * after a successful ad, and a coroutine counts it down on the timer label before offering the ad
 * button again. Each way out goes through Hide.
 */
using System;
using System.Collections;
using Game.Editions;
using Game.Events;
using Game.Services;
using Game.Types;
using UnityEngine;
using UnityEngine.UI;
using Game.Data;

namespace Game.Panels
{
    public sealed class LivesShopPanel : Panel, ILivesChangeHandler, IRewardedVideoShowed, IEscapeKeyReaction
    {
        #region Fields

        [SerializeField] private Button m_buyButton;
        [SerializeField] private Button _adsButton;
        /// <summary>
        /// Coins taken for one life; also supplied through the {shop_lives_money} placeholder.
        /// </summary>
        [SerializeField] private int m_coinsPrice = 25;
        [SerializeField] private Text _textForTimer;
        
        /// <summary>
        /// Placement name passed to every ad and profile call here, and the filter applied to
        /// rewarded-video results.
        /// </summary>
        [SerializeField] private string _lifeShopPlacement = "lifeShop";
        /// <summary>
        /// Key of the text that replaces the countdown on the timer label once it reaches zero.
        /// </summary>
        [SerializeField] private string _keyLocalization;

        /// <summary>
        /// Set by Start; OnEnable restarts the countdown only when this is already true.
        /// </summary>
        private bool m_isStarted;
        
        #endregion

        #region Properties

        private int CoinsPrice
        {
            get { return m_coinsPrice; }
        }

        private string LifeShopPlacement
        {
            get { return _lifeShopPlacement; }
        }

        /// <summary>
        /// True only when the cooldown has fully elapsed and the placement reports an ad ready.
        /// Times are DateTime.Now ticks of 100 ns: with a 30-minute timeout the gap must exceed
        /// 18,000,000,000 ticks, and a gap exactly equal to it still counts as not passed.
        /// </summary>
        private bool IsAdCanBeWatched
        {
            get
            {
                var timeOut = AdServiceProvider.GetAdTimeOutInMinutes(LifeShopPlacement);
                var lastWatchedAd = ProfileServiceProvider.GetLastWatchedAdTime(LifeShopPlacement);
                
                var timeOutAdInTicks = TimeSpan.FromMinutes(timeOut).Ticks;
                var currentTimeState = DateTime.Now.Ticks;

                var totalTimeState = currentTimeState - lastWatchedAd;
                
                var isTimePassed = totalTimeState > timeOutAdInTicks;
                var isAdReady = AdServiceProvider.IsReady(LifeShopPlacement);
                var canBeWatched = isTimePassed && isAdReady;
                return canBeWatched;
            }
        }

        private string LocalazationtText
        {
            get { return LocalizationServiceProvider.GetString(_keyLocalization); }
        }

        #endregion

        #region ScreenControllers functions

        /// <summary>
        /// Undoes OnEnable: lifts the pause, stops lives notifications and clears both placeholders
        /// by setting them to null.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            var eventService = EventServiceProvider;
            eventService.OnPause(false);
            eventService.RemoveListener<ILivesChangeHandler>(this);

            var localizationService = LocalizationServiceProvider;
            localizationService.SetString("{shop_lives_count}", null);
            localizationService.SetString("{shop_lives_money}", null);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            var isAdsEnabled = Edition.Data.IsShowAdsLifeShop;
            // Edition data decides whether the ad button is shown at all; ActivateButton may then
            // make it clickable if the cooldown is over.
            _adsButton.gameObject.SetActive(isAdsEnabled);
            ActivateButton();
            
            var eventService = EventServiceProvider;
            eventService.AddListener<ILivesChangeHandler>(this);
            eventService.OnPause(true);

            var localizationService = LocalizationServiceProvider;
            // Placeholders get callbacks rather than fixed strings; the count is one because
            // PurchaseLives adds a single life.
            localizationService.SetString("{shop_lives_count}", () => { return "1"; });
            localizationService.SetString("{shop_lives_money}", () => { return CoinsPrice.ToString(); });

            // Disabling stops the countdown; a later enable starts it again from the saved time.
            if (m_isStarted)
            {
                StartButtonTimer();
            }
        }

        /// <summary>
        /// Runs once per instance, after the first OnEnable, so the ad preload is not repeated when
        /// the panel is re-enabled; from then on OnEnable restarts the countdown.
        /// </summary>
        private void Start()
        {
            m_isStarted = true;
            UpdateBuyButtonUsingLives(ProfileServiceProvider.Lives);
            
            AdServiceProvider.Load(LifeShopPlacement);

            StartButtonTimer();
        }

        #endregion

        #region ILivesChangeHandler implementation

        void ILivesChangeHandler.OnLivesChange(int _value)
        {
            UpdateBuyButtonUsingLives(_value);
        }

        #endregion

        #region IRewardedVideoShowed implementation

        /// <summary>
        /// Results for other placements are ignored and leave this listener registered; a result
        /// for this placement unregisters it, so one result is handled per subscription made in
        /// OnAdsButtonClick.
        /// </summary>
        void IRewardedVideoShowed.OnRewardedVideoShowed(bool _result, string _placement, int _reward)
        {
            if (_placement != LifeShopPlacement)
            {
                return;
            }
            EventServiceProvider.RemoveListener<IRewardedVideoShowed>(this);

            // On success the current tick count starts a new cooldown before the reward is added
            // to lives; on failure a message panel is shown whose callback hides this panel.
            if (_result)
            {
                var newState = DateTime.Now.Ticks;
                ProfileServiceProvider.SetLastWatchedAdTime(LifeShopPlacement, newState);
                ProfileServiceProvider.Lives += _reward;

                Hide();
            }
            else
            {
                ShowFeedbackPanel("ad_fail_txt_header", "ad_fail_txt_description");
            }
        }

        #endregion
        #region IEscape implementation

        void IEscapeKeyReaction.React()
        {
            Hide();
        }

        #endregion
        #region UI event handlers

        public void OnCloseButtonClick()
        {
            Hide();
        }

        public void OnBuyButtonClick()
        {
            // Affordable when coins minus the price is not negative: with the default price of 25,
            // 25 coins buy a life and 24 open the coins shop instead.
            if (HaveEnougCoins(ProfileServiceProvider.Coins))
            {
                PurchaseLives();
            }
            else
            {
                ShowCoinsShopPanel();
            }
        }

        /// <summary>
        /// Does nothing when the placement has no ad ready. Otherwise music is stopped and this
        /// panel subscribes to rewarded-video results before Show, so the outcome reaches
        /// OnRewardedVideoShowed.
        /// </summary>
        public void OnAdsButtonClick()
        {
            var adsService = ServiceLocator.AdServiceProvider;
            var isAdsReady = adsService.IsReady(LifeShopPlacement);

            if (isAdsReady)
            {
                var audio = ServiceLocator.AudioServiceProvider;
                audio.StopMusic();
                
                EventServiceProvider.AddListener<IRewardedVideoShowed>(this);
                adsService.Show(LifeShopPlacement);
                audio.StopMusic();
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// The remaining cooldown is the timeout in seconds minus the seconds since the last
        /// watched ad: a 30-minute timeout with an ad watched 10 minutes ago gives 1800 - 600 =
        /// 1200 seconds. A zero or negative result makes CheckTimeOut finish at once.
        /// </summary>
        private void StartButtonTimer()
        {
            var profileService = ProfileServiceProvider;
            var lastWatchedAdTime = profileService.GetLastWatchedAdTime(_lifeShopPlacement);
            var currentTime = DateTime.Now.Ticks;
            var timeLeft = currentTime - lastWatchedAdTime;
            var timeLeftSeconds = TimeSpan.FromTicks(timeLeft).TotalSeconds;

            var adsService = AdServiceProvider;
            var timeADsOutInSeconds = adsService.GetAdTimeOutInMinutes(_lifeShopPlacement) * 60;

            var timeCooldown = timeADsOutInSeconds - timeLeftSeconds;

            StartCoroutine(CheckTimeOut(timeCooldown));
        }
        
        /// <summary>
        /// Truncates to whole seconds and writes two-digit minutes and seconds once per waited
        /// second: 125 shows "02 : 05" and 600 shows "10 : 00". When the count runs out, the label
        /// gets the localized text and the ad button is offered again.
        /// </summary>
        private IEnumerator CheckTimeOut(double secconds)
        {
            int timeToCooldown = (int) secconds;
            while (timeToCooldown > 0)
            {
                int iMinutes = timeToCooldown / 60;
                string minutes = "00";
                if (iMinutes > 0)
                {
                    minutes = (iMinutes > 9) ? iMinutes.ToString() : string.Format("0{0}", iMinutes);
                }
                int iSeconds = timeToCooldown - iMinutes * 60;
                {
                    string seconds = (iSeconds > 9) ? iSeconds.ToString() : string.Format("0{0}", iSeconds);
                    _textForTimer.text = string.Format("{0} : {1}", minutes, seconds);
                    yield return new WaitForSeconds(1);
                }
                timeToCooldown--;
            }
            
            _textForTimer.text = LocalazationtText;
            ActivateButton();

            yield return null;
        }

        /// <summary>
        /// Only ever turns the ad button on; unless both the cooldown check and readiness pass, its
        /// current state is left as it is.
        /// </summary>
        private void ActivateButton()
        {
            var isCanBeWatched = AdServiceProvider.IsReady(_lifeShopPlacement);
            if (IsAdCanBeWatched && isCanBeWatched )
            {
                _adsButton.interactable = true;
            }
        }
        
        /// <summary>
        /// True while lives are below five: 4 lives allows a purchase and 5 does not.
        /// </summary>
        private bool HaveEnoughLives(int _value)
        {
            var maxLivesCount = 5;
            var canPurchaseLives = _value < maxLivesCount;
            return canPurchaseLives;
        }

        private bool HaveEnougCoins(int _value)
        {
            var minCoinsValue = 0;
            var canPurchaseLives = _value - CoinsPrice >= minCoinsValue;
            return canPurchaseLives;
        }

        /// <summary>
        /// Closing the message this shows also hides this panel.
        /// </summary>
        private void ShowFeedbackPanel(string headerLoc, string messageLoc)
        {
            var localizationService = LocalizationServiceProvider;
            var headerText = localizationService.GetString(headerLoc);
            var messageText = localizationService.GetString(messageLoc);
            UIServiceProvider.DoShowMessagePanel(headerText, messageText, Hide);
        }

        private void ShowMessagePanel()
        {
            var localizationService = LocalizationServiceProvider;
            var headerText = localizationService.GetString("shop_gold_txt_nogold_header");
            var messageText = localizationService.GetString("shop_gold_txt_no_money");
            UIServiceProvider.DoShowMessagePanel(headerText, messageText, ShowCoinsShopPanel, () =>
            {
                return;
            });
        }

        private void ShowCoinsShopPanel()
        {
            var uiService = UIServiceProvider;
            uiService.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            uiService.DoShowPanel<CoinsShopPanel>(EShowAnimation.SlideFromTopCenter, false);
        }
        
        /// <summary>
        /// The fade panel is hidden only when the content service hands one back; the slide-out of
        /// this panel runs either way.
        /// </summary>
        private void Hide()
        {
	        var uiService = UIServiceProvider;
	        FadePanel _fadePanel = null;
	        if(ContentServiceProvider.TryGetFadePanel(out _fadePanel))
	        {
		        UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, _fadePanel);
	        }
	        uiService.DoHidePanel<LivesShopPanel>(EHideAnimation.SlideToBottomCenter);
        }

        /// <summary>
        /// Buy is clickable while lives are below five; the ad button additionally needs the
        /// cooldown elapsed and an ad ready.
        /// </summary>
        private void UpdateBuyButtonUsingLives(int _livesValue)
        {
            var canPurchaseLives = HaveEnoughLives(_livesValue);
            m_buyButton.interactable = canPurchaseLives;
            _adsButton.interactable = canPurchaseLives && IsAdCanBeWatched;
        }

        /// <summary>
        /// Coins are taken and the life added before saving, then the purchase is logged. Reaching
        /// five lives closes the panel: buying at 4 lives leaves 5, so Hide runs.
        /// </summary>
        private void PurchaseLives()
        {
            ProfileServiceProvider.Coins -= CoinsPrice;
            ProfileServiceProvider.Lives++;
            ProfileServiceProvider.Save();

            // sending analytics
            var analyticsData = new PurchaseLivesAnalyticsData();
            analyticsData.Type = "Lives 01";
	        AnalyticsServiceProvider.LogEvent(analyticsData);

            if (!HaveEnoughLives(ProfileServiceProvider.Lives))
            {
                Hide();
            }
        }

        #endregion
    }
}
