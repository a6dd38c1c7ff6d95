using System;
using System.Collections;
using Framework.Types;
using Game.Audio;
using Game.Chips;
using Game.Editions;
using Game.Events;
using Game.Levels;
using Game.Panels;
using Game.Settings;
using Game.Types;
using UnityEngine;

namespace Game.Services
{
	/// <summary> Провайдер игровых сервисов. Отвечает за различные переходы между состояниями игры. </summary>
	[DisallowMultipleComponent]
	public sealed class DefaultGameServiceProvider : AComponent, IGameServiceProvider, IRewardedVideoShowed
	{
		#region nonpublic members

		/// <summary> Настройки параметров звука, фона, полноэкранного режима. </summary>
		[SerializeField]
		private GlobalSettings m_globalSettings;

		/// <summary> Список музыки, которая играется в меню. </summary>
		[SerializeField]
		private AudioPlaylist m_mapAudioPlaylist;

		/// <summary> Список музыки, которая играется во время уровня. </summary>
		[SerializeField]
		private AudioPlaylist m_gameplayAudioPlaylist;

		/// <summary> Идентификатор текущего уровня. </summary>
		[SerializeField]
		[Tooltip("Идентификатор текущего уровня.")]
		[ReadOnly]
		private string m_currentLevelId;

		/// <summary> Настройки игры. </summary>
		[SerializeField]
		private GameSettings m_gameSettings;

		/// <summary> Настройка отображения звёзд. </summary>
		[SerializeField]
		private StarsSettings m_starsSettings;

		/// <summary> Настройки для получения бонуса. </summary>
		[SerializeField]
		private RewardSettings m_rewardSettings;

		/// <summary> Список ассетов уровней игры. </summary>
		[SerializeField]
		private PackInfoList m_packInfoList;

		[SerializeField]
		private LivesManager m_livesManager;

		#region Service data

		/// <summary> Позиционировать карту перед последним выполненным уровнем. </summary>
		private bool m_isFocusOnLastCompletedLevel;

		/// <summary> Желаемая скорость отрисовки кадра. </summary>
		[SerializeField]
		private int m_targetFramerate;

		/// <summary> Установки курсора. </summary>
		[SerializeField]
		private CursorSettings m_cursorSettings;
		
		/// <summary> Счётчик занятости на взаимодействие с игроком. </summary>
		[SerializeField]
		private Int32Counter m_userInputCounter = new Int32Counter();
		
		/// <summary> Предлагать оценить приложение после стольки пройденных уровней. </summary>
		[SerializeField]
		[Tooltip("Предлагать оценить приложение после стольки пройденных уровней.")]
		private int m_askToRateAfterLevelsCount = 3;

		/// <summary> Интервал между предложениями оценить приложение, в минутах. </summary>
		[SerializeField]
		[Tooltip("Предлагать оценить приложение после стольки пройденных уровней.")]
		private int m_cooldownAskToRateMinutes = 720;
		#endregion

		#region Service helper data

		/// <summary> Новый ли профиль только что создан (флаг). </summary>
		private bool wasCreateNewProfile;
		
		/// <summary> Определятся издания для которого будет создан этот сервис. </summary>
		private bool isUsingLivesAndCoins;

		/// <summary> Плейсмент для показа рекламы между уровнями, при нажатии на кнопку "Next". </summary>
		[SerializeField]
		[Tooltip("Плейсмент для показа рекламы между уровнями, при нажатии на кнопку \"Next\".")]
		private string _betweenLevelsPlacement = "betweenLevels";

		/// <summary> Закончил ли уже показывать рекламу после прихода результата от сервиса рекламы. </summary>
		private bool _hasFinishedShowAds = true;
		
		/// <summary> Показывать ли попап. </summary>
		private bool _showDialogs;

		#endregion

		#endregion
		#region ICoreController

		/// <summary> Настройки параметров звука, фона, полноэкранного режима. </summary>
		public GlobalSettings GlobalSettings { get { return m_globalSettings; } }

		/// <summary> Отображать ли попапы. </summary>
		public bool ShowDialogs { get { return _showDialogs; } set { _showDialogs = value; } }

		#endregion

		#region IService

		/// <summary> Получить или установить признак того, что профиль только что был создан (<c>true</c>).</summary>
		public bool WasCreateNewProfile { get { return wasCreateNewProfile; } set { wasCreateNewProfile = value; } }


		/// <summary> Determines whether player uses lives and coins. </summary>
		/// <value> <c>true</c> if player uses lives and coins; otherwise, <c>false</c>. </value>
		public bool IsUsingLivesAndCoins { get { return isUsingLivesAndCoins; } }
		
		/// <summary> Возможность переключать режим отображения игры. </summary>
		public bool EnableFullScreenMode
		{
			// On desktop with global settings assigned, the global settings own this value.
			// Otherwise it is stored per profile.
			get
			{
				// The condition must stay identical to the setter, Start and OnProfileDataUpdate,
				// so reads and writes go to the same store.
				if(m_globalSettings != null && Edition.Data.IsDesktop)
				{
					return m_globalSettings.FullScreen;
				}

				return ProfileServiceProvider.EnableFullScreenMode;
			}
			set
			{
				if(m_globalSettings != null && Edition.Data.IsDesktop)
				{
					m_globalSettings.FullScreen = value;
					SetFullScreenMode(value);
				}
				else
				{
					ProfileServiceProvider.EnableFullScreenMode = value;
					SetFullScreenMode(value);
				}
			}
		}
		/// <summary> Возможность использовать курсор в игре. </summary>
		public bool EnableGameCursor
		{
			get
			{
				if(m_globalSettings != null && Edition.Data.IsDesktop)
				{
					return m_globalSettings.GameCursor;
				}

				return ProfileServiceProvider.EnableGameCursor;
			}
			set
			{
				if(m_globalSettings != null && Edition.Data.IsDesktop)
				{
					m_globalSettings.GameCursor = value;
					SetCursor(value);
				}
				else
				{
					ProfileServiceProvider.EnableGameCursor = value;
					SetCursor(value);
				}
			}
		}
		/// <summary> Позиционировать карту перед последним выполненным уровнем. </summary>
		public bool IsFocusOnLastCompletedLevel { get { return m_isFocusOnLastCompletedLevel; } private set { m_isFocusOnLastCompletedLevel = value; } }
		/// <summary> Плейсмент для показа рекламы между уровнями, при нажатии на кнопку "Next". </summary>
		private string BetweenLevelsPlacement { get { return _betweenLevelsPlacement; } }

