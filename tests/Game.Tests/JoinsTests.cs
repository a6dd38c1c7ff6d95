/*
 * Tests that drive several services together over frames: Escape handling in the UI service, the
 * daily reward paid through the reward panel, and a booster dropped by a leaving customer. The
 * constructor registers the event, profile, localization, content and UI providers with the global
 * ServiceLocator and gives the UI a baked Layout. Each test adds its panels to the shelf, bakes
 * the shelf's holder, then shows panels and presses keys while Step advances frames. Private
 * members are reached by name through Set and through reflection.
 */
using System;
using System.Reflection;
using Framework.Types;
using Game.Boosters;
using Game.Effects;
using Game.Gameplays;
using Game.Panels;
using Game.Services;
using Game.Settings;
using UnityEngine;
using Xunit;
using static Game.Host.Prefabs;
using static Game.Tests.PrefabShelf;

namespace Game.Tests
{
    public sealed class JoinsTests : SceneTest
    {
        private readonly PrefabShelf m_shelf;
        private readonly DefaultProfileServiceProvider m_profile;
        private readonly DefaultUIServiceProvider m_ui;

        /// <summary>
        /// The service container of the scene; prefabs sit under an inactive holder, out of the scene
        /// like prefab assets.
        /// </summary>
        public JoinsTests()
        {
            m_shelf = new PrefabShelf();

            Register(Add<DefaultEventServiceProvider>());
            // The profile provider is kept so tests can read the coins and booster uses it holds.
            m_profile = Register(Add<DefaultProfileServiceProvider>());
            Register(Add<DefaultLocalizationServiceProvider>());
            m_shelf.Content(Register(Add<DefaultContentServiceProvider>()));
            var layout = new GameObject("Layout");
            layout.AddComponent<RectTransform>();
            m_ui = Register(Add<DefaultUIServiceProvider>());
            // Bake runs on the Layout before the UI service gets it.
            m_ui.Layout = Host.Prefabs.Bake(layout.AddComponent<Layout>());
        }

        /// <summary>
        /// Escape closes the open panel; a second one while a panel slides out, still locked by
        /// its hide, is not taken.
        /// </summary>
        [Fact]
        public void EscapeRunsTheReactionOfTheOpenPanel()
        {
            m_shelf.Panel<CheatsPanel>();
            m_shelf.Panel<FadePanel>();
            LevelPanel levelPrefab = m_shelf.Panel<LevelPanel>();
            // Wires the level panel's OutClickReaction child as its m_outClickObj, the reaction
            // that Escape runs.
            Set(levelPrefab, "m_outClickObj", Child<OutClickReaction>(levelPrefab));
            Host.Prefabs.Bake(m_shelf.Holder.gameObject);
            CheatsPanel cheats;
            // Shown without animation; two frames pass before Escape is pressed.
            m_ui.DoShowPanel(EShowAnimation.None, true, out cheats);
            Step(2);

            PressEscape();

            // The closed panel's object has been destroyed, so its reference compares equal to
            // null.
            Assert.True(cheats == null);

            var settings = ScriptableObject.CreateInstance<GlobalSettings>();
            // A game provider, registered with only its global settings, whose rect layer the last
            // assertions check.
            Register(Set(Inactive<DefaultGameServiceProvider>(), "m_globalSettings", settings));
            LevelPanel level;
            m_ui.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            // The level panel slides in above the fade panel, and 40 frames let the slide finish.
            m_ui.DoShowPanel(EShowAnimation.SlideFromTopCenter, false, out level);
            Step(40);
            // This press starts the level panel's hide; only two frames pass before the next
            // press, so the panel is still sliding out and locked, and that press is not taken.
            Input.SetKey(KeyCode.Escape, true);
            Step();
            Input.SetKey(KeyCode.Escape, false);
            Step(2);

            PressEscape();

            Assert.True(level == null);
            Assert.Equal(0, settings.CurentRectLayer);
            // No logged line may mention an exception.
            Assert.DoesNotContain(m_log, _line => _line.Contains("Exception"));
        }

        [Fact]
        public void EscapeLeavesAnOpenPanelThatDoesNotReactAndThePanelsUnderIt()
        {
            m_shelf.Panel<CheatsPanel>();
            m_shelf.Panel<FadePanel>();
            Host.Prefabs.Bake(m_shelf.Holder.gameObject);
            CheatsPanel cheats;
            FadePanel fade;
            m_ui.DoShowPanel(EShowAnimation.None, true, out cheats);
            m_ui.DoShowPanel(EShowAnimation.None, true, out fade);
            Step(2);

            // The fade panel on top has no Escape reaction, so neither it nor the cheats panel
            // under it is closed.
            PressEscape();

            Assert.True(fade != null && cheats != null);
        }

