/*
 * Checks two engine paths in a scene driven by SceneTest: a content service that clones entities
 * from a template held on the PrefabShelf and takes them back into a pool, and a game-to-game
 * transition that builds a level from a tree of Metadata placeholders. Each test wires its prefabs
 * and services by hand, keeping objects inactive while their private fields are filled, then
 * activates them so their startup runs on the finished setup. The level test steps frames until a
 * Level exists, because the transition spreads over several frames.
 */
using System.Collections.Generic;
using Framework.Types;
using Game.Assets;
using Game.Chips;
using Game.Gameplays;
using Game.Host;
using Game.Levels;
using Game.Panels;
using Game.Services;
using Game.Settings;
using UnityEngine;
using Xunit;
using static Game.Tests.PrefabShelf;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The engine's work that the game's jobs rest on: entities cloned from prefab templates and
    /// pooled, a level built from the Metadata placeholders it holds.
    /// </summary>
    public sealed class EngineTests : SceneTest
    {
        /// <summary>
        /// Holds the prefab templates and gives them to the content service; xUnit builds a new
        /// instance of the class for each Fact, so every test gets its own shelf.
        /// </summary>
        private readonly PrefabShelf m_shelf;

        public EngineTests()
        {
            m_shelf = new PrefabShelf();
        }

        [Fact]
        public void ContentProviderClonesAnEntityFromItsTemplateAndTakesItBackIntoItsPool()
        {
            MagnetChip template = m_shelf.Prefab<MagnetChip>(AssetConstants.ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP);
            // The renderer list must name this renderer so that GetSpriteRenderer(0) on the clone
            // can be checked against the clone's own SpriteRenderer.
            var renderer = template.gameObject.AddComponent<SpriteRenderer>();
            Prefabs.Set(template, "m_spriteRendererList", new List<SpriteRenderer> { renderer });
            // The provider stays inactive until its pool list has been set, and is activated only
            // after that.
            var content = m_shelf.Content(Inactive<DefaultContentServiceProvider>("Content"));
            var poolObject = new GameObject("MagnetChipPool");
            poolObject.transform.SetParent(content.transform, false);
            EntityPool pool = poolObject.AddComponent<EntityPool>();
            Prefabs.Set(pool, "m_id", AssetConstants.ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP);
            Prefabs.Set(pool, "m_originalPrefab", template);
            // Sizes the pool with an initial count of 1, a maximum of 2 and growth allowed; the
            // test only ever has one chip out at a time.
            Prefabs.Set(pool, "m_initialCount", 1);
            Prefabs.Set(pool, "m_maxCount", 2);
            Prefabs.Set(pool, "m_canGrow", true);
            Prefabs.Set(content, "m_poolsList", new List<EntityPool> { pool });
            content.gameObject.SetActive(true);

            // The result must be a MagnetChip clone rather than the template itself, active in the
            // hierarchy and carrying the pool's asset id.
            Entity chip = content.Create<Entity>(AssetConstants.ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP, true);
            Assert.IsType<MagnetChip>(chip);
            Assert.NotSame(template, chip);
            Assert.True(chip.gameObject.activeInHierarchy);
            Assert.Equal(AssetConstants.ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP, chip.AssetId);
            Assert.Same(chip.GetComponent<SpriteRenderer>(), chip.GetSpriteRenderer(0));

            // Giving the chip back deactivates it rather than destroying it, and the next Create
            // for the same id returns that very object, which shows that the pool reuses it.
            content.Destroy(chip, true);
            Assert.False(chip.gameObject.activeSelf);
            Assert.Same(chip, content.Create<Entity>(AssetConstants.ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP, true));
        }

        [Fact]
        public void NextLevelReplacesItsMetadataPlaceholdersByTheEntitiesTheyName()
        {
            // The level asset is a Metadata tree under the shelf's holder: the root names the
            // level prefab and has version 3, and one child names the customers gameplay with a
            // move limit of 18.
            var levelAsset = new GameObject("Level001");
            levelAsset.transform.SetParent(m_shelf.Holder, false);
            Metadata levelMetadata = levelAsset.AddComponent<Metadata>();
            levelMetadata.Id = AssetConstants.ASSET_ID_PREFABS_LEVEL;
            levelMetadata.Bundle.SetValue(LevelUtility.VERSION_KEY, 3);
            var gameplayPlaceholder = new GameObject("Gameplay");
            gameplayPlaceholder.transform.SetParent(levelAsset.transform, false);
            gameplayPlaceholder.transform.localPosition = new Vector3(0f, 3f, 0f);
            Metadata gameplayMetadata = gameplayPlaceholder.AddComponent<Metadata>();
            gameplayMetadata.Id = AssetConstants.ASSET_ID_PREFABS_GAMEPLAYS_CUSTOMERS_GAMEPLAY;
            GameplayUtility.SetHasMoveLimit(gameplayMetadata.Bundle, true);
            GameplayUtility.SetMoveLimit(gameplayMetadata.Bundle, 18);
            Level level = m_shelf.Prefab<Level>(AssetConstants.ASSET_ID_PREFABS_LEVEL);
            Prefabs.Set(level, "m_globalSettings", ScriptableObject.CreateInstance<GlobalSettings>());
            m_shelf.Prefab<CustomersGameplay>(AssetConstants.ASSET_ID_PREFABS_GAMEPLAYS_CUSTOMERS_GAMEPLAY);
            Prefabs.Bake(m_shelf.Prefab<LoadingPanel>(AssetUtility.GetAssetId<LoadingPanel>()));
            DefaultGameServiceProvider game = Services(PackList(Pack("Pack001", LevelInfo("Level001", null, levelAsset))));

            // The level only appears after several frames, so the loop steps up to 150 frames and
            // checks for a Level after each one.
            game.DoTransitionFromGameToGame("Level001");
            Level created = null;
            for (int i = 0; i < 150 && created == null; i++)
            {
                Step();
                created = Object.FindObjectOfType<Level>();
            }

            Assert.NotNull(created);
            Assert.Equal("Level001", game.CurrentLevelId);
            Assert.Equal(AssetConstants.ASSET_ID_PREFABS_LEVEL, created.AssetId);
            Assert.Equal(3, created.Version);
            // No Metadata placeholder may remain in the scene once the level has replaced each one
            // with the entity it names.
            Assert.Empty(Object.FindObjectsOfType<Metadata>());
            Gameplay gameplay = created.Gameplay;
            Assert.IsType<CustomersGameplay>(gameplay);
            Assert.Equal(AssetConstants.ASSET_ID_PREFABS_GAMEPLAYS_CUSTOMERS_GAMEPLAY, gameplay.AssetId);
            Assert.Same(created.transform, gameplay.transform.parent);
            // The gameplay keeps its placeholder's offset of (0, 3, 0) below the new level.
            Assert.Equal(new Vector3(0f, 3f, 0f), gameplay.transform.position);
            // The move limit of 18 written in the placeholder's bundle becomes the maximum of the
            // moves counter.
            Assert.Equal(18, gameplay.MovesCounter.MaxValue);
        }

        /// <summary>
        /// The service container of the boot scene, with the providers the level transition calls.
        /// </summary>
        private DefaultGameServiceProvider Services(PackInfoList _packs)
        {
            // The container stays inactive while the pack list is set, every provider is
            // registered with the global locator and Bake runs; it is activated only at the end.
            var container = new GameObject("Services");
            container.SetActive(false);
            m_shelf.Content(container.AddComponent<DefaultContentServiceProvider>());
            var game = container.AddComponent<DefaultGameServiceProvider>();
            Prefabs.Set(game, "m_packInfoList", _packs);
            container.AddComponent<DefaultEventServiceProvider>();
            container.AddComponent<DefaultLocalizationServiceProvider>();
            container.AddComponent<DefaultProfileServiceProvider>();
            container.AddComponent<DefaultUIServiceProvider>();
            foreach (Game.Services.IServiceProvider provider in container.GetComponents<Game.Services.IServiceProvider>())
            {
                Singleton<ServiceLocator>.Instance.Register(provider);
            }
            Prefabs.Bake(container);
            container.SetActive(true);
            return game;
        }
    }
}