		/// <summary> Идентификатор текущего уровня. </summary>
		public string CurrentLevelId { get { return m_currentLevelId; } private set { m_currentLevelId = value; } }
		/// <summary> Настройки игры. </summary>
		public GameSettings GameSettings { get { return m_gameSettings; } }
		/// <summary> Настройка отображения звёзд. </summary>
		public StarsSettings StarsSettings { get { return m_starsSettings; } }

		/// <summary> Карта игрового мира. </summary>
		public PackInfoList PackInfoList { get { if(m_packInfoList == null) { m_packInfoList = new PackInfoList(); } return m_packInfoList; } }
		/// <summary> Занятось на взаимодействие с игроком. </summary>
		public bool UserInput { get { Int32Counter counter = UserInputCounter; return counter.CurrentValue == 0; } set { Int32Counter counter = UserInputCounter; counter.CurrentValue += value == false ? 1 : -1; } }
		
		/// <summary> Счётчик занятости на взаимодействие с игроком. </summary>
		private Int32Counter UserInputCounter { get { return m_userInputCounter; } }
		#endregion

		/// <summary> Список музыки, которая играется в меню. </summary>
		public AudioPlaylist MapAudioPlaylist { get { return m_mapAudioPlaylist; } }
		/// <summary> Список музыки, которая играется во время уровня. </summary>
		private AudioPlaylist GameplayAudioPlaylist { get { return m_gameplayAudioPlaylist; } }
		/// <summary> Настройки для получения бонуса. </summary>
		private RewardSettings RewardSettings { get { return m_rewardSettings; } }

		private LivesManager LivesManager
		{
			get
			{
				if(this.m_livesManager == null)
				{
					this.m_livesManager = new LivesManager();
				}
				
				return this.m_livesManager;
			}
		}

		/// <summary> Желаемая скорость отрисовки кадра. </summary>
		private int TargetFramerate { get { return m_targetFramerate; } }
		/// <summary> Установки курсора. </summary>
		private CursorSettings CursorConfig { get { return m_cursorSettings; } }

		/// <summary> Свойство, отвечающее за возможность показать рекламу. </summary>
		private bool IsAdCanBeWatched
		{
			get
			{
				if(Edition.Data.IsShowAdsBetweenLevels == false)
				{
					return false;
				}

				int adDelay = AdServiceProvider.GetAdTimeOutInMinutes(this.BetweenLevelsPlacement);
				long lastWatchedTime = ProfileServiceProvider.GetLastWatchedAdTime(this.BetweenLevelsPlacement);
				// The timeout from the ad service, in minutes, is converted to ticks so it can be
				// compared with the stored last-watched tick value.
				long canShowAfter = TimeSpan.FromMinutes(adDelay).Ticks;
				long currentT = DateTime.Now.Ticks;
				long t = currentT - lastWatchedTime;

				// Strictly greater, so at exactly the timeout no ad is shown yet. A never-watched
				// placement with a stored 0 is always past the timeout.
				return t > canShowAfter;
			}
		}


		#region MonoBehaviour
		/// <summary> Start is called on the frame when a script is enabled just before any of the Update methods is called the first time. </summary>
		private void Start()
		{
			bool isUse = false;

			if(Edition.HasData)
			{
				isUse = Edition.Data.IsUseLivesAndCoins;
			}

			this.isUsingLivesAndCoins = isUse;

			// Получаем провайдер профиля игрока.
			IProfileServiceProvider profileProvider = ProfileServiceProvider;

			// Выполняем определённые действия в зависимости от издания игры.
			if(m_globalSettings != null && Edition.Data.IsDesktop)
			{
				// Выполняем первичные действия при запуске игры: выставляем место курсора, устанавливаем полноэкранный режим.
				this.SetCursor(this.m_globalSettings.GameCursor);
				this.SetFullScreenMode(this.m_globalSettings.FullScreen);
			}
			else
			{
				// Выполняем первичные действия при запуске игры: выставляем место курсора, устанавливаем полноэкранный режим.
				this.SetCursor(profileProvider.EnableGameCursor);
				this.SetFullScreenMode(profileProvider.EnableFullScreenMode);
			}

			// Prepare user input events requests.
			this.StartCoroutine(this.MouseUpdateRoutine());
			this.StartCoroutine(this.TouchUpdateRoutine());

			// Задаём скорость отрисовки кадра.
			Application.targetFrameRate = this.TargetFramerate;
			// Экран не должен гаснуть.
			Screen.sleepTimeout = unchecked((int)SleepTimeout.NeverSleep);

			// The provider is assigned again unconditionally below, so the manager gets it even
			// when lives are off.
			if(IsUsingLivesAndCoins)
			{
				this.LivesManager.ProfileServiceProvider = ProfileServiceProvider;
			}

			this.LivesManager.ProfileServiceProvider = this.ProfileServiceProvider;
		}

		private void OnApplicationPause(bool pause)
		{
			if(IsUsingLivesAndCoins)
			{
				this.LivesManager.ProfileServiceProvider = this.ProfileServiceProvider;
				this.LivesManager.OnApplicationPause(pause);
			}
		}

		/// <summary> Метод обновления. </summary>
		private void Update()
		{
			// Необходимо ли обновить жизни.
			if(IsUsingLivesAndCoins)
			{
				this.LivesManager.OnUpdate(Time.deltaTime);
			}
		}

