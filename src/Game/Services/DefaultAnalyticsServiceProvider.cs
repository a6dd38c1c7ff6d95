/*
 * Turns game events into analytics events, but only in builds that are not debug builds. On enable
 * it listens for booster-use changes and analytics-data requests, registers a Unity Analytics
 * wrapper with AnalyticsManager and connects; on disable it stops listening and drops the manager.
 * Booster decreases and SendAnalyticsData both pass through SendAnalytics. SendAnalytics builds
 * AnalyticsData holding the event name and a level number, taken either from the Level in the
 * scene or from the last completed level in the profile. The data goes to
 * AnalyticsManager.LogEvent, which sends it only to backends that connected.
 */
using Game.Data;
using Game.Events;
using Game.Levels;
using System.Collections.Generic;
using UnityEngine;
using Framework.Events;
using Cyvatix.AnalyticsCore;
using Cyvatix.UnityAnalytics;

namespace Game.Services
{
    [DisallowMultipleComponent]
    public sealed class DefaultAnalyticsServiceProvider : AComponent,
        IAnalyticsServiceProvider,
        IBoosterRemainingUsesChangeHandler,
        IAnalyticsDataHandler
    {
        #region Fields

        /// <summary>
        /// Null in debug builds and while disabled.
        /// </summary>
        AnalyticsManager _analyticsManager;

        [SerializeField]
        private UnityAnalyticsSettings _settings;

        #endregion

        #region Unity inspector methods

        void OnEnable()
        {
            // Debug.isDebugBuild is true in the editor and in development builds, so listeners and
            // analytics are set up only in release players.
            if(!Debug.isDebugBuild)
            {
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            eventServiceProvider.AddListener<IBoosterRemainingUsesChangeHandler>(this);
            eventServiceProvider.AddListener<IAnalyticsDataHandler>(this);

            // Runs on every enable. AnalyticsManager keeps the first wrapper registered under the
            // same type name, and each Connect restarts its connection walk.
            AnalyticsInitialization();
            }
        }

        void OnDisable()
        {
            if (!Debug.isDebugBuild)
            {
                IEventServiceProvider eventServiceProvider = EventServiceProvider;
                eventServiceProvider.RemoveListener<IBoosterRemainingUsesChangeHandler>(this);
                eventServiceProvider.RemoveListener<IAnalyticsDataHandler>(this);

                // The listeners are removed before the reference is cleared, because
                // SendAnalyticsWithLevelNumber uses _analyticsManager without a null check.
                _analyticsManager = null;
            }
        }

        #endregion


        #region IAnalyticsServiceProvider methods

        void IAnalyticsServiceProvider.LogEvent(Game.Data.IAnalyticsData _data)
        {
            // Null in development builds and while disabled, so nothing is sent then.
            if (_analyticsManager != null)
            {
                _analyticsManager.LogEvent(_data);
            }
        }


        void IAnalyticsServiceProvider.LogUserProperties(IDictionary<string, object> _properties)
        {
            // AnalyticsManager and IAnalytics take events only; there is no receiver for user properties.
        }

        #endregion

        // === IAnalyticsServiceProvider methods =====================================================


        #region IBoosterRemainingUsesChangeHandler methods

        void IBoosterRemainingUsesChangeHandler.OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, Types.EBoosterRemainingUsesChangeType _changeType)
        {
            // Only spent uses are logged; increases are ignored.
            if (_changeType == Types.EBoosterRemainingUsesChangeType.DECREASE)
            {
                string analyticsEventName;
                switch (_boosterId)
                {
                    case "firstBooster":
                        analyticsEventName = "Buster1Used";
                        break;
                    case "secondBooster":
                        analyticsEventName = "Buster2Used";
                        break;
                    case "thirdBooster":
                        analyticsEventName = "Buster3Used";
                        break;
                    default:
                        // Any unrecognized booster id is logged under the first booster's event
                        // name.
                        analyticsEventName = "Buster1Used";
                        break;
                }

                // Booster use is tied to the level currently in the scene.
                SendAnalytics(analyticsEventName, ETypeAnalyticsData.CurentLevelNum);
            }
        }

        #endregion

        // === IBoosterRemainingUsesChangeHandler methods ================================================


        #region IAnalyticsDataHandler methods

        void IAnalyticsDataHandler.SendAnalyticsData(string nameEvent, ETypeAnalyticsData typeEvent)
        {
            SendAnalytics(nameEvent, typeEvent);
        }

        #endregion

        // === IAnalyticsDataHandler methods ========================================================


        #region Private methods

        string GetUserPropertiesBoosterId(string _boosterId)
        {
            if (_boosterId == "firstBooster")
            {
                return "booster_сross";
            }
            else if (_boosterId == "secondBooster")
            {
                return "booster_magnet";
            }
            else if (_boosterId == "thirdBooster")
            {
                return "booster_ultra_bomb";
            }
            else
                return null;
        }


        void AnalyticsInitialization()
        {
            _analyticsManager = AnalyticsManager.Instance;

            UnityAnalyticsWrapper unityAnalytics = new UnityAnalyticsWrapper(_settings);
            // Register must come before Connect, because Connect only walks backends that are
            // already registered.
            _analyticsManager.Register(unityAnalytics);
            _analyticsManager.Connect();
        }


        void SendAnalytics(string nameEvent, ETypeAnalyticsData typeEvent)
        {
            switch (typeEvent)
            {
                case ETypeAnalyticsData.CurentLevelNum:
                    SendAnalyticsWithLevelNumber(nameEvent, ETypeAnalyticsData.CurentLevelNum);
                    break;
                case ETypeAnalyticsData.LastCompleteLevel:
                    SendAnalyticsWithLevelNumber(nameEvent, ETypeAnalyticsData.LastCompleteLevel);
                    break;
                // Any other data type is dropped without sending anything.
                default:
                    break;
            }
        }


        void SendAnalyticsWithLevelNumber(string nameEvent, ETypeAnalyticsData typeEvent)
        {
            AnalyticsData data = new AnalyticsData();
            data.EventName = nameEvent;

            if(typeEvent == ETypeAnalyticsData.CurentLevelNum)
            {
                data.LevelNum = GetCurentLevelNumber();
            }
            else
            {
                data.LevelNum = GetLastCompleteLevel();
            }

            _analyticsManager.LogEvent(data);
        }


        string GetCurentLevelNumber()
        {
            // Searches the loaded scene for a Level; returns "0" when there is none.
            var level = FindObjectOfType<Level>();

            return level ? level.LevelId.ToString() : "0";
        }


        string GetLastCompleteLevel()
        {
            var profileServiceProvider = ProfileServiceProvider;
            var levelAssetId = profileServiceProvider.LastCompletedLevelAssetId;
            // Defaults to level 1 when no level has been completed yet, that is, when the stored
            // asset id is null or empty.
            var levelNumber = 1;

            if(!string.IsNullOrEmpty(levelAssetId))
            {
                var gameServiceProvider = GameServiceProvider;
                // Otherwise the asset id is turned into a level number through the pack list.
                levelNumber = gameServiceProvider.PackInfoList.GetLevelNumber(levelAssetId);
            }

            return levelNumber.ToString();
        }

        #endregion

        // === Private methods ====================================================================

    }
}
