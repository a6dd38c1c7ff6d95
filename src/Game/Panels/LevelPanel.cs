/*
 * Panel showing a level before play; LevelButton sets LevelAssetId right after showing it. The
 * close button, a click outside the panel's rect and Escape all end in DoHideLevelPanel, which
 * lowers GlobalSettings.CurentRectLayer, hides the fade panel and slides this panel away. Play
 * records the level as last played, saves the profile, turns on the game's dialogs and starts the
 * game once the hide has finished.
 */
using System.Collections;

using Framework.Events;
using Framework.Types;
using Game.Editions;
using Game.Events;
using Game.Services;
using Game.Settings;
using Game.Types;

using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
	public sealed class LevelPanel : Panel, IEscapeKeyReaction
	{
		#region UI properties
		[ReadOnly]
		[SerializeField]
		[Tooltip("Идентификатор ассета уровня.")]
		string m_levelAssetId;
		[SerializeField]
		[Tooltip("Описание уровня.")]
		Text m_levelDescriptionText;
		[SerializeField]
		[Tooltip("Имя уровня.")]
		Text m_levelNameText;
		[SerializeField]
		OutClickReaction m_outClickObj;
        #endregion

        OutClickReaction OutClickObject
        {
            get
            {
                return m_outClickObj;
            }
        }

        public string LevelAssetId
		{
			get
			{
				return m_levelAssetId;
			}
			set
			{
				m_levelAssetId = value;
			}
		}
		
		public string LevelDescription
		{
			get
			{
				if (LevelDescriptionText == null)
					return string.Empty;
				return LevelDescriptionText.text;
			}
			set
			{
				if (LevelDescriptionText != null)
				{
					LevelDescriptionText.text = value;
				}
			}
		}
		Text LevelDescriptionText
		{
			get
			{
				return m_levelDescriptionText;
			}
		}

		public string LevelName
		{
			get
			{
				if (LevelNameText == null)
					return string.Empty;
				return LevelNameText.text;
			}
			set
			{
				if (LevelNameText != null)
				{
					LevelNameText.text = value;
				}
			}
		}
		Text LevelNameText
		{
			get
			{
				return m_levelNameText;
			}
		}

		#region IEscapeKeyReaction
		void IEscapeKeyReaction.React()
		{
			DoHideLevelPanel();
		}
		#endregion

		protected override void OnDisable()
		{
			base.OnDisable();
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			OutClickReaction outClickObject = OutClickObject;

			// Removing before adding keeps the handler attached only once, even when the panel is
			// enabled again.
			outClickObject.OnClickOutRect -= OnCloseButtonClick;
			outClickObject.OnClickOutRect += OnCloseButtonClick;
		}

		/// <summary>
		/// Waiting on the hide means the move to the game starts only after the slide-out ends.
		/// </summary>
		IEnumerator DoPlayRoutine()
		{
			yield return DoHideLevelPanel();
			GameServiceProvider.DoTransitionFromMapToGame(LevelAssetId);
		}

		public void OnCloseButtonClick()
		{
			OutClickReaction outClickObject = OutClickObject;
			// The handler is unhooked first so further outside clicks do not start another hide.
			outClickObject.OnClickOutRect -= OnCloseButtonClick;
			DoHideLevelPanel();
		}
		public void OnPlayButtonClick()
		{
			var profileServiceProvider = ProfileServiceProvider;
			profileServiceProvider.LastPlayedLevelAssetId = LevelAssetId;
			profileServiceProvider.Save();

            GameServiceProvider.ShowDialogs = true;
            StartCoroutine(DoPlayRoutine());
		}

		/// <summary>
		/// Returns the panel's hide instruction so DoPlayRoutine can wait on it; the other callers
		/// ignore the return value. The fade hide is started but not awaited.
		/// </summary>
		YieldInstruction DoHideLevelPanel()
		{
			GlobalSettings.CurentRectLayer--;

			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			return UIServiceProvider.DoHidePanel<LevelPanel>(EHideAnimation.SlideToBottomCenter);
		}

		void ShowLivesShopPanel()
		{
			var uiServiceProvider = UIServiceProvider;
			uiServiceProvider.DoShowLivesShopPanel();
		}
	}
}
