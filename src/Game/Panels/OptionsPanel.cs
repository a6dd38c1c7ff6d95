/*
 * Settings panel that mirrors sound, music, full-screen and cursor state into toggles and writes
 * each change back to the audio, game and profile services. On enable it subscribes its close
 * handler to the edition's OutClickReaction and registers a lazily built "{options_version}"
 * localization value; on disable it clears that value and saves the profile. Closing through
 * OnCloseButtonClick, IEscapeKeyReaction.React or an outside click undoes that set-up, saves the
 * global settings, hides any fade panel and slides this panel out to the right.
 */
using UnityEngine;
using Game.Editions;
using Game.Events;
using Game.Services;
using Game.Settings;
using UnityEngine.UI;

namespace Game.Panels
{
	/// <summary>
	/// OptionsPanel.
	/// </summary>
	public sealed class OptionsPanel : Panel, 
		IEscapeKeyReaction
	{
		[SerializeField] private GlobalSettings m_globalSettings;
		[SerializeField] private Toggle _soundToggle;
		[SerializeField] private Toggle _musicToggle;
		[SerializeField] private Toggle m_fullScreenModeToggle;
		[SerializeField] private Toggle m_systemCursorToggle;

		[SerializeField] private OutClickReaction	    m_outClickMob;
		[SerializeField] private OutClickReaction       m_outClickDesk;       

		/// <summary>
		/// Desktop editions get the desktop reaction; mobile, or no edition data at all, gets the
		/// mobile one. OnEnable and OnCloseButtonClick both resolve through here, so the subscribe
		/// and the unsubscribe reach the same object.
		/// </summary>
		private OutClickReaction OutClickObject
		{
			get { return (Edition.HasData && Edition.Data.IsDesktop) ? m_outClickDesk : m_outClickMob; }
		}

		protected override void OnDisable()
		{
			base.OnDisable(); 

			// Replaces the provider registered in OnEnable with null.
			LocalizationServiceProvider.SetString("{options_version}", null);

            var profileServiceProvider = ProfileServiceProvider;
            // Persists, among other things, the volumes the sound and music handlers wrote into
            // the profile.
            profileServiceProvider.Save();
        }

		protected override void OnEnable()
		{
			base.OnEnable();

		    var outClickObject = OutClickObject;
		    outClickObject.OnClickOutRect += OnCloseButtonClick;

			// The lambda reads the settings each time the text is resolved; version V and build B
			// produce "V (B)".
			LocalizationServiceProvider.SetString("{options_version}", () => {
				var globalSettings = GlobalSettings;
				var appVersion = globalSettings.ApplicationVersion;
				var appBuild = globalSettings.ApplicationBuild;
				var result = string.Format("{0} ({1})", appVersion, appBuild);

				return result;
			});
		}

		private void Start()
		{
			var gameServiceProvider = GameServiceProvider;			
			// Volumes become on/off: any nonzero value, e.g. 0.3, turns the toggle on, and only
			// exactly 0 turns it off.
			SetToggle(_soundToggle, AudioServiceProvider.EffectsVolume);
			SetToggle(_musicToggle, AudioServiceProvider.MusicVolume);
			SetScreenToogle(m_fullScreenModeToggle, gameServiceProvider.EnableFullScreenMode);
			SetToggle(m_systemCursorToggle, gameServiceProvider.EnableGameCursor);			
		}

		void IEscapeKeyReaction.React()
		{
		    OnCloseButtonClick();		    
		}

		public void OnFullScreenToggleValueChanged(bool _value)
		{
			var gameServiceProvider = GameServiceProvider;

			SetToggle(m_fullScreenModeToggle, _value);
			gameServiceProvider.EnableFullScreenMode = _value;
		}

		public void OnSystemCursorToggleValueChanged(bool _value)
		{
			var gameServiceProvider = GameServiceProvider;

			SetToggle(m_systemCursorToggle, _value);
			gameServiceProvider.EnableGameCursor = _value;
		}

		public void OnSoundToggleValueChanged(bool _value)
		{
			var audioServiceProvider = AudioServiceProvider;
			
			SetToggle(_soundToggle, _value);
			// A toggle stores only full or silent: on writes 1 and off writes 0, both to the live
			// audio service and to the profile that OnDisable saves.
			audioServiceProvider.EffectsVolume = _value ? 1f : 0f;

            var profileServiceProvider = ProfileServiceProvider;
            profileServiceProvider.SoundVolume = _value ? 1f : 0f;
        }

		public void OnMusicToggleValueChanged(bool _value)
		{
			var audioServiceProvider = AudioServiceProvider;
			
			SetToggle(_musicToggle, _value);
			audioServiceProvider.MusicVolume = _value ? 1f : 0f;

            var profileServiceProvider = ProfileServiceProvider;
            profileServiceProvider.MusicVolume = _value ? 1f : 0f;
        }
			
		public void OnCloseButtonClick()
		{
		    // Balances the increment that OutClickReaction.OnEnable made, returning the shared
		    // layer count to its previous value.
		    GlobalSettings.CurentRectLayer -= 1;
		    var outClickObject = OutClickObject;
		    // Pairs with the subscription in OnEnable; without it, each later enable would add
		    // another handler and one outside click would close the panel several times.
		    outClickObject.OnClickOutRect -= OnCloseButtonClick;

			if (GlobalSettings != null)
			{
				ReadWriteSettings.Save(GlobalSettings);
			}
			else
			{
				Debug.Log("Не найден скрипт сохранения настроек");
			}

			FadePanel fadePanel;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			UIServiceProvider.DoHidePanel<OptionsPanel>(EHideAnimation.SlideToMiddleRight);
		}

		/// <summary>
		/// At an 800x600 current resolution with full screen on, the toggle is hidden instead;
		/// otherwise it just reflects the value.
		/// </summary>
		private void SetScreenToogle(Toggle _toggle, bool _value)
		{
			var cs = Screen.currentResolution;
			if(cs.height==600 && cs.width == 800 && _value)
				_toggle.gameObject.SetActive(false);			
			else
				SetToggle(_toggle, _value);					
		}

		public void OnCreditButtonClick()
		{                    
			// The fade backdrop is shown first, then the target panel slides in from the top.
			UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            UIServiceProvider.DoShowPanel<CreditsPanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		public void OnHelpButtonClick()
		{
			UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			UIServiceProvider.DoShowPanel<HelpPanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		/// <summary>
		/// Unassigned toggles are skipped, so one empty inspector slot does not stop the rest from
		/// being set.
		/// </summary>
		private void SetToggle(Toggle _toggle, bool _value)
		{
			if (_toggle == null) return;

			_toggle.isOn = _value;
		}
		
		private void SetToggle(Toggle _toggle, float _value)
		{
			if (_toggle == null) return;

			var value = _value != 0f;
			_toggle.isOn = value;
		}
	}
}
