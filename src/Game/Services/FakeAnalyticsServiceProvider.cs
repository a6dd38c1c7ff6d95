/*
 * Analytics provider whose logging methods and change handlers all have empty bodies, so events
 * and user properties passed to it are dropped. It still subscribes to booster-use and coin
 * changes while enabled and unsubscribes when disabled, so its listener registrations follow the
 * component's enabled state.
 */
namespace Game.Services
{
    using System.Collections.Generic;
    using UnityEngine;

    using Framework.Events;

    using Game.Events;
    using Game.Types;

    [DisallowMultipleComponent]
    public sealed class FakeAnalyticsServiceProvider : AComponent, IAnalyticsServiceProvider, IBoosterRemainingUsesChangeHandler, ICoinsChangeHandler
    {
        /// <summary>
        /// Registering in OnEnable and removing in OnDisable keeps the provider off both listener
        /// lists while it is disabled.
        /// </summary>
        private void OnEnable()
        {
            var eventServiceProvider = EventServiceProvider;
            eventServiceProvider.AddListener<IBoosterRemainingUsesChangeHandler>(this);
            eventServiceProvider.AddListener<ICoinsChangeHandler>(this);
        }

        private void OnDisable()
        {
            var eventServiceProvider = EventServiceProvider;
            eventServiceProvider.RemoveListener<IBoosterRemainingUsesChangeHandler>(this);
            eventServiceProvider.RemoveListener<ICoinsChangeHandler>(this);
        }

        #region IAnalyticsServiceProvider

        void IAnalyticsServiceProvider.LogEvent(Game.Data.IAnalyticsData _data)
        {
        }

        void IAnalyticsServiceProvider.LogUserProperties(IDictionary<string, object> _properties)
        {
        }

        #endregion IAnalyticsServiceProvider
        
        void IBoosterRemainingUsesChangeHandler.OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType)
        {
        }

        void ICoinsChangeHandler.OnCoinsChange(int _value)
        {
        }

        /// <summary>
        /// Maps the three internal booster ids to their user-property names; any other id,
        /// including null, gives null.
        /// </summary>
        private string GetUserPropertiesBoosterId(string _boosterId)
        {
            if (_boosterId == "firstBooster")
            {
                return "booster_сross";
            }

            if (_boosterId == "secondBooster")
            {
                return "booster_magnet";
            }

            if (_boosterId == "thirdBooster")
            {
                return "booster_ultra_bomb";
            }

            return null;
        }
    }
}