		/// <summary> OnEnable is called when the object becomes enabled and active. </summary>
		private void OnEnable()
		{
			// The edition URL loads asynchronously on every enable, and OnDestroy opens it only if
			// it has arrived by then.
			StartCoroutine(this.DoLoadEditionURL());

			IProfileServiceProvider profileProvider = ProfileServiceProvider;

			profileProvider.OnPlayerProfileChanged += OnProfileDataUpdate;
		}

		/// <summary> OnDisable is called when the behaviour becomes disabled () or inactive. </summary>
		private void OnDisable()
		{
			IProfileServiceProvider profileProvider = ProfileServiceProvider;

			profileProvider.OnPlayerProfileChanged -= OnProfileDataUpdate;
		}

		/// <summary> This function is called when the MonoBehaviour will be destroyed. </summary>
		private void OnDestroy()
		{
			// Runs while the component is being destroyed, including on application quit, so the
			// edition URL opens and the executable starts as the game closes.
			OpenURL();
			RunPlatformExecutable();
		}
		#endregion

		#region IGameServiceProvider

		/// <summary> Do transition from gameplay to gameplay. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromGameToGame(string _levelId)
		{
			return StartCoroutine(this.DoTransitionFromGameToGameRoutine(_levelId));
		}

		/// <summary> Do transition from gameplay to map. </summary>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromGameToMap()
		{
			return StartCoroutine(this.DoTransitionFromGameToMapRoutine());
		}

		/// <summary> Do transition from map to gameplay. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromMapToGame(string _levelId)
		{
			return StartCoroutine(this.DoTransitionFromMapToGameRoutine(_levelId));
		}

		/// <summary> Do transition from none to map. </summary>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromNoneToMap()
		{
			return StartCoroutine(this.DoTransitionFromNoneToMapRoutine());
		}

		/// <summary> Do transition from none to gameplay. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromNoneToGame(string _levelId)
		{
			return StartCoroutine(this.DoTransitionFromNoneToGameRoutine(_levelId));
		}

		/// <summary> Do transition from none to splash. </summary>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromNoneToSplash()
		{
			return StartCoroutine(DoTransitionFromNoneToSplashRoutine());
		}

		/// <summary> Do transition from splash to map. </summary>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromSplashToMap()
		{
			return StartCoroutine(this.DoTransitionFromSplashToMapRoutine());
		}

		/// <summary> Do transition from splash to gameplay. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromSplashToGame(string _levelId)
		{
			return StartCoroutine(this.DoTransitionFromSplashToGameRoutine(_levelId));
		}

		/// <summary> Do transition from map to title. </summary>
		/// <returns>Yield instruction, <c>null</c> if failed.</returns>
		public YieldInstruction DoTransitionFromMapToTitle()
		{
			return StartCoroutine(DoTransitionFromMapToTitleRoutine());
		}

		/// <summary> Вызывается, когда ролик закрылся. </summary>
		/// <param name="_result">Просмотрен ли он до конца, или закрылся раньше.</param>
		/// <param name="_placement">Плейсмент.</param>
		/// <param name="_reward">Награда.</param>
		void IRewardedVideoShowed.OnRewardedVideoShowed(bool _result, string _placement, int _reward)
		{
			// Rewarded videos for other placements are ignored, and this listener stays registered
			// for the between-levels result.
			if(_placement != BetweenLevelsPlacement)
			{
				return;
			}

			// Unregistered on the first matching callback, so each DoShowAd call handles exactly
			// one result.
			EventServiceProvider.RemoveListener<IRewardedVideoShowed>(this);

			long now = DateTime.Now.Ticks;

			// The timestamp is stored whether the video was watched fully or closed early, so both
			// start the timeout again.
			ProfileServiceProvider.SetLastWatchedAdTime(_placement, now);
			_hasFinishedShowAds = true;
		}

		#endregion
		 
		/// <summary> Инициализация адреса производителя приложения. </summary>
		/// <returns>расчёт адреса производителя.</returns>
		private IEnumerator DoLoadEditionURL()
		{
			if(Edition.HasData)
			{
				EditionData editionData = Edition.Data;
				
				yield return editionData.LoadURLFile();
			}
		}

		#region Transition routines

		/// <summary> Do show StartLoadingPanel routine. </summary>
		/// <returns>Enumerator.</returns>
		private IEnumerator DoShowStartLoadingPanelRoutine()
		{
			StartLoadingPanel panel = null;

			yield return DoShowPanel<StartLoadingPanel>(EShowAnimation.None, out panel);
			// The start loading panel completes only when the player presses play, since the wait
			// is on the panel's ready flag.
			panel.PlayButtonVisible = true;
			yield return new WaitUntil(delegate { return panel.IsReady; });
		}

		/// <summary> Do show LoadingPanel routine. </summary>
		/// <returns>Enumerator.</returns>
		private IEnumerator DoShowLoadingPanelRoutine()
		{
			LoadingPanel loadingPanel = null;
			yield return DoShowPanel<LoadingPanel>(EShowAnimation.None, out loadingPanel);
			// Progress starts at the bar's minimum and grows by half per second. From 0 the fill
			// takes about 2 seconds, and callers wait for it to reach 1.
			float progress = loadingPanel.ProgressBarMinValue;

			while(progress < 1f)
			{
				yield return null;

				progress += Time.deltaTime * 0.5f;
				loadingPanel.Progress = progress;
			}
		}

