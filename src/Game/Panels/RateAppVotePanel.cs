/*
 * Shows a row of star toggles, lets the player pick a rating and routes it by a threshold: ratings
 * below the acceptable count go to the feedback panel, others open the store page. Awake hooks
 * every StarTumbler child and stamps the profile's last rate-prompt time. When the store route is
 * taken the panel hides at once, but the rating is logged and the profile marked rated only once
 * application focus returns. The player may also postpone the prompt or opt out of it for good.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Game.Editions;
using Game.Services;


namespace Game.Panels
{
	/// <summary>
	/// Панель голосования за приложение.
	/// </summary>
	public class RateAppVotePanel : Panel, IEscapeKeyReaction
	{
		#region Fields

		[SerializeField]
		Button m_rateButton;

		/// <summary>
		/// Threshold compared against Stars; the inspector limits it to 1..4 and OnValidate clamps
		/// it to 1..5.
		/// </summary>
		[SerializeField, Range(1, 4)]
		int m_acceptableStars = 4;

		[SerializeField, Range(1, 5)]
		int m_stars = 5;

		StarTumbler[] m_starTumblers;

		bool m_doCloseAfterFocusRegained;
		#endregion

		#region Properties

		public int Stars
		{
			get { return m_stars; }
			// Any assigned value is clamped to 1..5, so 0 becomes 1 and 7 becomes 5.
			set { m_stars = Mathf.Clamp(value, 1, 5); }
		}

		private string StoreUrl
		{
			get
			{
				string result = string.Empty;
				if (Edition.HasData)
				{
					result = Edition.Data.StoreUrl;
				}

				return result;
			}
		}

		private StarTumbler[] StarTumblers
		{
			get
			{
				if (m_starTumblers == null)
				{
					// Found once among the children and cached; the array order gives each star
					// its index.
					m_starTumblers = GetComponentsInChildren<StarTumbler>();
				}
				return m_starTumblers;
			}
		}
		#endregion

		#region Methods

		protected override void OnEnable()
		{
			base.OnEnable();

		}

		void Awake()
		{
			for (int i = 0; i < StarTumblers.Length; i++)
			{
				StarTumbler starTumbler = StarTumblers[i];
				starTumbler.Event.AddListener(StarTumblerEventHandler);
			}

			IProfileServiceProvider profileService = ProfileServiceProvider;
			// Records the current time as the last rate-prompt time on every Awake.
			profileService.LastAppRateDataTime = DateTime.Now;
		}

		void OnApplicationFocus(bool _focusStatus)
		{
			if (_focusStatus && m_doCloseAfterFocusRegained)
			{
				m_doCloseAfterFocusRegained = false;
				ProfileServiceProvider.IsWasRated = true;

				RatingAnalyticsData data = new RatingAnalyticsData();
				data.StarsCount = Stars;
				AnalyticsServiceProvider.LogEvent(data);

				DoHide();
			}
		}

		protected override void OnValidate()
		{
			base.OnValidate();

			m_acceptableStars = Mathf.Clamp(m_acceptableStars, 1, 5);
			// Reassigning runs the setter's clamp on the serialized value.
			Stars = Stars;
		}
		#region IEscapeKeyReaction members

		void IEscapeKeyReaction.React()
		{
			DoHide();
		}

		#endregion
		#region Editor-only methods
		#endregion

		private IEnumerator DoFeedbackRoutine()
		{
			// This panel finishes hiding first; the feedback panel is then shown and given the
			// star count through the out parameter before its show animation is awaited.
			yield return DoHide();

			RateAppFeedbackPanel feedbackpAnel = null;
			YieldInstruction doShow = UIServiceProvider.DoShowPanel<RateAppFeedbackPanel>(EShowAnimation.SlideFromTopCenter, false, out feedbackpAnel);
			feedbackpAnel.Stars = Stars;

			yield return doShow;

		}

		public void OnLaterButtonClick()
		{
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			DoHide();

		}

		public void OnRateButtonClick()
		{
			// With the default threshold 4, three stars or fewer go to feedback and four or five
			// go to the store.
			if (Stars < m_acceptableStars)
			{
				StartCoroutine(DoFeedbackRoutine());
			}
			else
			{
				// Set even when no store URL exists, in which case nothing opens but the next
				// focus gain still logs and marks the rating.
				m_doCloseAfterFocusRegained = true;
				string storeUrl = StoreUrl;
				if (!string.IsNullOrEmpty(storeUrl))
				{
					Application.OpenURL(storeUrl);
				}

				FadePanel fadePanel = null;
				if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
				{
					UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
				}

				DoHide();
			}
		}

		public void OnDoNotRemindButtonClick()
		{
			IProfileServiceProvider profileService = ProfileServiceProvider;
			profileService.NeverAskToRate = true;
			// Stores the current application version as the version last asked about, then saves
			// the profile.
			ProfileServiceProvider.LastRateAppVersion = GlobalSettings.ApplicationVersion;
			profileService.Save();

			IUIServiceProvider uiService = UIServiceProvider;

			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			uiService.DoHidePanel<RateAppVotePanel>(EHideAnimation.SlideToBottomCenter);
		}

		private int GetIndex(StarTumbler _tumbler)
		{
			for (int i = 0; i < StarTumblers.Length; i++)
			{
				StarTumbler item = StarTumblers[i];
				if (item == _tumbler)
				{
					return i;
				}
			}
			return -1;
		}

		private void StarTumblerEventHandler(StarTumbler _tumbler)
		{
			int index = GetIndex(_tumbler);
			// The clicked star's index becomes the rating: index 2 gives 3 stars, shows stars 0 to
			// 2 and hides the rest; an unknown tumbler gives index -1, Stars clamped to 1, and
			// every star hidden.
			Stars = index + 1;

			for (int i = 0; i < StarTumblers.Length; i++)
			{
				StarTumbler tumbler = StarTumblers[i];
				if (i > index)
				{
					tumbler.Hide();
				}
				else
				{
					tumbler.Show();
				}
			}

			// The rate button becomes usable once any star has been picked.
			m_rateButton.interactable = true;
		}

		/// <summary>
		/// Скрыть.
		/// </summary>
		/// <returns>Логическое представление выполнения.</returns>
		private YieldInstruction DoHide()
		{
			return UIServiceProvider.DoHidePanel<RateAppVotePanel>(EHideAnimation.SlideToBottomCenter);
		}
		#endregion
	}
}
