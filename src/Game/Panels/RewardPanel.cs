/*
 * Shows a coin reward and grants it as the panel closes. Start exposes the amount to localization;
 * the Escape reaction and the reward button share one exit coroutine that hides the panel, then
 * credits coins, stamps the grant time, reports analytics and saves the profile.
 */
namespace Game.Panels
{
	using System.Collections;
	using Data;
	using Services;
	using Settings;
	using UnityEngine;

	/// <summary>
	/// Панель с наградой.
	/// </summary>
	public sealed class RewardPanel : Panel, IEscapeKeyReaction
	{
		#region Fields inspector

		/// <summary>
		/// Настройки наград.
		/// </summary>
		[SerializeField]
		private RewardSettings m_rewardSettings;

		#endregion

		private RewardSettings RewardSettings
		{
			get
			{
				return m_rewardSettings;
			}
		}

		#region MonoBehaviour

		private void Start()
		{
			var profileServiceProvider = ProfileServiceProvider;
			var localizationServiceProvider = LocalizationServiceProvider;

			var rewardsInSequence = profileServiceProvider.RewardSequenceNumber;
			// The lambda captures the sequence number read at Start, so the shown amount stays
			// fixed for this panel, while GetReward reads the number again when granting.
			localizationServiceProvider.SetString("{reward_coins_count}", () => RewardSettings.GetReward(rewardsInSequence).ToString());
		}

		#endregion

		#region IEscapeKeyReaciton

		void IEscapeKeyReaction.React()
		{
			StartCoroutine(DoExitRoutine());
		}

		#endregion

		#region Other

		/// <summary>
		/// Выход со сцены.
		/// </summary>
		/// <returns>Сопрограмма выхода со сцены.</returns>
		private IEnumerator DoExitRoutine()
		{
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel(EHideAnimation.FadeOut, fadePanel);
			}

			// Because GetReward runs only after this slide-out completes, coins are credited once
			// the panel has finished hiding; the fade panel's hide above is started but not
			// awaited.
			yield return UIServiceProvider.DoHidePanel<RewardPanel>(EHideAnimation.SlideToBottomCenter);
			GetReward();
		}

		/// <summary>
		/// Обработчик нажатия на кнопку получения награды.
		/// </summary>
		public void OnRewardButtonClick()
		{
			StartCoroutine(DoExitRoutine());
		}

		/// <summary>
		/// Получение награды.
		/// </summary>
		private void GetReward()
		{
			// Without settings the panel still hides, but nothing is granted or saved.
			if (RewardSettings == null)
			{
				return;
			}

			var profileServiceProvider = ProfileServiceProvider;

			var reward = RewardSettings.GetReward(profileServiceProvider.RewardSequenceNumber);
			profileServiceProvider.Coins += reward;
			profileServiceProvider.LastTimeRewardWasGiven = System.DateTime.Now.Ticks;

			SendAnalytics();
			profileServiceProvider.Save();
		}

		/// <summary>
		/// Отправка аналитики.
		/// </summary>
		private void SendAnalytics()
		{
			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnSendAnalyticsData("DailyRewardGained", ETypeAnalyticsData.LastCompleteLevel);
		}

		#endregion
	}
}
