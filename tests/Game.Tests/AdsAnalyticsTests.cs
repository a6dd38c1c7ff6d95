using System;
using System.Reflection;
using Assets.Scripts.Game.Settings;
using Cyvatix.ChartboostWrapper;
using Cyvatix.UnityAnalytics;
using Framework.Types;
using Game.Host;
using Game.Data;
using Game.Events;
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
        public void ARewardedVideoShownOnAndroidReachesTheListenerWithTheRewardOfItsAlias()
        {
            var listener = new VideoListener();
            ((IEventServiceProvider)m_events).AddListener<IRewardedVideoShowed>(listener);
            var ads = Add<DefaultAdServiceProvider>();
            ads.RewardedAdsSettings = RewardedVideos("coinsVideo", 25);
            ads._androidChartboostSettings = ScriptableObject.CreateInstance<ChartboostSettings>();
            Prefabs.Set(ads, "_adsPlatorm", "Android");
            IAdServiceProvider adService = ads;

            Step(3);
            adService.Load("coinsVideo");
            Step(3);
            adService.Show("coinsVideo");
            Step(3);

            Assert.Equal("True coinsVideo 25", listener.Result);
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

        private static RewardedVideoSettings RewardedVideos(string _alias, int _reward)
        {
            var data = new RewardedAdsData();
            Prefabs.Set(data, "_alias", _alias);
            Prefabs.Set(data, "_internalRewardCount", _reward);
            var settings = ScriptableObject.CreateInstance<RewardedVideoSettings>();
            Prefabs.Set(settings, "_adsData", new[] { data });
            return settings;
        }

        private sealed class VideoListener : IRewardedVideoShowed
        {
            public string Result { get; private set; }

            public void OnRewardedVideoShowed(bool _result, string _placement, int _reward)
            {
                Result = _result + " " + _placement + " " + _reward;
            }
        }
    }
}