        [Fact]
        public void APlayerWhoTakesTheDailyRewardOnTwoDaysInARowGetsTheSecondDaysReward()
        {
            // Runs the game assembly's runtime-initialize methods before the reward flow starts.
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            // Day rewards of 10, 20 and 30 coins; the same settings asset goes to both the reward
            // panel and the game provider.
            var rewards = RewardSettings(10, 20, 30);
            Set(m_shelf.Panel<RewardPanel>(), "m_rewardSettings", rewards);
            m_shelf.Panel<FadePanel>();
            Host.Prefabs.Bake(m_shelf.Holder.gameObject);
            var game = Inactive<DefaultGameServiceProvider>();
            Set(game, "m_rewardSettings", rewards);
            // The game provider is activated only after its reward settings are set, and then
            // registered.
            game.gameObject.SetActive(true);
            Register(game);
            Step();

            TakeDailyReward(game);
            Assert.Equal(10, m_profile.Coins);
            // Moving the last reward one day back makes the next take count as the following day,
            // so the coins go from 10 to 10 + 20 = 30.
            m_profile.LastTimeRewardWasGiven = DateTime.Now.AddDays(-1).Ticks;
            TakeDailyReward(game);

            Assert.Equal(10 + 20, m_profile.Coins);
        }

        [Fact]
        public void ADroppedBoosterAddsAUseThatTheAnalyticsProviderDoesNotCountAsAUse()
        {
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            AdsAnalyticsTests.AddAnalytics();
            var effect = m_shelf.Prefab<CustomerOrderEffect>("Prefabs/Effects/CustomerOrderEffect");
            var trail = new GameObject("Trail");
            trail.transform.SetParent(effect.transform, false);
            Set(effect, "m_trailParticleSystem", trail.AddComponent<ParticleSystem>());
            Host.Prefabs.Bake(effect);
            var booster = Inactive<BoosterButton>();
            Set(booster, "m_boosterId", BoosterConstants.FIRST_BOOSTER_ID);
            Set(booster, "m_addButtonGameObject", new GameObject("AddButton"));
            booster.gameObject.SetActive(true);
            var gameplay = Inactive<CustomersGameplay>();
            gameplay.enabled = false;
            gameplay.gameObject.SetActive(true);
            // The gameplay component is disabled before its GameObject is activated, and its
            // customers counter is given a maximum of 3.
            gameplay.CustomersCounter.MaxValue = 3;
            var chances = ScriptableObject.CreateInstance<DropChanceBoosters>();
            chances.SetDropChanceBoosters(100f, 0f, 0f, 3);
            var drops = Inactive<DropBoosters>();
            Set(drops, "booster1", booster);
            Set(drops, "gamePanel", Inactive<CustomersGameplayPanel>());
            drops.ChanceSettings = chances;
            drops.gameObject.SetActive(true);
            // Forty frames let the booster button, the gameplay and the drop logic start before
            // uses are counted.
            Step(40);
            int uses = m_profile.GetRemainingBoosterUses(BoosterConstants.FIRST_BOOSTER_ID);

            // Customers leave until one drops a booster (a draw of 0 drops nothing).
            for (int i = 0; i < 10 && UnityEngine.Object.FindObjectOfType<CustomerOrderEffect>() == null; i++)
            {
                // Each call stands for one customer leaving; the loop ends once an order effect
                // appears, after at most ten customers.
                drops.CheckBonusBooster(new GameObject("Customer"));
            }
            // Frames for the order effect to run and for the use to be added.
            Step(40);

            Assert.Equal(uses + 1, m_profile.GetRemainingBoosterUses(BoosterConstants.FIRST_BOOSTER_ID));
            // The analytics log must not record the dropped booster as a booster use.
            Assert.DoesNotContain(m_log, _line => _line.Contains("Buster1Used"));
        }

        /// <summary>
        /// GivePlayerReward is what the map runs once it is shown; the player then takes the reward.
        /// </summary>
        private static void TakeDailyReward(DefaultGameServiceProvider _game)
        {
            // GivePlayerReward is private, so it is found by name through reflection; it returns
            // the RewardPanel it shows.
            MethodInfo givePlayerReward = typeof(DefaultGameServiceProvider).GetMethod("GivePlayerReward", BindingFlags.Instance | BindingFlags.NonPublic);
            var panel = (RewardPanel)givePlayerReward.Invoke(_game, null);
            // Forty frames for the panel to show, then the click, then forty more for the reward
            // to be paid and the panel to close.
            Step(40);
            panel.OnRewardButtonClick();
            Step(40);
        }

        private static void PressEscape()
        {
            // The key is held for one frame and then released; 40 frames follow so that any hide
            // animation can finish.
            Input.SetKey(KeyCode.Escape, true);
            Step();
            Input.SetKey(KeyCode.Escape, false);
            Step(40);
        }

        private static RewardSettings RewardSettings(params int[] _coinsPerDay)
        {
            // RewardData is a private nested type, so the array and its elements are built through
            // reflection, one per entry of _coinsPerDay.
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

        private static T Register<T>(T _serviceProvider) where T : Services.IServiceProvider
        {
            // Returns the provider it was given so that registration can be chained with Add and
            // Set.
            Singleton<ServiceLocator>.Instance.Register(_serviceProvider);
            return _serviceProvider;
        }

    }
}
