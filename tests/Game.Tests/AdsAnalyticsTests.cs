using Cyvatix.UnityAnalytics;
using Framework.Types;
using Game.Host;
using Game.Data;
using Game.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public sealed class AdsAnalyticsTests : SceneTest
    {
        private readonly DefaultEventServiceProvider m_events;

        public AdsAnalyticsTests()
        {
            m_events = Add<DefaultEventServiceProvider>();
            Singleton<ServiceLocator>.Instance.Register(m_events);
        }

        [Fact]
        public void AGameEventAndAShopsDataReachTheRegisteredWrapper()
        {
            AddAnalytics();

            ((IEventServiceProvider)m_events).OnSendAnalyticsData("Shuffle", ETypeAnalyticsData.CurentLevelNum);
            Singleton<ServiceLocator>.Instance.AnalyticsServiceProvider.LogEvent(new PurchaseLivesAnalyticsData { Type = "Lives 01" });
            Step(3);

            Assert.Contains("Analytics.CustomEvent: Shuffle {level_num=0}", m_log);
            Assert.Contains("Analytics.CustomEvent: Resource:Purchase:Lives {type=Lives 01}", m_log);
        }

        /// <summary>
        /// The analytics provider with its settings asset set before it is enabled, as in the scene.
        /// </summary>
        internal static DefaultAnalyticsServiceProvider AddAnalytics()
        {
            var gameObject = new GameObject("Analytics");
            gameObject.SetActive(false);
            var analytics = gameObject.AddComponent<DefaultAnalyticsServiceProvider>();
            Prefabs.Set(analytics, "_settings", ScriptableObject.CreateInstance<UnityAnalyticsSettings>());
            gameObject.SetActive(true);
            Singleton<ServiceLocator>.Instance.Register(analytics);
            return analytics;
        }
    }
}
