/*
 * Offers a player who lost a level three ways on: buy extra moves or time with coins and continue,
 * restart the level, or close to the map, the last two costing a life when the edition uses lives.
 * Gameplay must be assigned before Start, which reads its move and time limits to pick prices and
 * texts. While enabled the panel fades music out, pauses events, listens for lives and coins
 * changes and wires its buttons; OnDisable undoes each. Every action sets IsLocked and runs a
 * coroutine that hides the fade and this panel, then hands over to the game service or raises
 * OnContinueButtonClickEvent.
 */
using System;
using System.Collections;
using Game.Data;
using Game.Editions;
using Game.Events;
using Game.Gameplays;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
	public sealed class LosePanel : Panel, ILivesChangeHandler, ICoinsChangeHandler, IEscapeKeyReaction
	{
		#region Events

		/// <summary>
		/// Starts with an empty handler so DoContinueRoutine can raise it without subscribers and
		/// without a null reference.
		/// </summary>
		public event Action OnContinueButtonClickEvent = () => { };

		#endregion

		#region Fields
		[SerializeField] private Button m_addCoinsButton;
		[SerializeField] private Button m_closeButton;
		[SerializeField] private Text m_coinsText;
		[SerializeField] private Button m_continueButton;
		/// <summary>
		/// The continue offer has separate amounts and prices: moves are used for move-limited
		/// levels, time for time-limited ones.
		/// </summary>
		[SerializeField] private Int32Value m_continueMovesCount;
		[SerializeField] private Int32Value m_continueMovesPrice;
		[SerializeField] private Text m_offerText;
		[SerializeField] private Text m_continueText;
		[SerializeField] private SingleValue m_continueTimeCount;
		[SerializeField] private Int32Value m_continueTimePrice;
		[SerializeField] private Button m_restartButton;
		[SerializeField] private Text m_headerText;
		[SerializeField] private Text m_headerDesktopText;
		#endregion

		#region Properties
		private Button AddCoinsButton
		{
			get { return m_addCoinsButton; }
		}

		private Button CloseButton
		{
			get { return m_closeButton; }
		}

		private Text CoinsText
		{
			get { return m_coinsText; }
		}

		private int CoinsTextValue
		{
			set
			{
				var coinsText = CoinsText;
				// Uses the "N" specifier with the localization service's number format, giving
				// group separators and that format's decimal digits.
				var formatProvider = LocalizationServiceProvider.NumberFormatProvider;var	text = value.ToString("N", formatProvider);coinsText.text = text;
			}
		}

		private Button ContinueButton
		{
			get { return m_continueButton; }
		}

		private bool ContinueButtonInteractable
		{
			get { var continueButton = ContinueButton;return continueButton.interactable; }
			set { var continueButton = ContinueButton;continueButton.interactable = value; }
		}

		private Text OfferText
		{
			get { return m_offerText; }
		}

		private string OfferTextValue
		{
			set
			{
				var offerText = OfferText;
				if (offerText != null)
				{
					offerText.text = value;
				}
			}
		}

		private Text ContinueText
		{
			get { return m_continueText; }
		}

		private string ContinueTextValue
		{
			set
			{
				var continueText = ContinueText;
				if (continueText != null)
				{
					continueText.text = value;
				}
			}
		}

		private int ContinueMovesCountValue
		{
			get { var continueMoveCount = ContinueMovesCount;return continueMoveCount.Value; }
		}

		private Int32Value ContinueMovesCount
		{
			get { return m_continueMovesCount; }
		}

		private int ContinueMovesPriceValue
		{
			get {var continueMovesPrice = ContinueMovesPrice;return continueMovesPrice.Value; }
		}

		private Int32Value ContinueMovesPrice
		{
			get { return m_continueMovesPrice; }
		}

		private float ContinueTimeCountValue
		{
			get {var continueTimeCount = ContinueTimeCount; return continueTimeCount.Value; }
		}

		private SingleValue ContinueTimeCount
		{
			get { return m_continueTimeCount; }
		}

		private int ContinueTimePriceValue
		{
			get {var continueTimePrice = ContinueTimePrice;return continueTimePrice.Value; }
		}

		private Int32Value ContinueTimePrice
		{
			get { return m_continueTimePrice; }
		}

		public Gameplay Gameplay { get; set; }

		private Text HeaderText
		{
			get { return m_headerText; }
		}

		private string HeaderTextValue
		{
			set
			{
				var headerText = HeaderText;
				if (headerText != null)
				{
					headerText.text = value;
				}
				if (m_headerDesktopText != null)
				{
					m_headerDesktopText.text = value;
				}
			}
		}

		/// <summary>
		/// Turns on the first value child toggles and turns off the rest: with 3 lives and 5
		/// toggles, toggles 0 to 2 are on.
		/// </summary>
		private int RemainingLives
		{
			set
			{
				var lives = GetComponentsInChildren<Toggle>();
				for (var i = 0; i < lives.Length; i++)
				{
					var isOn = value > i;
					var live = lives[i];
					live.isOn = isOn;
				}
			}
		}

		private Button RestartButton
		{
			get { return m_restartButton; }
		}

		private bool RestartButtonInteractable
		{
			get { var restartButton = RestartButton; return restartButton.interactable; }
			set { var restartButton = RestartButton; restartButton.interactable = value; }
		}

		/// <summary>
		/// Converts the current level asset id to its level number through the pack info list, for
		/// the purchase analytics.
		/// </summary>
		private int LevelId
		{
			get {var levelId	= GameServiceProvider.CurrentLevelId;var packInfoList = GameServiceProvider.PackInfoList;var	result = packInfoList.GetLevelNumber(levelId);return result;}
		}
		#endregion

		#region ScreenController functions
		/// <summary>
		/// Mirror of OnEnable: fades music back in over one second, lifts the pause, drops both
		/// listeners, clears the three placeholders and unhooks the button handlers.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			// restoring the music
			var audioService = AudioServiceProvider;
			audioService.FadeInMusic(1f);

			// clean data
			var eventService = EventServiceProvider;
			var localizationService = LocalizationServiceProvider;

			eventService.OnPause(false);
			eventService.RemoveListener<ILivesChangeHandler>(this);
			eventService.RemoveListener<ICoinsChangeHandler>(this);

			localizationService.SetString("{shop_buy_money}", null);
			localizationService.SetString("{shop_moves_count}", null);
			localizationService.SetString("{shop_time_count}", null);

			var addCoinsButton = AddCoinsButton;addCoinsButton.onClick.RemoveListener(OnAddCoinsButtonClick);	var closeButton = CloseButton;closeButton.onClick.RemoveListener(OnCloseButtonClick);	var continueButton = ContinueButton;continueButton.onClick.RemoveListener(OnContinueButtonClick);	var restartButton = RestartButton;restartButton.onClick.RemoveListener(OnRestartButtonClick);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// initing sound
			var audioService = AudioServiceProvider;
			var eventService = EventServiceProvider;
			var localizationService = LocalizationServiceProvider;
			var profileService = ProfileServiceProvider;

			var coins = profileService.Coins;

			audioService.FadeOutMusic(1f);

			eventService.OnPause(true);
			eventService.AddListener<ILivesChangeHandler>(this);
			eventService.AddListener<ICoinsChangeHandler>(this);

			// The {shop_buy_money} price is set in Start instead, once Gameplay tells which limit
			// applies.
			localizationService.SetString("{shop_moves_count}", () => { return ContinueMovesCountValue.ToString(); });
			localizationService.SetString("{shop_time_count}", () => { return ContinueTimeCountValue.ToString(); });

			// Handlers added here are removed in OnDisable, so repeated enable and disable cycles
			// do not stack them.
			var addCoinsButton = AddCoinsButton;addCoinsButton.onClick.AddListener(OnAddCoinsButtonClick);	var closeButton = CloseButton;closeButton.onClick.AddListener(OnCloseButtonClick);	var continueButton = ContinueButton;continueButton.onClick.AddListener(OnContinueButtonClick);	var restartButton = RestartButton;restartButton.onClick.AddListener(OnRestartButtonClick);
			// Continue is enabled only when the player's coins cover the continue price.
			ContinueButtonInteractable = CanAffordContinue(coins);
		}

		/// <summary>
		/// Move limits take precedence over time limits; with neither, the scene's texts stay and
		/// no price placeholder is set. Affordability is computed again here because
		/// CanAffordContinue uses a price of zero whenever Gameplay is null.
		/// </summary>
		private void Start()
		{
			var localizationService = LocalizationServiceProvider;
			var profileService = ProfileServiceProvider;

			var coinsValue = profileService.Coins;
			var livesValue = profileService.Lives;

			var gameplay = Gameplay;
			var gameplayHasMoveLimit = gameplay.HasMoveLimit;
			var gameplayHasTimeLimit = gameplay.HasTimeLimit;
			if (gameplayHasMoveLimit)
			{
				localizationService.SetString("{shop_buy_money}", () => { return ContinueMovesPriceValue.ToString(); });
				ContinueTextValue = localizationService.GetString("finish_lose_btn_buy_moves");
				OfferTextValue = localizationService.GetString("finish_lose_txt_description_moves");
				HeaderTextValue = localizationService.GetString("finish_lose_txt_header_moves");
			}
			else if (gameplayHasTimeLimit)
			{
				localizationService.SetString("{shop_buy_money}", () => { return ContinueTimePriceValue.ToString(); });
				ContinueTextValue = localizationService.GetString("finish_lose_btn_buy_time");
				OfferTextValue = localizationService.GetString("finish_lose_txt_description_time");
				HeaderTextValue = localizationService.GetString("finish_lose_txt_header_time");
			}

			CoinsTextValue = coinsValue;
			RemainingLives = livesValue;
			// Restart needs at least one life; OnLivesChange keeps this in step afterwards.
			RestartButtonInteractable = livesValue > 0;
			ContinueButtonInteractable = CanAffordContinue(coinsValue);
		}
		#endregion

		#region ICoinsChangeHandler functions
		/// <summary>
		/// Coin changes refresh the balance text and whether continuing is affordable.
		/// </summary>
		void ICoinsChangeHandler.OnCoinsChange(int _value)
		{
			CoinsTextValue = _value;
			ContinueButtonInteractable = CanAffordContinue(_value);
		}
		#endregion

		#region ILivesChangeHandler functions
		void ILivesChangeHandler.OnLivesChange(int _value)
		{
			RemainingLives = _value;
			RestartButtonInteractable = _value > 0;
		}
		#endregion
		#region IEscapeReaction functions
		void IEscapeKeyReaction.React()
		{
			StartCoroutine(DoCloseRoutine());
		}
		#endregion
		#region Coroutines
		/// <summary>
		/// Logs the failure and takes a life before a half-second pause, then hides the fade and
		/// this panel, waiting for the slide-out before moving to the map.
		/// </summary>
		private IEnumerator DoCloseRoutine()
		{
			var gameService = GameServiceProvider;
			var uiService = UIServiceProvider;

			SendAnalyticsData("LevelFailed", ETypeAnalyticsData.CurentLevelNum);


			DecrementLives();
			yield return new WaitForSeconds(0.5f);
			
			FadePanel _fadePanel = null;
			if(ContentServiceProvider.TryGetFadePanel(out _fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, _fadePanel);
			}

			yield return uiService.DoHidePanel<LosePanel>(EHideAnimation.SlideToBottomCenter);

			yield return gameService.DoTransitionFromGameToMap();
		}

		/// <summary>
		/// For whichever limit applies, the counter's MaxValue grows by the configured amount and
		/// is clamped, WasAddTurn is flagged and the price is taken from coins, followed by a
		/// purchase event carrying the level number. The panel is hidden first, and only after the
		/// slide-out is LevelContinued logged and OnContinueButtonClickEvent raised.
		/// </summary>
		private IEnumerator DoContinueRoutine()
		{
			var analyticsService = AnalyticsServiceProvider;
			var profileService = ProfileServiceProvider;
			var uiService = UIServiceProvider;

			var gameplay = Gameplay;
			var gameplayHasMoveLimit = gameplay.HasMoveLimit;
			var gameplayHasTimeLimit = gameplay.HasTimeLimit;

			if (gameplayHasMoveLimit)
			{
				var movesCounter = gameplay.MovesCounter;
				gameplay.WasAddTurn = true;

				var countValue = ContinueMovesCountValue;
				var priceValue = ContinueMovesPriceValue;
				movesCounter.MaxValue += countValue;
				movesCounter.Clamp();
				profileService.Coins -= priceValue;

				var data = new PurchaseMovesAnalyticsData {LevelId = LevelId};
				analyticsService.LogEvent(data);
			}
			else if (gameplayHasTimeLimit)
			{
				var timeCounter = gameplay.TimeCounter;
				gameplay.WasAddTurn = true;

				var countValue = ContinueTimeCountValue;
				var priceValue = ContinueTimePriceValue;
				timeCounter.MaxValue += countValue;
				timeCounter.Clamp();
				profileService.Coins -= priceValue;

				var data = new PurchaseTimeAnalyticsData {LevelId = LevelId};
				analyticsService.LogEvent(data);
			}
			
			FadePanel _fadePanel = null;
			if(ContentServiceProvider.TryGetFadePanel(out _fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, _fadePanel);
			}
			yield return uiService.DoHidePanel<LosePanel>(EHideAnimation.SlideToBottomCenter);
			SendAnalyticsData("LevelContinued", ETypeAnalyticsData.CurentLevelNum);
			OnContinueButtonClickEvent();
		}

		/// <summary>
		/// Same failure path as closing, but reloads the level with the current asset id instead of
		/// going to the map.
		/// </summary>
		private IEnumerator DoRestartRoutine()
		{
			var gameService = GameServiceProvider;
			var uiService = UIServiceProvider;

			SendAnalyticsData("LevelFailed", ETypeAnalyticsData.CurentLevelNum);


			DecrementLives();
			yield return new WaitForSeconds(0.5f);
			
			FadePanel _fadePanel = null;
			if(ContentServiceProvider.TryGetFadePanel(out _fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, _fadePanel);
			}
			yield return uiService.DoHidePanel<LosePanel>(EHideAnimation.SlideToBottomCenter);

			var levelAssetId = gameService.CurrentLevelId;

			yield return gameService.DoTransitionFromGameToGame(levelAssetId);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Price follows Start's precedence, moves before time, and is zero without Gameplay or a
		/// limit. At least one coin is always required: with price 10, 10 coins can continue and 9
		/// cannot; with price 0, 0 coins still cannot.
		/// </summary>
		private bool CanAffordContinue(int _coins)
		{
			var gameplay = Gameplay;
			var price = 0;
			if (gameplay != null && gameplay.HasMoveLimit) price = ContinueMovesPriceValue;
			else if (gameplay != null && gameplay.HasTimeLimit) price = ContinueTimePriceValue;
			return _coins > 0 && _coins >= price;
		}

		private void DecrementLives()
		{
			// HasData is checked first so Data is not read when no edition data exists; without
			// lives-and-coins play, no life is taken.
			if (Edition.HasData && Edition.Data.IsUseLivesAndCoins)
			{
				var profileService = ProfileServiceProvider;
				profileService.Lives--;
				profileService.Save();
			}
		}
		#endregion
		#region UI event handlers
		/// <summary>
		/// Opens the coins shop over a faded background.
		/// </summary>
		private void OnAddCoinsButtonClick()
		{
			var uiService = UIServiceProvider;
			uiService.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiService.DoShowPanel<CoinsShopPanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		/// <summary>
		/// IsLocked is set before the coroutine starts, as in the other button handlers.
		/// </summary>
		public void OnCloseButtonClick()
		{
			IsLocked = true;
			StartCoroutine(DoCloseRoutine());
		}

		private void OnContinueButtonClick()
		{
			IsLocked = true;
			StartCoroutine(DoContinueRoutine());
		}

		public void OnRestartButtonClick()
		{
			IsLocked = true;
			StartCoroutine(DoRestartRoutine());
		}
		#endregion
		private void SendAnalyticsData(string nameEvent, ETypeAnalyticsData typeData)
		{
			var eventService = EventServiceProvider;
			eventService.OnSendAnalyticsData(nameEvent, typeData);
		}
	}
}
