/*
 * Collects written feedback for a rating and sends it by opening a mailto link to the configured
 * address. The rate button is interactable only while the feedback text is non-empty. After the
 * link opens, the panel waits for the application to regain focus, then marks the profile as
 * rated, logs the star count and hides itself. While enabled, the panel is registered in the
 * content service's panel list.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Game.Services;


namespace Game.Panels
{
	/// <summary>
	/// Панель отзывов об оценке приложения.
	/// </summary>
	public class RateAppFeedbackPanel : Panel, IEscapeKeyReaction
	{
		#region Fields

		[SerializeField]
		string m_email;

		[SerializeField]
		Button m_rateButton;

		string m_feedback;

		bool m_doCloseAfterFocusRegained;
		#endregion

		#region Properties

		/// <summary>
		/// Set by the vote panel before this panel shows; used in the mail subject and in the
		/// analytics event.
		/// </summary>
		public int Stars
		{
			get;
			set;
		}

		public string Feedback
		{
			get { return m_feedback; }
			set
			{
				m_feedback = value;
				// Null or empty text disables the rate button, so OnEnable's reset to null keeps
				// it disabled until text is entered.
				bool isEmpty = string.IsNullOrEmpty(value);
				m_rateButton.interactable = !isEmpty;
			}
		}

		private string Email
		{
			get { return m_email; }
		}
		#endregion

		#region Methods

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

		protected override void OnEnable()
		{
			base.OnEnable();
			IContentServiceProvider contentService = ContentServiceProvider;
			contentService.AddPanelInList<RateAppFeedbackPanel>(this);

			Feedback = null;
			m_rateButton.onClick.AddListener(OnRateButtonClick);
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			IContentServiceProvider contentService = ContentServiceProvider;
			contentService.TryRemovePanelInList<RateAppFeedbackPanel>(this);

			m_rateButton.onClick.RemoveListener(OnRateButtonClick);
		}
		#region IEscapeKeyReaction members

		void IEscapeKeyReaction.React()
		{
			DoHide();
		}

		#endregion
		public void OnLaterButtonClick()
		{
			DoHide();

		}

		/// <summary>
		/// Нажата кнопка принятия отзыва.
		/// </summary>
		private void OnRateButtonClick()
		{
			// The subject reads as the product name followed by "Rating 3 out of 5 stars." for
			// three stars; the feedback text goes into the body.
			string shema          =  string.Format("{0}, Rating {1} out of 5 stars.", Application.productName, Stars.ToString());
			      shema           =  MyEscapeURL(shema);

			string feedbackvalue  =  MyEscapeURL(Feedback);

			// Set before the link opens so the focus return that follows closes the panel.
			m_doCloseAfterFocusRegained = true;
			Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", Email, shema, feedbackvalue));
		}

		private string MyEscapeURL(string url)
		{
			return url;
		}
		/// <summary>
		/// Скрыть.
		/// </summary>
		/// <returns>Логическое представление выполнения.</returns>
		private YieldInstruction DoHide()
		{
			// Closes the fade panel, if one exists, alongside this panel and returns the hide
			// instruction so callers can wait on it.
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			return UIServiceProvider.DoHidePanel<RateAppFeedbackPanel>(EHideAnimation.SlideToBottomCenter);
		}
		#endregion
	}
}
