/*
 * Confirmation panel for restarting or leaving the current level. IsRestart has to be set before
 * Start runs, because Start picks the header, description and button keys from it and chooses the
 * text objects by the edition's lives mode. While enabled, the panel fades the music out, pauses
 * the game, follows lives changes and treats a click outside its rect as cancel; disabling undoes
 * each of these. Confirm takes a life only if the level had started, then hides the fade and this
 * panel and moves to the same level or the map. Cancel only hides.
 */
using System.Collections;

using Framework.Events;
using Game.Editions;
using Game.Events;
using Game.Levels;
using Game.Services;
using Game.Settings;
using Game.Types;

using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
	public sealed class LevelExitPanel : Panel, ILivesChangeHandler, IEscapeKeyReaction
	{
		#region UI properties
		[Header("Header Text")]
		[SerializeField]
		Text m_headerTextUseLives;
		[SerializeField]
		Text m_headerTextDefault;
		[SerializeField]
		string m_restartHeaderKey;
		[SerializeField]
		string m_exitHeaderKey;

		[Header("Description Text")]
		[SerializeField]
		Text m_descriptUseLive;
		[SerializeField]
		Text m_descriptDefault;
		[SerializeField]
		string m_restartDafaultDescriptKey;
		[SerializeField]
		string m_restartLivesDescriptiKey;
		[SerializeField]
		string m_exitDefaultDescriptKey;
		[SerializeField]
		string m_exitLivesDescriptionKey;

		[Header("Confirm Button")]
		[SerializeField]
		Text m_confirmButtonText;
		[SerializeField]
		Text m_confirmButtonDesktopText;
		[SerializeField]
		string m_restartButtonTextKey;
		[SerializeField]
		string m_exitButtonTextKey;

		[SerializeField]
		OutClickReaction m_outClickLive;
		[SerializeField]
		OutClickReaction m_outClickNoLive;

		[SerializeField]
		float m_liveRemoveAnimationTime = 0.3f;
        #endregion

        /// <summary>
        /// OnEnable and OnDisable both read this, so the edition's mode has to stay the same
        /// between them for the handler to be removed from the object it was added to.
        /// </summary>
        OutClickReaction OutClickObject
		{
			get
			{
				return Edition.HasData && Edition.Data.IsUseLivesAndCoins ? m_outClickLive : m_outClickNoLive;
			}
		}

		public bool IsRestart { get; set; }
		
		bool IsLevelStarted { get; set; }
		
		int RemainingLives
		{
			// Turns on the first value toggles among the active children, in hierarchy order. With
			// 3 lives and five toggles, the first three are on.
			set
			{
				var toggles = GetComponentsInChildren<Toggle>();

				for (int i = 0; i < toggles.Length; i++)
				{
					bool flag = value > i;

					Toggle toggle = toggles[i];
					toggle.isOn = flag;
				}
			}
		}

		float LiveRemoveAnimationTime
		{
			get
			{
				return m_liveRemoveAnimationTime;
			}
		}

		#region LocalizationHUD - Properties
		/// <summary>
		/// This returns the header text that matches the edition's lives mode.
		/// </summary>
		Text HeaderText	{

			get { 

				// Without edition data, this falls back to the lives variant.
				if (Edition.HasData && !Edition.Data.IsUseLivesAndCoins)
					return m_headerTextDefault;
				else
					return m_headerTextUseLives;
			}
		}
		string RestartHeaderKey
		{
			get{ return m_restartHeaderKey; }
		}
		string ExitHeaderKey
		{
			get{ return m_exitHeaderKey; }
		}

		Text DescriptionText
		{
			get { 
				if (Edition.HasData && !Edition.Data.IsUseLivesAndCoins)
					return m_descriptDefault;
				else
					return m_descriptUseLive;
			}
		}

		string RestartDescriptionKey
		{
			get
			{ 
				// Without edition data, this gives the default restart key, while
				// ExitDescriptionKey gives the lives key in that case.
				if (Edition.HasData && Edition.Data.IsUseLivesAndCoins) 
					return m_restartLivesDescriptiKey;
				else
					return m_restartDafaultDescriptKey;
			}
		}
		string ExitDescriptionKey
		{
			get
			{ 
				if (Edition.HasData && !Edition.Data.IsUseLivesAndCoins) 
					return m_exitDefaultDescriptKey;
				else
					return m_exitLivesDescriptionKey;
			}
		}

		Text ConfirmButtonText
		{
			get
			{
				return m_confirmButtonText;
			}
		}
		Text ConfirmButtonDesktopText
		{
			get
			{
				return m_confirmButtonDesktopText;
			}
		}
		string RestartButtonTextKey
		{
			get
			{
				return m_restartButtonTextKey;
			}
		}
		string ExitButtonTextKey
		{
			get
			{
				return m_exitButtonTextKey;
			}
		}
		#endregion

		protected override void OnDisable()
		{
			base.OnDisable();

			var audioServiceProvider = AudioServiceProvider;
			audioServiceProvider.FadeInMusic(1.0f);

			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnPause(false);
			eventServiceProvider.RemoveListener<ILivesChangeHandler>(this);

			OutClickObject.OnClickOutRect -= OnCancelButtonClick;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			OutClickReaction outClickObject = OutClickObject;

			outClickObject.OnClickOutRect += OnCancelButtonClick;

			var audioServiceProvider = AudioServiceProvider;
			audioServiceProvider.FadeOutMusic(1.0f);

			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnPause(true);
			eventServiceProvider.AddListener<ILivesChangeHandler>(this);
		}

		void Start()
		{
			var localizationServiceProvider = LocalizationServiceProvider;

			string headerKey = IsRestart ? RestartHeaderKey : ExitHeaderKey;
			string descriptionKey = IsRestart ? RestartDescriptionKey : ExitDescriptionKey;
			string confirmButtonTextKey = IsRestart ? RestartButtonTextKey : ExitButtonTextKey;


			HeaderText.text = localizationServiceProvider.GetString(headerKey);
			DescriptionText.text = localizationServiceProvider.GetString(descriptionKey);
			string confirmButtonText = localizationServiceProvider.GetString(confirmButtonTextKey);
			ConfirmButtonText.text = confirmButtonText;
			ConfirmButtonDesktopText.text = confirmButtonText;

			int lives = ProfileServiceProvider.Lives;
			RemainingLives = lives;

			// With no Level in the scene, IsLevelStarted stays false, so confirming does not cost
			// a life.
			var level = FindObjectOfType<Level>();
			if (level != null)
			{
				IsLevelStarted = level.IsStarted;
			}
		}

		#region ILivesChangeHandler
		void ILivesChangeHandler.OnLivesChange(int _value)
		{
			RemainingLives = _value;
		}
		#endregion

		#region IEscapeKeyReaction
		void IEscapeKeyReaction.React()
		{
			OnCancelButtonClick();
		}
		#endregion

		/// <summary>
		/// The life is removed and saved first, then the routine waits LiveRemoveAnimationTime (0.3
		/// seconds by default). The fade hide is started but not awaited, whereas the panel's own
		/// hide is awaited, so the scene transition begins only after the slide ends.
		/// </summary>
		IEnumerator DoConfirmRoutine()
		{
            DecrementLives();

			yield return new WaitForSeconds(LiveRemoveAnimationTime);

			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			yield return UIServiceProvider.DoHidePanel<LevelExitPanel>(EHideAnimation.SlideToBottomCenter);

            if (IsRestart) {
                // Restart reloads the level whose id the game service reports as current.
                string currentLevelId = GameServiceProvider.CurrentLevelId;
                GameServiceProvider.DoTransitionFromGameToGame(currentLevelId);
            } else
				GameServiceProvider.DoTransitionFromGameToMap();
			yield return null;
		}
		IEnumerator DoCancelRoutine()
		{
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			yield return UIServiceProvider.DoHidePanel<LevelExitPanel>(EHideAnimation.SlideToBottomCenter);
		}

		public void OnConfirmButtonClick()
		{
			GlobalSettings.CurentRectLayer--;
			// Removing the outside-click handler keeps a click outside the rect during the routine
			// from also starting the cancel path.
			OutClickObject.OnClickOutRect -= OnCancelButtonClick;
			IsLocked = true;
			StartCoroutine(DoConfirmRoutine());
		}
		/// <summary>
		/// Reached from the cancel button, an outside click or Escape. Like confirm, it lowers
		/// GlobalSettings.CurentRectLayer by one and unhooks the outside-click handler before
		/// hiding.
		/// </summary>
		public void OnCancelButtonClick()
		{
			GlobalSettings.CurentRectLayer--;
			OutClickReaction outClickObject = OutClickObject;
			outClickObject.OnClickOutRect -= OnCancelButtonClick;
			IsLocked = true;
			StartCoroutine(DoCancelRoutine());
		}
		void DecrementLives()
		{
			// A life is taken, and saved at once, only when the level had started by the time the
			// panel's Start ran.
			if (!IsLevelStarted)
				return;

			var profileServiceProvider = ProfileServiceProvider;
			profileServiceProvider.Lives--;
			profileServiceProvider.Save();
		}
	}
}
