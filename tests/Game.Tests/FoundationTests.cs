/*
 * Unit checks of the shared pieces under the game services: the ServiceLocator filing providers by
 * interface, the event service delivering to its listeners, the level Bundle surviving a JSON
 * round trip and filling in defaults, and a UILayer ordering and locking its panels. Most tests
 * build plain objects. Panels and providers are components added to GameObjects, partly through
 * SceneTest helpers.
 */
using System.Collections.Generic;
using Framework.Types;
using Game.Events;
using Game.Host;
using Game.Levels;
using Game.Panels;
using Game.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The service locator, the event service, the level bundle and the UI layers that every job rests on.
    /// </summary>
    public sealed class FoundationTests : SceneTest
    {
        /// <summary>
        /// Records each coins value it receives, in order, so a test can see how often it was
        /// called and with which values.
        /// </summary>
        private sealed class CoinsListener : ICoinsChangeHandler
        {
            public readonly List<int> m_values = new List<int>();

            public void OnCoinsChange(int _value)
            {
                m_values.Add(_value);
            }
        }

        [Fact]
        public void RegisterFilesEachProviderUnderItsOwnInterface()
        {
            // A new locator rather than the global singleton, so registrations made by other tests
            // do not show here.
            var locator = new ServiceLocator();
            var container = new GameObject("Services");
            var ad = container.AddComponent<FakeAdServiceProvider>();
            var analytics = container.AddComponent<FakeAnalyticsServiceProvider>();
            var store = Prefabs.Set(container.AddComponent<FakeStoreServiceProvider>(), "m_purchaseProductResult", false);
            var events = container.AddComponent<DefaultEventServiceProvider>();
            var localization = container.AddComponent<DefaultLocalizationServiceProvider>();
            var profile = container.AddComponent<DefaultProfileServiceProvider>();
            var ui = container.AddComponent<DefaultUIServiceProvider>();
            foreach (Game.Services.IServiceProvider provider in container.GetComponents<Game.Services.IServiceProvider>())
            {
                locator.Register(provider);
            }

            Assert.Same(ad, locator.AdServiceProvider);
            Assert.Same(analytics, locator.AnalyticsServiceProvider);
            Assert.Same(store, locator.StoreServiceProvider);
            Assert.Same(events, locator.EventServiceProvider);
            Assert.Same(localization, locator.LocalizationServiceProvider);
            Assert.Same(profile, locator.ProfileServiceProvider);
            Assert.Same(ui, locator.UIServiceProvider);
            // No game provider was added, so that slot stays null.
            Assert.Null(locator.GameServiceProvider);
        }

        [Fact]
        public void EventReachesListenersThatRegisteredAndNotOneThatLeft()
        {
            IEventServiceProvider events = Add<DefaultEventServiceProvider>();
            var staying = new CoinsListener();
            var leaving = new CoinsListener();
            events.AddListener<ICoinsChangeHandler>(staying);
            events.AddListener<ICoinsChangeHandler>(leaving);
            // staying is added a second time, yet the expected values are only 10 and 20, so a
            // repeated add does not lead to a second delivery.
            events.AddListener<ICoinsChangeHandler>(staying);

            events.OnCoinsChange(10);
            // Once removed, leaving misses the second event and keeps only 10.
            events.RemoveListener<ICoinsChangeHandler>(leaving);
            events.OnCoinsChange(20);

            Assert.Equal(new[] { 10, 20 }, staying.m_values);
            Assert.Equal(new[] { 10 }, leaving.m_values);
        }

        [Fact]
        public void LevelBundleKeepsWrittenValuesAndFillsInDefaults()
        {
            var bundle = new Bundle();
            LevelUtility.SetFieldAssetId(bundle, "Prefabs/Fields/Other");
            LevelUtility.SetStartingBonusCoins(bundle, 15);
            // "secondBooster;2" is parsed into a booster id and a count of free uses at start, and
            // both are read back from the copy below.
            LevelUtility.SetLevelBonusBoostersData(bundle, new[] { new LevelBoosterData("secondBooster;2") });

            // Round trip through JsonUtility; the copy must equal the original before anything is
            // read from it.
            Bundle copy = JsonUtility.FromJson<Bundle>(JsonUtility.ToJson(bundle));

            Assert.Equal(bundle, copy);
            Assert.Equal("Prefabs/Fields/Other", LevelUtility.GetFieldAssetId(copy));
            Assert.Equal(15, LevelUtility.GetStartingBonusCoins(copy));
            LevelBoosterData booster = Assert.Single(LevelUtility.GetLevelBonusBoostersData(copy));
            Assert.Equal("secondBooster", booster.BoosterId);
            Assert.Equal(2, booster.FreeUsesAtStart);
            // The copy holds no gameplay asset id and no version, so these getters return the
            // defaults; they also write them into the copy, which is why the copy no longer equals
            // the original afterwards.
            Assert.Equal(LevelUtility.GAMEPLAY_ASSET_ID_VALUE_DEFAULT, LevelUtility.GetGameplayAssetId(copy));
            Assert.Equal(LevelUtility.VERSION_VALUE_DEFAULT, LevelUtility.GetVersion(copy));
            Assert.NotEqual(bundle, copy);
            // The seed value was never written, so reading it gives 0.
            Assert.Equal(0, LevelUtility.GetSeedRandomValue(copy));
        }

        [Fact]
        public void LayerSortsItsPanelsFromTheBaseAndLocksThem()
        {
            var layer = new UILayer();
            Panel bottom = CreatePanel();
            Panel top = CreatePanel();
            layer.Add(bottom);
            layer.Add(top);

            // Sorting orders start at the base and rise by one per panel in the order the panels
            // were added: bottom gets 3, top gets 4.
            layer.UpdatePanelListSortingOrder(3);
            // Locks every panel of the layer, then unlocks only the top one.
            layer.SetLayerLockedStatus(true);
            layer.SetTopPanelLockedStatus(false);

            Assert.Equal(3, bottom.Canvas.sortingOrder);
            Assert.Equal(4, top.Canvas.sortingOrder);
            Assert.True(bottom.IsLocked);
            Assert.False(top.IsLocked);
            Assert.Same(bottom, layer.GetPanel(0));
            Assert.Same(top, layer.GetPanel(1));

            layer.RemoveAt(layer.GetIndexOf(top));
            // Index 5 is past the end; the call must leave the layer as it was and must not throw.
            layer.RemoveAt(5);
            Assert.Same(bottom, layer.GetPanel(0));
            Assert.False(layer.IsEmpty);
        }

        private static Panel CreatePanel()
        {
            // The panel is built inactive and activated only after Prefabs.Bake has run on its
            // GameObject.
            var gameObject = new GameObject("Panel");
            gameObject.SetActive(false);
            Panel panel = gameObject.AddComponent<WaitPanel>();
            Prefabs.Bake(gameObject);
            gameObject.SetActive(true);
            return panel;
        }
    }
}
