/*
 * Pushes edition flags into inspector-wired UnityEvents each time the object is enabled, so scene
 * objects can switch themselves per edition. Without loaded edition data, it assumes no lives or
 * coins and a desktop build.
 */
using UnityEngine;
using UnityEngine.Events;
using Framework.Types;
using UnityEngine.Serialization;

namespace Game.Editions
{
	public class EditionSceneObjectInitializer : MonoBehaviour
	{
		[System.Serializable]
		public class UseLivesAndCoins : UnityEvent<bool>{}
		[System.Serializable]
		public class IsMobile : UnityEvent<bool>{}
		[System.Serializable]
		public class IsDefault : UnityEvent<bool>{}

		[SerializeField] private UseLivesAndCoins m_onUseLivesAndCoins;
		[SerializeField] private IsDefault m_isDefault;
		[SerializeField] private IsMobile m_isMobile;

		private Game.Settings.GlobalSettings m_globalSettings;

		/// <summary>
		/// Fetched from the service locator on first access and cached afterwards.
		/// </summary>
		private Game.Settings.GlobalSettings GlobalSettings
		{
			get
			{
				if (m_globalSettings == null)
				{
					var serviceLocator = Singleton<Game.Services.ServiceLocator>.Instance;
                    var gameServiceProvider = serviceLocator.GameServiceProvider;
                    m_globalSettings = gameServiceProvider.GlobalSettings;
				}
				return m_globalSettings;
			}
		}
		private UseLivesAndCoins UseLivesAndCoinsWindows { get { return m_onUseLivesAndCoins; } }
		private IsDefault IsDefaultWindows { get { return m_isDefault; } }
		private IsMobile IsMobileWindows { get { return m_isMobile; } }

		private void OnEnable() {
			bool useLivesAndCoins = false;
			bool isPC = true;
			
			if (Edition.HasData) {
				useLivesAndCoins = Edition.Data.IsUseLivesAndCoins;
				isPC = Edition.Data.IsDesktop;
			}
			UseLivesAndCoinsWindows.Invoke(useLivesAndCoins);
			// Persistent listeners are the ones set in the inspector. When the mobile event has
			// any, mobile and default receive opposite platform flags. Otherwise default receives
			// the inverse of lives-and-coins, so a lives-and-coins edition sends false.
			if (IsMobileWindows.GetPersistentEventCount() != 0) {
				IsMobileWindows.Invoke(!isPC);
				IsDefaultWindows.Invoke(isPC);
			}
			else {
				IsDefaultWindows.Invoke(!useLivesAndCoins);
			}
		}
	}
}