		/// <summary> Do show MapPanel routine. </summary>
		/// <param name="_focusOnLastCompletedLevel">If set to <c>true</c> focus on last completed level.</param>
		/// <param name="_fromGame">If set to <c>true</c> from game.</param>
		/// <returns>Enumerator.</returns>
		private IEnumerator DoShowMapPanelRoutine(bool _focusOnLastCompletedLevel, bool _fromGame)
		{
			MapPanel mapPanel = null;
			// The panel reference comes back through the out parameter before the show finishes,
			// so the lives manager and the focus and from-game flags are set before the map panel
			// first appears.
			YieldInstruction doShowPanel = DoShowPanel<MapPanel>(EShowAnimation.None, out mapPanel);

			// Если включено использование жизней и монет, то передаем это в панель.
			if(IsUsingLivesAndCoins)
			{
				mapPanel.LivesManager = LivesManager;
			}

			IsFocusOnLastCompletedLevel = _focusOnLastCompletedLevel;
			this.m_globalSettings.FromGame = _fromGame;
			yield return doShowPanel;
			RewardPanel rewardPanel = GivePlayerReward();
			// The lambda reads the local, and nothing in this method reassigns it, so the wait
			// ends at once only when no panel was returned. Otherwise it depends on the same local
			// being set to null elsewhere.
			yield return new WaitUntil(() => rewardPanel == null);
			RateAppVotePanel ratePanel = DoShowRateAppVotePanel();
			yield return new WaitUntil(() => ratePanel == null);
			RateAppFeedbackPanel _feedbackPanel = null;
			if(ContentServiceProvider.TryGetPanel(out _feedbackPanel))
			{
				yield return new WaitUntil(() => _feedbackPanel == null);
			}

			// Runs only after the reward, rating and feedback panels are out of the way, so the
			// map does not animate beneath a modal dialog.
			mapPanel.MoveCar();
		}

		/// <summary> Do show StartComicsPanel routine. </summary>
		/// <returns>Enumerator.</returns>
		private IEnumerator DoShowStartComicsPanelRoutuine()
		{
			IUIServiceProvider uiService = UIServiceProvider;
			IProfileServiceProvider profileService = ProfileServiceProvider;

			// Если стартовые комиксы ещё не были показаны, показываем стартовые комиксы.
			if(profileService.IsStartComicsShowed == false)
			{
				// Т.к. мы хотим показать диалоги, в данном случае для начальных комиксов, настройку выставляем в true (для показа диалогов).
				GameServiceProvider.ShowDialogs = true;
				StartComicsPanel startComicsPanel = null;

				yield return uiService.DoShowPanel<StartComicsPanel>(EShowAnimation.None, true, out startComicsPanel);
				yield return new WaitUntil(delegate () { return startComicsPanel.IsComicsCanBeClosed; });
				yield return uiService.DoHidePanel<StartComicsPanel>(EHideAnimation.None);

				// Сохранить информацию о том что стартовые комиксы уже показаны.
				profileService.IsStartComicsShowed = true;
			}

			yield return null;
		}

		/// <summary> Разбор кликов/олдов мыши. Обработка идёт в менеджере событий. </summary>
		/// <returns>Энумератор метода.</returns>
		private IEnumerator MouseUpdateRoutine()
		{
			// Ждем пока не появится мышь.
			yield return new WaitUntil(() => Input.mousePresent);
			IEventServiceProvider eventProvider = this.EventServiceProvider;
			Vector3 startPosition = Vector3.zero;
			Vector3 endPosition = Vector3.zero;
			bool slideEventStarted = false;

			while(true)
			{
				// Input is read only while no one holds a busy lock, and events from frames spent
				// waiting are lost rather than queued.
				yield return new WaitUntil(() => this.UserInput);

				#region Он же слайд

				if(Input.GetMouseButtonDown(0))
				{
					startPosition = Input.mousePosition;
					slideEventStarted = true;
				}

				if(Input.GetMouseButton(0))
				{
					endPosition = Input.mousePosition;
					Camera cam = Camera.main;
					Vector3 previousMouse = cam.ScreenToWorldPoint(startPosition);
					Vector3 currentMousePosition = cam.ScreenToWorldPoint(endPosition);
					Vector3 sub = currentMousePosition - previousMouse;

					// The threshold is 0.5 world units, so the same screen drag counts differently
					// with camera zoom. At most one slide fires per press, until the next
					// button-down re-arms it.
					if(slideEventStarted && sub.magnitude >= 0.5f)
					{
						eventProvider.OnInputSlide(startPosition, endPosition);
						slideEventStarted = false;
					}
				}

				#endregion

				#region On click release

				if(Input.GetMouseButtonUp(0))
				{
					endPosition = Input.mousePosition;
					eventProvider.OnInputClick(endPosition);
				}

				#endregion

				#region Press

				// The press event is raised after the slide and release checks of the same frame,
				// so a down and up in one frame reports click before press.
				if(Input.GetMouseButtonDown(0))
				{
					endPosition = Input.mousePosition;
					eventProvider.OnInputClickPress(endPosition);
				}

				#endregion

				yield return null;
			}
		}

		/// <summary> Разбор клеаков/слайдов тача. Обработка идёт в менеджере событий. </summary>
		/// <returns>Энумератор метода.</returns>
		private IEnumerator TouchUpdateRoutine()
		{
			// Ждём поддержки получения событий от тача.
			yield return new WaitUntil(() => Input.touchSupported);
			IEventServiceProvider eventProvider = this.EventServiceProvider;
			Vector3 startPosition = Vector3.zero;
			Vector3 endPosition = Vector3.zero;
			bool slideEventStarted = false;

			// Крутим цикл обработки.
			while(true)
			{
				yield return new WaitUntil(() => this.UserInput);

				// Есть ли у нас тачи и один ли пальчик на экране.
				if(Input.touchCount > 0)
				{
					// Получаем первый пальчик.
					Touch touch = Input.GetTouch(0);

					#region При начале контакта пальца с экраном

					if(touch.phase == TouchPhase.Began)
					{
						startPosition = touch.position;
						slideEventStarted = true;
					}

					#endregion

					#region Он же слайд

					if(touch.phase == TouchPhase.Moved)
					{
						endPosition = touch.position;
						Camera cam = Camera.main;
						Vector3 previousMouse = cam.ScreenToWorldPoint(startPosition);
						Vector3 currentMousePosition = cam.ScreenToWorldPoint(endPosition);
						Vector3 sub = currentMousePosition - previousMouse;

						if(slideEventStarted && sub.magnitude >= 0.5f)
						{
							eventProvider.OnInputSlide(startPosition, endPosition);
							slideEventStarted = false;
						}
					}

					#endregion

					#region Когда палец убирается с экрана

					// A release raises a click even when the same touch already raised a slide.
					// Canceled touches raise neither.
					if(touch.phase == TouchPhase.Ended)
					{
						endPosition = touch.position;
						eventProvider.OnInputClick(endPosition);
					}

					#endregion
				}

				yield return null;
			}
		}

