using System;
using System.Collections.Generic;
using System.Reflection;
using Framework.Types;
using Game.Assets;
using Game.Boosters;
using Game.Effects;
using Game.Gameplays;
using Game.Panels;
using Game.Services;
using Game.Settings;
using UnityEngine;
using Xunit;
using static Game.Host.Prefabs;

namespace Game.Tests
{
    public sealed class JoinsTests : SceneTest
    {
        private readonly List<AssetInfo> m_assets = new List<AssetInfo>();
        private readonly Transform m_prefabs;
        private readonly DefaultProfileServiceProvider m_profile;
        private readonly DefaultUIServiceProvider m_ui;

        /// <summary>
        /// The service container of the scene; prefabs sit under an inactive holder, out of the scene
        /// like prefab assets.
        /// </summary>
        public JoinsTests()
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            m_prefabs = prefabs.transform;

            Register(Add<DefaultEventServiceProvider>());
            m_profile = Register(Add<DefaultProfileServiceProvider>());
            Register(Add<DefaultLocalizationServiceProvider>());
            var assetInfoList = ScriptableObject.CreateInstance<AssetInfoList>();
            Set(assetInfoList, "m_assetInfoList", m_assets);
            Set(Register(Add<DefaultContentServiceProvider>()), "m_assetInfoList", assetInfoList);
            var layout = new GameObject("Layout");
            layout.AddComponent<RectTransform>();
            m_ui = Register(Add<DefaultUIServiceProvider>());
            m_ui.Layout = Host.Prefabs.Bake(layout.AddComponent<Layout>());
        }

        [Fact]
        public void EscapeRunsTheReactionOfTheOpenPanel()
        {
            Prefab<CheatsPanel>(AssetUtility.GetAssetId<CheatsPanel>());
            CheatsPanel cheats;
            m_ui.DoShowPanel(EShowAnimation.None, true, out cheats);
            Step(2);

            PressEscape();

            Assert.True(cheats == null);
        }

        [Fact]
        public void EscapeLeavesAnOpenPanelThatDoesNotReactAndThePanelsUnderIt()
        {
            Prefab<CheatsPanel>(AssetUtility.GetAssetId<CheatsPanel>());
            Prefab<FadePanel>(AssetUtility.GetAssetId<FadePanel>());
            CheatsPanel cheats;
            FadePanel fade;
            m_ui.DoShowPanel(EShowAnimation.None, true, out cheats);
            m_ui.DoShowPanel(EShowAnimation.None, true, out fade);
            Step(2);

            PressEscape();

            Assert.True(fade != null && cheats != null);
        }

        [Fact]
        public void APlayerWhoTakesTheDailyRewardOnTwoDaysInARowGetsTheSecondDaysReward()
        {
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            var rewards = RewardSettings(10, 20, 30);
            Set(Prefab<RewardPanel>(AssetUtility.GetAssetId<RewardPanel>()), "m_rewardSettings", rewards);
            Prefab<FadePanel>(AssetUtility.GetAssetId<FadePanel>());
            var game = Inactive<DefaultGameServiceProvider>();
            Set(game, "m_rewardSettings", rewards);
            game.gameObject.SetActive(true);
            Register(game);
            Step();

            TakeDailyReward(game);
            Assert.Equal(10, m_profile.Coins);
            m_profile.LastTimeRewardWasGiven = DateTime.Now.AddDays(-1).Ticks;
            TakeDailyReward(game);

            Assert.Equal(10 + 20, m_profile.Coins);
        }

