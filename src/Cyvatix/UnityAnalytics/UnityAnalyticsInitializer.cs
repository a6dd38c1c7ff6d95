/*
 * Wraps the assigned settings asset in a UnityAnalyticsWrapper and registers it with
 * AnalyticsManager.Instance once, during Awake, then passes the component to
 * Core.Utils.DestroyComponent. With no settings it only logs, and with IsRegister off nothing is
 * registered.
 */
namespace Cyvatix.UnityAnalytics
{
    using UnityEngine;

    using Cyvatix.AnalyticsCore;

    [AddComponentMenu("Cyvatix/UnityAnalytics/UnityAnalyticsInitializer")]
    public class UnityAnalyticsInitializer : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        public UnityAnalyticsSettings Settings;

        [SerializeField]
        public bool IsRegister = true;

        #endregion Fields

        #region MonoBehaviour

        private void Awake()
        {
            Initialize();

            // Runs after Initialize whether or not registration happened, so this call does not
            // depend on the settings check.
            Core.Utils.DestroyComponent(this, true);
        }

        #endregion MonoBehaviour

        #region Methods

        private void Initialize()
        {
            if (Settings == null)
            {
                Debug.Log("[UnityAnalyticsInitializer] Настройки не заданы.");
                return;
            }

            if (IsRegister)
            {
                var analytics = new UnityAnalyticsWrapper(Settings);
                AnalyticsManager.Instance.Register(analytics);
            }
        }

        #endregion Methods
    }
}