		/// <summary> Выполнить переход по кнопки в уровень. </summary>
		/// <param name="_levelId">Идентификатор уровня.</param>
		/// <returns>Энумератор метода.</returns>
		private IEnumerator DoTransitionFromGameToGameRoutine(string _levelId)
		{
			yield return DoHidePanel<CustomersGameplayPanel>(EHideAnimation.None);
			yield return DoShowLoadingPanel();
			// Pools stay enabled between consecutive levels and are disabled only when returning
			// to the map.
			DestroyLevel(false);
			CreateLevel(_levelId, false);
			ILocalizationServiceProvider localizationServiceProvider = this.LocalizationServiceProvider;
			string levelName = this.GetLevelName(_levelId);
			// The level number is captured once as a string, while other transitions pass a lambda
			// that recomputes it on each lookup.
			localizationServiceProvider.SetString("{level_number}", () => levelName);
			yield return DoHideLoadingPanel();
			yield return DoShowPanel<CustomersGameplayPanel>(EShowAnimation.None);
		}

		/// <summary> Выполнить переход из уровня в карту. </summary>
		/// <returns>Энумератор метода.</returns>
		private IEnumerator DoTransitionFromGameToMapRoutine()
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			yield return DoHidePanel<CustomersGameplayPanel>(EHideAnimation.None);
			DestroyLevel(true);
			// The music switches before the loading and ad screens, so map music plays through
			// them.
			audioService.StopMusic();
			audioService.PlayMusic(MapAudioPlaylist);
			yield return DoShowLoadingPanel();
			yield return DoHideLoadingPanel();

			if(IsAdCanBeWatched)
			{
				IProfileServiceProvider profileProvider = ProfileServiceProvider;
				bool canShow = true;
				int number = Edition.Data.AdPastLevelNumber;
			
				// A zero level threshold or a bought in-app skips the level check, so the ad then
				// depends on the timeout alone.
				if(number != 0 && !profileProvider.IsBoughtInapp)
				{
					string last = profileProvider.LastCompletedLevelAssetId;
					int lastNumber = PackInfoList.GetLevelNumber(last);
				
					// Ads start only after the player has completed more levels than the edition
					// threshold. Example: a threshold of 5 needs the sixth level completed.
					canShow = lastNumber > number;
				}

				if(canShow)
				{
					yield return this.DoShowAd(this.BetweenLevelsPlacement);
				}
			}

			yield return DoShowMapPanel(false, true);
		}

		/// <summary> Выполнить переход из карты в уровень. </summary>
		/// <param name="_levelId">Идентификатор уровня.</param>
		/// <returns>Энумератор метода.</returns>
		private IEnumerator DoTransitionFromMapToGameRoutine(string _levelId)
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			ILocalizationServiceProvider localizationService = LocalizationServiceProvider;
			localizationService.SetString("{level_number}", () => GetLevelName(_levelId));
			yield return DoHideAppRatePanel();
			yield return DoHideMapPanel();
			yield return DoShowLoadingPanel();
			CreateLevel(_levelId, true);
			yield return DoHideLoadingPanel();
			yield return DoShowPanel<CustomersGameplayPanel>(EShowAnimation.None);
			audioService.StopMusic();
			audioService.PlayMusic(GameplayAudioPlaylist);