        [Fact]
        public void ADroppedBoosterAddsAUseThatTheAnalyticsProviderDoesNotCountAsAUse()
        {
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            AdsAnalyticsTests.AddAnalytics();
            var effect = Prefab<CustomerOrderEffect>("Prefabs/Effects/CustomerOrderEffect");
            var trail = new GameObject("Trail");
            trail.transform.SetParent(effect.transform, false);
            Set(effect, "m_trailParticleSystem", trail.AddComponent<ParticleSystem>());
            var booster = Inactive<BoosterButton>();
            Set(booster, "m_boosterId", BoosterConstants.FIRST_BOOSTER_ID);
            Set(booster, "m_addButtonGameObject", new GameObject("AddButton"));
            booster.gameObject.SetActive(true);
            var gameplay = Inactive<CustomersGameplay>();
            gameplay.enabled = false;
            gameplay.gameObject.SetActive(true);
            gameplay.CustomersCounter.MaxValue = 3;
            var chances = ScriptableObject.CreateInstance<DropChanceBoosters>();
            chances.SetDropChanceBoosters(100f, 0f, 0f, 3);
            var drops = Inactive<DropBoosters>();
            Set(drops, "booster1", booster);
            Set(drops, "gamePanel", Inactive<CustomersGameplayPanel>());
            drops.ChanceSettings = chances;
            drops.gameObject.SetActive(true);
            Step(40);
            int uses = m_profile.GetRemainingBoosterUses(BoosterConstants.FIRST_BOOSTER_ID);

            // Customers leave until one drops a booster (a draw of 0 drops nothing).
            for (int i = 0; i < 10 && UnityEngine.Object.FindObjectOfType<CustomerOrderEffect>() == null; i++)
            {
                drops.CheckBonusBooster(new GameObject("Customer"));
            }
            Step(40);

            Assert.Equal(uses + 1, m_profile.GetRemainingBoosterUses(BoosterConstants.FIRST_BOOSTER_ID));
            Assert.DoesNotContain(m_log, _line => _line.Contains("Buster1Used"));
        }

        /// <summary>
        /// GivePlayerReward is what the map runs once it is shown; the player then takes the reward.
        /// </summary>
        private static void TakeDailyReward(DefaultGameServiceProvider _game)
        {
            MethodInfo givePlayerReward = typeof(DefaultGameServiceProvider).GetMethod("GivePlayerReward", BindingFlags.Instance | BindingFlags.NonPublic);
            var panel = (RewardPanel)givePlayerReward.Invoke(_game, null);
            Step(40);
            panel.OnRewardButtonClick();
            Step(40);
        }

        private static void PressEscape()
        {
            Input.SetKey(KeyCode.Escape, true);
            Step();
            Input.SetKey(KeyCode.Escape, false);
            Step(40);
        }

        private static RewardSettings RewardSettings(params int[] _coinsPerDay)
        {
            Type rewardDataType = typeof(RewardSettings).GetNestedType("RewardData", BindingFlags.NonPublic);
            Array rewardData = Array.CreateInstance(rewardDataType, _coinsPerDay.Length);
            for (int i = 0; i < _coinsPerDay.Length; i++)
            {
                object dayReward = Activator.CreateInstance(rewardDataType);
                Set(dayReward, "m_coinsCount", _coinsPerDay[i]);
                rewardData.SetValue(dayReward, i);
            }

            var rewardSettings = ScriptableObject.CreateInstance<RewardSettings>();
            Set(rewardSettings, "m_rewardData", rewardData);
            return rewardSettings;
        }

        /// <summary>
        /// A prefab of the content provider's list: the entity on a root with one child, the part
        /// the panels' slide animations move.
        /// </summary>
        private T Prefab<T>(string _assetId) where T : Entity
        {
            var root = new GameObject(typeof(T).Name);
            root.transform.SetParent(m_prefabs, false);
            new GameObject("Content").transform.SetParent(root.transform, false);
            T entity = root.AddComponent<T>();
            Host.Prefabs.Bake(root);

            var assetInfo = new AssetInfo();
            Set(assetInfo, "m_id", _assetId);
            Set(assetInfo, "m_asset", root);
            m_assets.Add(assetInfo);
            return entity;
        }

        private static T Inactive<T>() where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }

        private static T Register<T>(T _serviceProvider) where T : Services.IServiceProvider
        {
            Singleton<ServiceLocator>.Instance.Register(_serviceProvider);
            return _serviceProvider;
        }

    }
}
