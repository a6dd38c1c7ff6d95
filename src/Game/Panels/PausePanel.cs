/*
 * Drives the in-game pause panel. Enabling it subscribes a click-outside handler and signals pause
 * through the event service; disabling it signals unpause and, if a desktop option changed, saves
 * the global settings. Start loads the current audio and game settings into the four toggles and
 * records whether the scene's Level has started. Close, exit and restart each first drop the
 * click-outside subscription and decrement the rect layer counter. Exit and restart then hand off
 * to a LevelExitPanel when the level has started, or leave the level directly when it has not,
 * while each toggle handler pushes its new value to the services that hold it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Game.Editions;
using Game.Levels;
using Game.Services;
using Game.Settings;
using Game.Types;

namespace Game.Panels
{
	/// <summary>
	/// Панель паузы.
	/// </summary>
	public sealed class PausePanel : Panel, IEscapeKeyReaction
	{
		#region Fields

		[SerializeField, Tooltip("Переключатель музыки.")]
		private Toggle _musicToggle;

		[SerializeField, Tooltip("Переключатель звука.")]
		private Toggle _soundToggle;

		[SerializeField]
		Toggle _fullScreenModeToggle;

		[SerializeField]
		Toggle _systemCursorToggle;

		/// <summary>
		/// Set when a cursor or full-screen option changes on a desktop edition; reset in Start and
		/// checked in OnDisable to decide whether GlobalSettings is saved.
		/// </summary>
		bool  ChangeOption;
		#endregion

		#region Nested classes
		#endregion

		#region Properties

		[SerializeField]
		OutClickReaction m_outClickMob;

		[SerializeField]
		OutClickReaction m_outClickDesk;

		/// <summary>
		/// Picks the desktop out-click object when edition data exists and marks the build as
		/// desktop, otherwise the mobile one; both subscribing and unsubscribing go through this
		/// property.
		/// </summary>
		private OutClickReaction OutClickObject
		{
			get
			{
				if (Edition.HasData && Edition.Data.IsDesktop)
				{
					return m_outClickDesk;
				}

				return m_outClickMob;
			}
		}

		private Toggle MusicToggle
		{
			get { return _musicToggle; }
		}

		private Toggle SoundToggle
		{
			get { return _soundToggle; }
		}
		private bool IsLevelStarted { get; set; }
		#endregion

		#region Methods

		protected override void OnDisable()
		{
			// Only desktop-edition cursor and full-screen changes set the flag; music and sound
			// are written to the profile service instead and never trigger this save.
			if (ChangeOption)
			{
			ReadWriteSettings.Save(GlobalSettings);
			}
			base.OnDisable();
			EventServiceProvider.OnPause(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			OutClickObject.OnClickOutRect += OnCloseButtonClick;

			EventServiceProvider.OnPause(true);
		}
		void Start()
		{
			ChangeOption = false;

			// When no Level is in the scene, IsLevelStarted keeps its default false, so exit and
			// restart take the direct route.
			Level l = FindObjectOfType<Level>();

			if (l != null)
			{
				IsLevelStarted = l.IsStarted;
			}

			IGameServiceProvider gameService = GameServiceProvider;
			IAudioServiceProvider audio = AudioServiceProvider;
			// A toggle shows on when its volume is above zero; the handlers below write only 1 or
			// 0.
			SetToggle(_musicToggle, audio.MusicVolume > 0f);
			SetToggle(_soundToggle, audio.EffectsVolume > 0f);
			SetToggle(_systemCursorToggle, gameService.EnableGameCursor);
			SetScreenToogle(_fullScreenModeToggle, gameService.EnableFullScreenMode);
		}

		#region IEscapeKeyReaction members

		void IEscapeKeyReaction.React()
		{
			OnCloseButtonClick();
		}

		#endregion

		private IEnumerator DoExitRoutine()
		{
			IUIServiceProvider uiServiceProvider = UIServiceProvider;

			// A started level is left through LevelExitPanel, which is told through IsRestart that
			// this is an exit; the pause panel's hide is not waited on here.
			if (IsLevelStarted)
			{
				uiServiceProvider.DoHidePanel<PausePanel>(EHideAnimation.SlideToBottomCenter);
				LevelExitPanel levelExit = null;
				// The out parameter gives the new panel at once, so IsRestart is set before any
				// frame passes.
				uiServiceProvider.DoShowPanel<LevelExitPanel>(EShowAnimation.SlideFromTopCenter, false, out levelExit);
				levelExit.IsRestart = false;
				yield return null;
			}
			else
			{
				Level level = FindObjectOfType<Level>();
				// FindObjectOfType returns null when no Level is in the scene.
				if (level != null)
				{
					level.UpdateStop();
				}

				//analytics
				SendAnalyticsData("LevelCanceled", ETypeAnalyticsData.CurentLevelNum);

				FadePanel fadePanel = null;
				if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
				{
					UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
				}

				// Waits for the pause panel's slide-out to finish before the transition to the map
				// starts.
				yield return uiServiceProvider.DoHidePanel<PausePanel>(EHideAnimation.SlideToBottomCenter);
				GameServiceProvider.DoTransitionFromGameToMap();
			}
		}
		private IEnumerator DoRestartRoutine()
		{
			IUIServiceProvider uiServiceProvider = UIServiceProvider;

			if (IsLevelStarted)
			{
				uiServiceProvider.DoHidePanel<PausePanel>(EHideAnimation.SlideToBottomCenter);
				LevelExitPanel levelExit = null;
				uiServiceProvider.DoShowPanel<LevelExitPanel>(EShowAnimation.SlideFromTopCenter, false, out levelExit);
				levelExit.IsRestart = true;
				yield return null;
			}
			else
			{
				//analytics
				SendAnalyticsData("LevelFailed", ETypeAnalyticsData.CurentLevelNum);

				FadePanel fadePanel = null;
				if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
				{
					UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
				}

				yield return uiServiceProvider.DoHidePanel<PausePanel>(EHideAnimation.SlideToBottomCenter);
				// Reads the current level id after the hide has finished and loads that same level
				// again.
				string levelAssetId = GameServiceProvider.CurrentLevelId;
				yield return GameServiceProvider.DoTransitionFromGameToGame(levelAssetId);
			}
		}
		void CloseOutClickHanlder()
		{
			// Called once on each of the close, exit and restart paths, so the rect layer counter
			// drops by one each time the panel is left.
			GlobalSettings.CurentRectLayer--;
			OutClickObject.OnClickOutRect -= OnCloseButtonClick;
		}

		public void OnCloseButtonClick()
		{	
			CloseOutClickHanlder();
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			UIServiceProvider.DoHidePanel<PausePanel>(EHideAnimation.SlideToBottomCenter);
		}

		void SetScreenToogle(Toggle _toggle, bool _value)
		{
			Resolution res = Screen.currentResolution;
			// When the current screen resolution is exactly 800 by 600 and full-screen is enabled,
			// the toggle is hidden instead of set; at any other resolution, or with full-screen
			// off, it is set normally.
			if (res.height == 600 && res.width == 800 && _value)
			{
				_toggle.gameObject.SetActive(false);
			}
			else
			{
				SetToggle(_toggle, _value);
			}
		}

		public void OnExitButtonClick()
		{
			CloseOutClickHanlder();
			StartCoroutine(DoExitRoutine());
		}

		public void OnHintButtonClick()
		{
			SendAnalytics("HelpButton", ETypeAnalyticsData.CurentLevelNum);
			// The fade panel is shown first so the help panel slides in over it.
			UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			UIServiceProvider.DoShowPanel<HelpPanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		public void OnSystemCursorToggleValueChanged(bool _value)
		{
			IGameServiceProvider gameService = GameServiceProvider;
			SetToggle(_systemCursorToggle, _value);
			gameService.EnableGameCursor = _value;
			
			// The cursor choice is also stored in GlobalSettings, only on desktop editions, and
			// the flag makes OnDisable save it.
			if (Edition.HasData && Edition.Data.IsDesktop)
			{
				GlobalSettings sett = GlobalSettings;
				sett.GameCursor = _value;
				ChangeOption = true;
			}

		}

		public void OnRestartButtonClick()
		{
			if (Edition.HasData && Edition.Data.IsUseLivesAndCoins)
			{
				// With lives in use and none left, a message offering the lives shop is shown and
				// the pause panel stays open with its out-click subscription kept.
				if (ProfileServiceProvider.Lives <= 0)
				{
					ShowMessagePanel();
					return;
				}
			}

			CloseOutClickHanlder();
			StartCoroutine(DoRestartRoutine());
		}

		public void OnFullScreenToggleValueChanged(bool _value)
		{
			IGameServiceProvider gameService = GameServiceProvider;
			SetToggle(_fullScreenModeToggle, _value);
			gameService.EnableFullScreenMode = _value;
			
			if (Edition.HasData && Edition.Data.IsDesktop)
			{
				GlobalSettings sett = GlobalSettings;
				sett.FullScreen = _value;
				ChangeOption = true;
			}
		}
		/// <summary>
		/// Переключение состояния звука.
		/// </summary>
		/// <param name="_value">Включить звук?</param>
		public void OnSoundToggleValueChanged(bool _value)
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			SetToggle(_soundToggle, _value);
			// Sound is all or nothing: on writes volume 1 to both the audio service and the
			// profile, off writes 0.
			audioService.EffectsVolume = (_value) ? 1 : 0;

			IProfileServiceProvider profileService = ProfileServiceProvider;
			profileService.SoundVolume = (_value) ? 1 : 0;
		}

		/// <summary>
		/// Переключение состояния музыки.
		/// </summary>
		/// <param name="_value">Включить музыку?</param>
		public void OnMusicToggleValueChanged(bool _value)
		{
			IAudioServiceProvider audioService = AudioServiceProvider;
			SetToggle(_musicToggle, _value);
			audioService.MusicVolume = (_value) ? 1 : 0;

			IProfileServiceProvider profileService = ProfileServiceProvider;
			profileService.MusicVolume = (_value) ? 1 : 0;
		}

		#region Message faling lives

		private void ShowMessagePanel()
		{
			ILocalizationServiceProvider localizationService = LocalizationServiceProvider;

			string header = localizationService.GetString("msg_pause_lives_header");
			string description = localizationService.GetString("msg_pause_lives_description");

			// Confirming opens the lives shop; the second callback does nothing, so declining only
			// dismisses the message.
			UIServiceProvider.DoShowMessagePanel(header, description, ShowLivesShopPanel, () => { return; });
		}
		private void ShowLivesShopPanel()
		{
			UIServiceProvider.DoShowLivesShopPanel(true);
		}

		#endregion

		#region Analytics

		private void SendAnalyticsData(string nameEvent, ETypeAnalyticsData typeData)
		{
			IEventServiceProvider eventTrackerService = EventServiceProvider;
			eventTrackerService.OnSendAnalyticsData(nameEvent, typeData);
		}
		#endregion

		#region Utils
		private void SetToggle(Toggle _toggle, bool _value)
		{
			_toggle.isOn = _value;
		}

		private void SendAnalytics(string nameEvent, ETypeAnalyticsData typeData)
		{
			var eventTrackerService = EventServiceProvider;
			eventTrackerService.OnSendAnalyticsData(nameEvent, typeData);
		}
		#endregion
		
		#endregion
	}
}