			IAdServiceProvider adsService = AdServiceProvider;
			// Preloading the between-levels ad during play makes it likely to be ready when the
			// level ends.
			adsService.Load(this.BetweenLevelsPlacement);
		}

		/// <summary> Do transition from none to splash routine. </summary>
		/// <returns>Yield instruction.</returns>
		private IEnumerator DoTransitionFromNoneToSplashRoutine()
		{
			yield return DoShowPanel<SplashPanel>(EShowAnimation.None);
		}

		/// <summary> Do show app rate vote panel. </summary>
		/// <returns>Yield instruction.</returns>
		private RateAppVotePanel DoShowRateAppVotePanel()
		{
			IProfileServiceProvider profileProvider = ProfileServiceProvider;

			if(profileProvider == null)
			{
				return null;
			}

			if(Edition.HasData && !Edition.Data.IsUsingAppRate)
			{
				return null;
			}

			if(profileProvider.IsWasRated || !GameSettings.RateAppPanel || ProfileServiceProvider.NeverAskToRate)
			{
				return null;
			}

			string last = profileProvider.LastUnlockedLevelAssetId;
			int lastNumber = PackInfoList.GetLevelNumber(last);

			// A prompt appears only when the unlocked level number is more than this count past
			// the level of the last prompt. Example: last prompt at 5 with a count of 3 needs
			// level 9 or higher.
			if(lastNumber - profileProvider.LastAppRateLevel <= m_askToRateAfterLevelsCount)
			{
				return null;
			}

			double timePassed = (DateTime.Now - ProfileServiceProvider.LastAppRateDataTime).TotalSeconds;

			// The cooldown is in minutes, so the default of 720 is 43200 seconds, i.e. 12 hours
			// between prompts.
			if(timePassed < m_cooldownAskToRateMinutes * 60)
			{
				return null;
			}

			// Stores one less than the current level, so the next prompt needs count+1 more levels
			// beyond this one's predecessor.
			profileProvider.LastAppRateLevel = lastNumber - 1;
			// The fade panel is shown without a yield, so both panels open in the same frame and
			// this method can return the vote panel synchronously.
			UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			RateAppVotePanel panel = null;
			UIServiceProvider.DoShowPanel<RateAppVotePanel>(EShowAnimation.SlideFromTopCenter, false, out panel);

			return panel;
		}

		/// <summary> Do transition from none to map routine. </summary>
		/// <returns>Yield instruction.</returns>
		private IEnumerator DoTransitionFromNoneToMapRoutine()
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			audioService.PlayMusic(MapAudioPlaylist);
			yield return DoShowStartLoadingPanel();
			yield return DoHideStartLoadingPanel();
			yield return DoShowMapPanel(true, false);
		}

		/// <summary> Do transition from none to game routine. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction.</returns>
		private IEnumerator DoTransitionFromNoneToGameRoutine(string _levelId)
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			ILocalizationServiceProvider localizationService = LocalizationServiceProvider;
			audioService.PlayMusic(GameplayAudioPlaylist);
			localizationService.SetString("{level_number}", () => GetLevelName(_levelId));
			yield return DoShowStartLoadingPanel();
			CreateLevel(_levelId, true);
			yield return DoHideStartLoadingPanel();
			yield return DoShowPanel<CustomersGameplayPanel>(EShowAnimation.None);
		}

		/// <summary> Do transition from splash to map routine. </summary>
		/// <returns>Yield instructions.</returns>
		private IEnumerator DoTransitionFromSplashToMapRoutine()
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			audioService.PlayMusic(MapAudioPlaylist);
			yield return DoHidePanel<SplashPanel>(EHideAnimation.None);
			yield return DoShowStartLoadingPanel();
			yield return DoHideStartLoadingPanel();
			yield return DoShowStartComicsPanel();
			yield return DoShowMapPanel(true, false);
		}

		/// <summary> Do transition from splash to game routine. </summary>
		/// <param name="_levelId">Level identifier.</param>
		/// <returns>Yield instruction.</returns>
		private IEnumerator DoTransitionFromSplashToGameRoutine(string _levelId)
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			ILocalizationServiceProvider localizationService = LocalizationServiceProvider;
			audioService.PlayMusic(GameplayAudioPlaylist);
			localizationService.SetString("{level_number}", () => GetLevelName(_levelId));
			yield return DoHidePanel<SplashPanel>(EHideAnimation.None);
			yield return DoShowStartLoadingPanel();
			yield return DoHideStartLoadingPanel();
			yield return DoShowStartComicsPanel();
			yield return DoShowLoadingPanel();
			CreateLevel(_levelId, true);
			yield return DoHideLoadingPanel();
			yield return DoShowPanel<CustomersGameplayPanel>(EShowAnimation.None);
		}

		/// <summary> Do transition from map to title routine. </summary>
		/// <returns>Yield instruction.</returns>
		private IEnumerator DoTransitionFromMapToTitleRoutine()
		{
			IAudioServiceProvider audioService = AudioServiceProvider;

			yield return DoHideMapPanel();
			// Cleared before the title flow, so only a profile change raised while the comics and
			// loading screens run sends the player straight into the first level.
			wasCreateNewProfile = false;
			yield return DoShowStartLoadingPanel();
			yield return DoHideStartLoadingPanel();
			yield return DoShowStartComicsPanel();

			// A new profile skips the map and loads the first level directly without the loading
			// panel. The flag is reset so the next title visit shows the map.
			if(WasCreateNewProfile)
			{
				WasCreateNewProfile = false;
				string _levelId = ProfileServiceProvider.FirstLevelAssetId;
				ILocalizationServiceProvider localizationService = LocalizationServiceProvider;
				audioService.PlayMusic(GameplayAudioPlaylist);
				localizationService.SetString("{level_number}", () => GetLevelName(_levelId));
				CreateLevel(_levelId, true);
				yield return DoShowPanel<CustomersGameplayPanel>(EShowAnimation.None);
			}
			else
			{
				yield return DoShowMapPanel(true, false);
			}
		}
		#endregion

		/// <summary> Called when user switchs profiles. </summary>
		/// <param name="_profileName">New profile name.</param>
		private void OnProfileDataUpdate(string _profileName)
		{
			IProfileServiceProvider profileService = ProfileServiceProvider;

			if(profileService.IsStartComicsShowed == false)
			{
				this.wasCreateNewProfile = true;
			}

			// Desktop editions with global settings keep their display settings when the profile
			// switches, and only the new-profile flag is updated.
			if(m_globalSettings != null && Edition.Data.IsDesktop)
			{
				return;
			}

			// Goes through the properties so the screen and cursor are re-applied, and not only
			// stored.
			this.EnableFullScreenMode = profileService.EnableFullScreenMode;
			this.EnableGameCursor = profileService.EnableGameCursor;
		}
		
		/// <summary> Открывает ссылку. </summary>
		private void OpenURL()
		{
			if(Edition.HasData)
			{
				EditionData editionData = Edition.Data;
				string url = editionData.URL;
				
				if(!string.IsNullOrEmpty(url))
				{
					Application.OpenURL(url);
				}
			}
		}

		/// <summary> Запускает платформенный исполняемый файл. </summary>
		private void RunPlatformExecutable()
		{
			if(Edition.HasData)
			{
				EditionData editionData = Edition.Data;
				
				editionData.RunExecutable();
			}
		}

		/// <summary> Sets the full screen mode. </summary>
		/// <param name="_isFullScreenMode">If set to <c>true</c> is full screen mode otherwise windowed.</param>
		private void SetFullScreenMode(bool _isFullScreenMode)
		{
			if(_isFullScreenMode)
			{
				// Getting resolutions count
				int l = Screen.resolutions.Length;

				if(l == 0)
				{
					return;
				}

				// This trick for fullscreen mode
				Resolution r = Screen.resolutions[l -1];
				Screen.SetResolution(r.width, r.height, true);
			}
			else
			{
				// Windowed mode is always a fixed 1366x768, regardless of the display.
				Screen.SetResolution(1366, 768, false);
			}
		}

		/// <summary> Sets the cursor. </summary>
		/// <param name="_isGameCursor">If set to <c>true</c> show game cursor.</param>
		private void SetCursor(bool _isGameCursor)
		{
			CursorSettings cursorSettings = this.CursorConfig;
			Vector2 hotspot = cursorSettings.HotSpot;
			CursorMode cursorMode = cursorSettings.Mode;
			Texture2D texture = _isGameCursor ? cursorSettings.Texture : null;

			// If the game is under mobile by default cursor still shown.
			if(Application.isMobilePlatform)
			{
				texture = null;
			}

			Cursor.SetCursor(texture, hotspot, cursorMode);
			
		}

		/// <summary> Очистить дисковую память и память оперативной системы. </summary>
		private void CleanupMemory()
		{
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		/// <summary> Проверка валидности и получение имени уровня по ID. </summary>
		/// <param name="_levelId">A string to process.</param>
		/// <returns>Level name.</returns>
		private string GetLevelName(string _levelId)
		{
			PackInfoList packInfoList = PackInfoList;
			int lvlNum = packInfoList.GetLevelNumber(_levelId);
			string lvlName = lvlNum.ToString();

			return lvlName;
		}

		/// <summary> Replace selected transforms. </summary>
		/// <param name="sourceTransform">Source transform.</param>
		/// <param name="targetTransform">Target transform.</param>
		private void Replace(Transform sourceTransform, Transform targetTransform)
		{
			targetTransform.position = sourceTransform.position;
			targetTransform.rotation = sourceTransform.rotation;
			targetTransform.localScale = sourceTransform.localScale;
			targetTransform.SetParent(sourceTransform.parent);

			while(sourceTransform.childCount > 0)
			{
				Transform item = sourceTransform.GetChild(0);
				item.SetParent(targetTransform);
			}
		}

		/// <summary> Предназначен для создания объектов с использованием пулов. </summary>
		/// <param name="_prefab">Game object prefab.</param>
		/// <returns>Entity.</returns>
		private Entity InstantiateEntity(GameObject _prefab)
		{
			IContentServiceProvider contentProvider = ContentServiceProvider;
			GameObject instance = GameObject.Instantiate(_prefab);
			Entity entityResult = null;
			Metadata[] components = instance.GetComponentsInChildren<Metadata>();
			int count = components.Length;

			if(count > 0)
			{
				for(int i = 0; i < count; i++)
				{
					Metadata component = components[i];

					// This is a check that determines main instance of entity and transform it to the entity component
					// We have to use this check because of the case when we want to initialize child of the main entity object first with entity system
					if(component.gameObject == instance)
					{
						// Only the Metadata on the prefab root becomes the returned entity, and
						// the others are created for their side effects. The Metadata objects are
						// then destroyed, so the entity is built separately from the raw instance.
						entityResult = contentProvider.Create(component);
					}
					else
					{
						contentProvider.Create(component);
					}

					// Destroy is deferred to the end of the frame, so the remaining components in
					// the array stay valid for the rest of this loop.
					UnityEngine.Object.Destroy(component.gameObject);
				}
			}

			// Now initialize all of the entities in the prefab
			Entity[] entities = entityResult.GetComponentsInChildren<Entity>();
			int entitiesCount = entities.Length;

			if(entitiesCount > 0)
			{
				for(int i = 0; i < entities.Length; i++)
				{
					Entity entity = entities[i];

					// Initialize the component.
					entity.Initialize();
				}
			}

			return entityResult;
		}

		/// <summary> Создать уровень. </summary>
		/// <param name="_levelId">Idx уровня..</param>
		/// <param name="_enablePools">Флаг использования пулов.</param>
		/// <returns>Сцена уровня.</returns>
		private Level CreateLevel(string _levelId, bool _enablePools)
		{
			if(_enablePools)
			{
				IContentServiceProvider contentService = ContentServiceProvider;
				contentService.EnablePools();
			}

			CurrentLevelId = _levelId;
			PackInfoList packInfo = PackInfoList;
			GameObject levelAsset = packInfo.Asset(_levelId);
			Entity levelInstance = InstantiateEntity(levelAsset);
			Level l = levelInstance.GetComponent<Level>();
			// Chips start fully transparent so they do not flicker while the level is being
			// enabled, and revealing them is left to other code.
			HideLevelElements<Chip>(l);

			return l;
		}

		/// <summary> Скрываем детей типа T не включаем в объект. Иначе может быть проблема с "мигающими" объектами в процессе включения уровня. </summary>
		/// <param name="_level">Объект уровня.</param>
		private void HideLevelElements<T>(Level _level) where T : Component
		{
			T[] elementsToHide = _level.GetComponentsInChildren<T>();

			// Перебираем все объекты типа Т и скрываем их.
			for(int i = 0, count = elementsToHide.Length; i < count; i++)
			{
				T element = elementsToHide[i];

				SpriteRenderer renderer = element.GetComponent<SpriteRenderer>();

				if(renderer != null)
				{
					Color modifiedColor = renderer.color;

					// Only alpha is cleared, and renderers stay enabled with their RGB kept.
					modifiedColor.a = 0f;
					renderer.color = modifiedColor;
				}
			}
		}

		/// <summary> Уничтожить уровень. </summary>
		/// <param name="_disablePools">Флаг использования пулов.</param>
		private void DestroyLevel(bool _disablePools)
		{
			// Finds only the first Level in the scene. If none exists, it only updates the pools.
			Level level = FindObjectOfType<Level>();

			if(level != null)
			{
				level.DestroyGameObject();
			}

			if(_disablePools)
			{
				IContentServiceProvider content = ContentServiceProvider;
				content.DisablePools();
			}
		}

		/// <summary> Выдать игроку ежедневный бонус, если наступил нужный час и прошёл день с последней выдачи. </summary>
		private RewardPanel GivePlayerReward()
		{
			// Desktop editions never get the daily reward, and the caller's wait on a null panel
			// ends at once.
			if(Edition.HasData && Edition.Data.IsDesktop)
			{
				return null;
			}

			RewardSettings reward = RewardSettings;

			if(reward != null)
			{
				DateTime now = DateTime.Now;
				long today = now.Ticks;
				IProfileServiceProvider profile = ProfileServiceProvider;
				long lastTime = profile.LastTimeRewardWasGiven;
				int limit = reward.HourOfDayWhenRewardCouldBeGiven;
				// TimeSpan.FromTicks of an absolute DateTime gives the hour of that date's time of
				// day, so 14:30 today gives 14 here, which is compared with the configured hour.
				int hours = TimeSpan.FromTicks(today).Hours;
				// Whole 24-hour periods since the last reward. A never-set value of 0 ticks makes
				// this a very large count, so the first reward is not blocked by it.
				int daysPassed = TimeSpan.FromTicks(today - lastTime).Days;
				int day = now.Day;
				DateTime lastTimeDate = new DateTime(lastTime);
				int lastDay = lastTimeDate.Day;
				bool isHoursOk = hours >= limit;
				bool isDaysOk = daysPassed > 0;
				// Compares day-of-month only, so a reward given late yesterday still passes here
				// even when less than a full day has elapsed. Across a month boundary (31st, then
				// the 1st) the difference is negative and only the elapsed-days check can pass.
				bool isWasBefore = day - lastDay >= 1;

				if(isHoursOk)
				{
					if(isDaysOk || isWasBefore)
					{
						// Without lives and coins no panel is shown and the profile is left
						// unchanged, so the reward stays pending for the next map visit.
						if(IsUsingLivesAndCoins)
						{
							int sequenceCounter = profile.RewardSequenceNumber;

							// Присваиваем значение для последовательного счётчика входа в игру.
							profile.RewardSequenceNumber = daysPassed > 1 ? 1 : ++sequenceCounter;

							IUIServiceProvider uiProvider = UIServiceProvider;
							RewardPanel panel = null;
							uiProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
							uiProvider.DoShowPanel<RewardPanel>(EShowAnimation.SlideFromTopCenter, false, out panel);

							return panel;
						}
					}
				}
			}

			return null;
		}

		#region Do show/hide specific panel methods

		private YieldInstruction DoHideLoadingPanel()
		{
			// Memory is collected before the loading panel hides, so the collection pause is
			// hidden behind the loading screen.
			CleanupMemory();

			return DoHidePanel<LoadingPanel>(EHideAnimation.None);
		}

		private YieldInstruction DoHideStartLoadingPanel()
		{
			CleanupMemory();

			return DoHidePanel<StartLoadingPanel>(EHideAnimation.None);
		}

		private YieldInstruction DoHideMapPanel()
		{
			return DoHidePanel<MapPanel>(EHideAnimation.None);
		}

		private YieldInstruction DoHideAppRatePanel()
		{
			FadePanel panel = null;

			if(ContentServiceProvider.TryGetFadePanel(out panel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, panel);
			}

			// The feedback panel hide is started but not waited on. Only the vote panel's hide is
			// returned for the caller to yield.
			DoHidePanel<RateAppFeedbackPanel>(EHideAnimation.None);

			return DoHidePanel<RateAppVotePanel>(EHideAnimation.None);
		}

		private YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation) where T : Panel
		{
			return UIServiceProvider.DoHidePanel<T>(_hideAnimation);
		}

		private YieldInstruction DoShowLoadingPanel()
		{
			return StartCoroutine(DoShowLoadingPanelRoutine());
		}

		private YieldInstruction DoShowStartLoadingPanel()
		{
			return StartCoroutine(DoShowStartLoadingPanelRoutine());
		}

		private YieldInstruction DoShowStartComicsPanel()
		{
			return StartCoroutine(DoShowStartComicsPanelRoutuine());
		}

		private YieldInstruction DoShowMapPanel(bool _focusOnLastCompletedLevel, bool _fromGame)
		{
			return StartCoroutine(DoShowMapPanelRoutine(_focusOnLastCompletedLevel, _fromGame));
		}

		/// <summary> Do shows the panel. </summary>
		/// <returns>Yield instruction.</returns>
		public YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation) where T : Panel
		{
			return UIServiceProvider.DoShowPanel<T>(_showAnimation, true);
		}


		/// <summary> Do shows the panel. </summary>
		/// <param name="_showAnimation"> The show animation  </param>
		/// <param name="_panel"> The panel  </param>
		/// <returns> Yield instruction  </returns>
		private YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation, out T _panel) where T : Panel
		{
			return UIServiceProvider.DoShowPanel<T>(_showAnimation, true, out _panel);
		}

		private YieldInstruction DoShowAd(string placement)
		{
			IAdServiceProvider adService = this.ServiceLocator.AdServiceProvider;

			// Show is called only when the service reports the placement ready, so the listener is
			// registered only for an ad that can actually play.
			if(adService.IsReady(placement))
			{
				// Cleared before Show so the wait below blocks until the rewarded-video callback
				// sets it again for this placement.
				this._hasFinishedShowAds = false;
				this.EventServiceProvider.AddListener<IRewardedVideoShowed>(this);
				adService.Show(placement);
			}
			else
			{
				// When no ad is ready the flag stays true and the returned wait completes
				// immediately, so the transition never stalls.
				this._hasFinishedShowAds = true;
			}

			return StartCoroutine(DoShowAdRoutine());
		}

		/// <summary> Ждем показа рекламы. </summary>
		private IEnumerator DoShowAdRoutine()
		{
			// The routine returns the WaitWhile itself instead of yielding it. StartCoroutine then
			// iterates this IEnumerator directly, and the flag is re-checked each frame while it
			// is false.
			return new WaitWhile(() => !this._hasFinishedShowAds);
		}

		#endregion
		#region Nested types

		/// <summary> Настройки курсора. </summary>
		[Serializable]
		private struct CursorSettings
		{
			/// <summary> Используемое изображение курсора. </summary>
			[SerializeField]
			private Texture2D m_texture;

			/// <summary> Точка хотстора курсора. </summary>
			[SerializeField]
			private Vector2 m_hotSpot;

			/// <summary> Режим курсора. </summary>
			[SerializeField]
			private CursorMode m_mode;

			/// <summary> Используемое изображение курсора. </summary>
			public Texture2D Texture { get { return m_texture; } }

			/// <summary> Точка хотстора курсора. </summary>
			public Vector2 HotSpot { get { return m_hotSpot; } }

			/// <summary> Режим курсора. </summary>
			public CursorMode Mode { get { return m_mode; } }
		}
		#endregion
	}
}
