/*
 * Builds in code a complete playable setup for the scene tests: a camera, every prefab a level
 * asks the content service for, a level asset made of Metadata placeholders, a two-level pack and
 * the service providers with their settings. The constructor builds the prefabs first, then the
 * level asset and the pack, bakes the shelf's holder, and only then builds the services, which
 * become active last. Shared settings assets (GlobalSettings, LevelSettings, chip settings,
 * continue price and time) are created once as fields and handed to every prefab and provider that
 * uses them, so a test that changes one changes it for all of them. Static helpers turn a field
 * cell into a screen point and a level number into an asset id.
 */
using System.Collections.Generic;
using Framework.Types;
using Game.Audio;
using Game.Boosters;
using Game.Chips;
using Game.Data;
using Game.Effects;
using Game.Fields;
using Game.Gameplays;
using Game.Levels;
using Game.Panels;
using Game.Profiles;
using Game.Services;
using Game.Settings;
using Game.Slots;
using UnityEngine;
using UnityEngine.UI;
using static Game.Host.Prefabs;
using static Game.Tests.PrefabShelf;
using AudioClipInfo = Game.NEW.Data.AudioClipInfo;

namespace Game.Tests
{
    /// <summary>
    /// The smallest scene that runs a level: the service providers with their settings assets, and
    /// the prefabs the level's code asks the content service for (level, field, slot, chips,
    /// gameplay, effects, panels, the map), built in code the way the prefabs hold them. Level 1
    /// is built from rows of chip letters, top row first, and level 2 is the same; the map's other
    /// levels are only listed.
    /// </summary>
    internal sealed class PlayScene
    {
        public const string LEVEL1 = "Levels/Level001";
        public const string LEVEL2 = "Levels/Level002";
        private const string LEVEL_ID_FORMAT = "Levels/Level{0:D3}";

        /// <summary>
        /// Maps the letters of a level row to chip asset ids; '.' leaves a cell empty. Upper-case
        /// letters name simple chips, 'h' a red horizontal line bomb and 'c' a red collector.
        /// </summary>
        private static readonly Dictionary<char, string> s_chips = new Dictionary<char, string>
        {
            { 'R', "Prefabs/Chips/RedSimpleChip" }, { 'G', "Prefabs/Chips/GreenSimpleChip" },
            { 'B', "Prefabs/Chips/BlueSimpleChip" }, { 'Y', "Prefabs/Chips/YellowSimpleChip" },
            { 'P', "Prefabs/Chips/PurpleSimpleChip" }, { 'O', "Prefabs/Chips/OrangeSimpleChip" },
            { 'h', "Prefabs/Chips/RedHorizontalLineBombChip" }, { 'c', "Prefabs/Chips/RedCollectorChip" },
        };

        public readonly PrefabShelf Shelf = new PrefabShelf();

        public readonly GlobalSettings GlobalSettings = ScriptableObject.CreateInstance<GlobalSettings>();
        public readonly LevelSettings LevelSettings = ScriptableObject.CreateInstance<LevelSettings>();
        private readonly ChipSettings m_chipSettings = ScriptableObject.CreateInstance<ChipSettings>();
        /// <summary>
        /// Continue price of 10 and 15 seconds to continue, exposed for tests and given to the lose
        /// panel.
        /// </summary>
        public readonly Int32Value ContinuePrice = Value<Int32Value>(10);
        public readonly SingleValue ContinueSeconds = Value<SingleValue>(15f);
        public readonly GameObject Services = new GameObject("Services");
        /// <summary>
        /// Game and Profile are set by BuildServices; Level1 is set by the constructor.
        /// </summary>
        public DefaultGameServiceProvider Game;
        public DefaultProfileServiceProvider Profile;
        public LevelInfo Level1;

        /// <param name="_rows">Level 1's chips, one letter a cell, top row first.</param>
        /// <param name="_moves">Level 1's move limit; none when 0.</param>
        /// <param name="_customer">Level 1's one customer: "chip asset id;min;max".</param>
        /// <param name="_booster">The level's booster and its free uses at start: "id;uses".</param>
        /// <param name="_seconds">Level 1's time limit; none when 0.</param>
        /// <param name="_refill">Whether the top row's slots generate chips.</param>
        public PlayScene(string[] _rows, int _moves, string _customer, string _booster = "firstBooster;1", float _seconds = 0f, bool _refill = true)
        {
            // A 500 by 500 screen, which CellOnScreen uses to turn world positions into screen
            // points.
            Screen.width = 500;
            Screen.height = 500;
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            // An orthographic camera placed on the negative z axis and tagged MainCamera, so
            // Camera.main finds it for the layout canvas.
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>().orthographic = true;

            // Prefabs come first because the level asset and the services refer to them by asset
            // id.
            BuildPrefabs();
            var levels = LevelChain(LEVEL_ID_FORMAT);
            // Level 1 gets the built asset; level 2 is given the same asset object, so both levels
            // play alike.
            Level1 = Set(levels[0], "m_levelAsset", LevelAsset(_rows, _moves, _seconds, _customer, _booster, _refill));
            Set(levels[1], "m_levelAsset", Level1.LevelAsset);
            var pack = Pack("Pack002", levels);
            // Both background ids name the sprite that BuildPrefabs adds to the shelf as
            // "Sprites/Background".
            Set(pack, "m_levelGameplayBackgroundAssetId", "Sprites/Background");
            Set(pack, "m_levelFieldBackgroundAssetId", "Sprites/Background");
            Set(Level1, "m_isAlwaysUnlocked", true);
            // Bake runs on the whole holder only once all prefabs and the level asset exist, and
            // before any service starts.
            Host.Prefabs.Bake(Shelf.Holder.gameObject);
            BuildServices(PackList(pack));
        }

        #region Services

        private void BuildServices(PackInfoList _packs)
        {
            // The services object stays inactive until every provider has been added, filled and
            // registered.
            Services.SetActive(false);
            var gameSettings = ScriptableObject.CreateInstance<GameSettings>();
            Set(gameSettings, "m_chipSettings", m_chipSettings);
            Set(gameSettings, "m_globalSettings", GlobalSettings);
            var stars = ScriptableObject.CreateInstance<StarsSettings>();
            // Move star thresholds of 0, 5 and 10 for the stars settings.
            Set(stars, "m_moveStarsThresholds", new[] { 0, 5, 10 });

            Shelf.Content(Services.AddComponent<DefaultContentServiceProvider>());
            Services.AddComponent<DefaultEventServiceProvider>();
            Services.AddComponent<DefaultLocalizationServiceProvider>();
            Set(Services.AddComponent<FakeStoreServiceProvider>(), "m_purchaseProductResult", false);
            Set(Services.AddComponent<FakeAdServiceProvider>(), "_settings", ScriptableObject.CreateInstance<AdsSettings>());
            Set(Services.AddComponent<DefaultAnalyticsServiceProvider>(), "_settings", ScriptableObject.CreateInstance<Cyvatix.UnityAnalytics.UnityAnalyticsSettings>());

            var profile = new Profile();
            // A new player starts with 5 more lives and 100 more coins than a default Profile has.
            profile.Lives = profile.Lives + 5;
            profile.Coins = profile.Coins + 100;
            Profile = Services.AddComponent<DefaultProfileServiceProvider>();
            Set(Profile, "m_newPlayerProfileSettings", Set(ScriptableObject.CreateInstance<DefaultProfileSettings>(), "m_profile", profile));

            Game = Services.AddComponent<DefaultGameServiceProvider>();
            Set(Game, "m_globalSettings", GlobalSettings);
            Set(Game, "m_gameSettings", gameSettings);
            Set(Game, "m_starsSettings", stars);
            Set(Game, "m_packInfoList", _packs);
            Set(Game, "m_mapAudioPlaylist", ScriptableObject.CreateInstance<AudioPlaylist>());
            Set(Game, "m_gameplayAudioPlaylist", ScriptableObject.CreateInstance<AudioPlaylist>());

            var audio = Services.AddComponent<DefaultAudioServiceProvider>();
            var player = Services.AddComponent<AudioPlayer>();
            Set(player, "m_audioSource", Services.GetComponent<AudioSource>());
            Set(audio, "m_audioPlayer", player);
            Set(audio, "m_audioMixer", new UnityEngine.Audio.AudioMixer());
            Set(audio, "m_audioSourceArray", new[] { Services.AddComponent<AudioSource>() });
            Set(audio, "m_globalSettings", GlobalSettings);

            // The layout's canvas uses the main camera, and Bake runs on the layout before the UI
            // provider gets it.
            var layout = UI("Layout", null).AddComponent<Layout>();
            layout.GetComponent<Canvas>().worldCamera = Camera.main;
            Host.Prefabs.Bake(layout.gameObject);
            Set(Services.AddComponent<DefaultUIServiceProvider>(), "m_layout", layout);
            Host.Prefabs.Bake(Services);

            var locator = Singleton<ServiceLocator>.Instance;
            // Each provider is registered under its interfaces with the global locator before the
            // services object becomes active.
            foreach (var service in Services.GetComponents<Game.Services.IServiceProvider>())
            {
                locator.Register(service);
            }
            Services.SetActive(true);
        }

        #endregion

        #region Level asset

        /// <summary>The level as its asset holds it: a tree of Metadata placeholders and cells.</summary>
        private GameObject LevelAsset(string[] _rows, int _moves, float _seconds, string _customer, string _booster, bool _refill)
        {
            // Root placeholder naming "Prefabs/Level", with random seed 7 and a single booster
            // entry such as "firstBooster;1".
            var level = Placeholder("Level", Shelf.Holder, "Prefabs/Level");
            level.Bundle.SetValue(LevelUtility.SEED_RANDOM_VALUE_KEY, 7);
            level.Bundle.SetValue(LevelUtility.BOOSTERS, new[] { _booster });
            // The column count comes from the first row, so every later row string must be at
            // least that long.
            int columns = _rows[0].Length;
            int rows = _rows.Length;
            var field = Placeholder("Field", level.transform, "Prefabs/Fields/SquareField");
            SquareFieldUtility.SetColumnCount(field.Bundle, columns);
            SquareFieldUtility.SetRowCount(field.Bundle, rows);
            // Generated chips come from four colours, each with weight 1, so all are equally
            // likely.
            FieldUtility.SetAvailableChipIdArray(field.Bundle, new[] { s_chips['G'], s_chips['B'], s_chips['P'], s_chips['O'] });
            FieldUtility.SetChipGenerationProbabilityArray(field.Bundle, new[] { 1f, 1f, 1f, 1f });
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    var cell = Node("Cell", field.transform).AddComponent<Cell>();
                    cell.Column = column;
                    cell.Row = row;
                    var slot = Placeholder("Slot", cell.transform, "Prefabs/Slots/SimpleSlot");
                    // Field rows count from the bottom, so the top row is rows - 1; only its slots
                    // generate chips, and only when _refill is true.
                    SlotUtility.SetCanGenerateChip(slot.Bundle, _refill && row == rows - 1);
                    SlotUtility.SetCanKeepChip(slot.Bundle, true);
                    // Rows are given top first, so field row r reads _rows[rows - 1 - r]: with
                    // three rows, row 0 reads the last string.
                    char letter = _rows[rows - 1 - row][column];
                    if (letter != '.')
                    {
                        // A letter that is neither '.' nor a key of s_chips makes the dictionary
                        // throw KeyNotFoundException.
                        Placeholder("Chip", slot.transform, s_chips[letter]);
                    }
                }
            }
            var gameplay = Placeholder("Gameplay", level.transform, "Prefabs/Gameplays/CustomersGameplay");
            // A move count of 0 turns the move limit off, and 0 seconds likewise turns the time
            // limit off.
            GameplayUtility.SetHasMoveLimit(gameplay.Bundle, _moves > 0);
            GameplayUtility.SetMoveLimit(gameplay.Bundle, _moves);
            GameplayUtility.SetHasTimeLimit(gameplay.Bundle, _seconds > 0f);
            GameplayUtility.SetTimeLimit(gameplay.Bundle, _seconds);
            // A single customer entry in the form "chip asset id;min;max".
            gameplay.Bundle.SetValue("CustomerInfoList", new[] { _customer });
            return level.gameObject;
        }

        private static Metadata Placeholder(string _name, Transform _parent, string _assetId)
        {
            // An empty GameObject under the given parent whose Metadata names the asset that
            // replaces it when the level is built.
            var metadata = Node(_name, _parent).AddComponent<Metadata>();
            metadata.Id = _assetId;
            return metadata;
        }

        #endregion

        #region Prefabs

        private void BuildPrefabs()
        {
            var level = Shelf.Prefab<Level>("Prefabs/Level");
            Set(level, "m_levelSettings", LevelSettings);
            Set(level, "m_globalSettings", GlobalSettings);
            Set(level, "m_winAudioClipInfo", Clip());
            Set(level, "m_loseAudioClipInfo", Clip());

            var field = Shelf.Prefab<SquareField>("Prefabs/Fields/SquareField");
            Renderers(field);
            // Eight fresh sprites for the field's sprite array.
            var sprites = new Sprite[8];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = NewSprite();
            }
            Set(field, "m_spriteArray", sprites);
            Set(field, "m_fieldSettings", ScriptableObject.CreateInstance<FieldSettings>());
            var matches = ScriptableObject.CreateInstance<SquareFieldMatchTemplateList>();
            // Match templates: offsets (1,0),(2,0) make three in a row horizontally, and
            // (0,1),(0,2) make three vertically.
            matches.Add(Template(null, 1, 0, 2, 0));
            matches.Add(Template(null, 0, 1, 0, 2));
            Set(field, "m_matchInfoList", matches);
            var figures = ScriptableObject.CreateInstance<SquareFieldMatchTemplateList>();
            // Figure templates of four in a line name a line-bomb chip id that contains a {0}
            // slot.
            figures.Add(Template("{0}HorizontalLineBombChip", 1, 0, 2, 0, 3, 0));
            figures.Add(Template("{0}VerticalLineBombChip", 0, 1, 0, 2, 0, 3));
            Set(field, "m_figureInfoList", figures);
            Set(field, "m_fillAudioClipInfo", Clip());
            Set(field, "m_shuffleAudioClipInfo", Clip());
            Set(field, "m_hint", Set(new Hint(), "m_chipSettings", m_chipSettings));
            // The hint reads the chip settings, and its timer has a maximum value of 5.
            Set(field, "m_hintTimer", Set(new Timer(), "m_maxValue", 5f));

            Shelf.Prefab<CustomersGameplay>("Prefabs/Gameplays/CustomersGameplay");
            Shelf.Prefab<Customer>("Prefabs/Gameplays/Customer");
            Shelf.Prefab<SimpleSlot>("Prefabs/Slots/SimpleSlot");
            Shelf.Prefab<TeleportSlot>("Prefabs/Slots/TeleportSlot");
            // Six colours times five chip kinds give 30 chip prefabs, each with an id such as
            // "Prefabs/Chips/RedSimpleChip".
            foreach (EColor color in new[] { EColor.Red, EColor.Green, EColor.Blue, EColor.Yellow, EColor.Purple, EColor.Orange })
            {
                Chip<SimpleChip>(color);
                Chip<HorizontalLineBombChip>(color);
                Chip<VerticalLineBombChip>(color);
                Chip<DiagonalCrossBombChip>(color);
                Chip<SquareBombChip>(color);
            }
            // The collector turns yellow chips into yellow line bombs.
            var collector = Chip<CollectorChip>(EColor.Red);
            var collectorSettings = Set(ScriptableObject.CreateInstance<CollectorChipSettings>(), "m_globalSettings", GlobalSettings);
            // The collector accepts yellow simple chips and generates yellow horizontal line
            // bombs; it is built in red, which matches the id s_chips gives 'c'.
            Set(collector, "m_collectorChipSettings", Set(collectorSettings, "m_suitableChipAssetIdList", new List<string> { s_chips['Y'] }));
            Set(collector, "m_generatedChipAssetId", "Prefabs/Chips/YellowHorizontalLineBombChip");
            Set(collector, "m_spriteArray", new Sprite[0]);
            Renderers(Shelf.Prefab<WaveEffect>("Prefabs/Effects/WaveEffect"));
            Renderers(Shelf.Prefab<ScaleEffect>("Prefabs/Effects/ScaleEffect"));
            Renderers(Shelf.Prefab<FadeOutEffect>("Prefabs/Effects/FadeOutEffect"));
            Renderers(Shelf.Prefab<AnimatorEffect>("Prefabs/Effects/BoomEffect"));
            var order = Shelf.Prefab<CustomerOrderEffect>("Prefabs/Effects/CustomerOrderEffect");
            Renderers(order);
            // The order effect needs a particle system on a child named Trail.
            Set(order, "m_trailParticleSystem", Node("Trail", order.transform).AddComponent<ParticleSystem>());
            Shelf.Prefab<TextAnimatorEffect>("Prefabs/Effects/NoMovesLeftEffect").gameObject.AddComponent<Text>();
            Shelf.Add("Sprites/Background", NewSprite());

            BuildPanels();
        }

        private void BuildPanels()
        {
            Shelf.Panel<FadePanel>();
            Shelf.Panel<LoadingPanel>();
            Shelf.Panel<GoalPanel>();

            // The gameplay panel gets a 7 by 7 field mark, three customer marks, the blender with
            // its fluid, pointer and splash, the star images and the first booster button.
            var gameplay = Shelf.Panel<CustomersGameplayPanel>();
            Set(gameplay, "m_levelSettings", LevelSettings);
            Set(gameplay, "m_levelLoadedSound", Clip());
            Set(gameplay, "m_allOrdersCompleted", Clip());
            UI("FieldMark", gameplay.transform).AddComponent<FieldMark>().GetComponent<RectTransform>().sizeDelta = new Vector2(7f, 7f);
            var customers = Node("Customers", gameplay.transform);
            Set(gameplay, "m_customersArea", customers.transform);
            for (int i = 0; i < 3; i++)
            {
                Node("CustomerMark", customers.transform).AddComponent<CustomerMark>();
            }
            var blender = Node("Blender", gameplay.transform).AddComponent<Blender>();
            Set(blender, "m_animator", blender.GetComponent<Animator>());
            Set(blender, "m_progress", new Progress());
            Set(blender, "m_globalSettings", GlobalSettings);
            Set(blender, "m_blenderFluid", Set(new BlenderFluid(), "m_rectTransform", UI("Fluid", blender.transform).GetComponent<RectTransform>()));
            Set(blender, "m_blenderPointer", Set(new BlenderPointer(), "m_rectTransform", UI("Pointer", blender.transform).GetComponent<RectTransform>()));
            Set(blender, "m_blenderSplash", Set(new BlenderSplash(), "m_particleSystem", Node("Splash", blender.transform).AddComponent<ParticleSystem>()));
            Set(gameplay, "m_blender", blender);
            var stars = Node("BlenderStars", gameplay.transform).AddComponent<BlenderStar>();
            Set(stars, "m_star02", Node("Star2", stars.transform).AddComponent<Image>());
            Set(stars, "m_star03", Node("Star3", stars.transform).AddComponent<Image>());
            Set(gameplay, "m_blenderStars", stars);
            // The booster button for "firstBooster" is used manually and has a price value of 25.
            var booster = UI("FirstBooster", gameplay.transform).AddComponent<BoosterButton>();
            Set(booster, "m_boosterId", "firstBooster");
            Set(booster, "m_boosterMode", EBoosterMode.Manual);
            Set(booster, "m_price", Value<Int32Value>(25));
            Set(booster, "m_activateAudioClipInfo", Clip());
            Set(booster, "m_addButtonGameObject", Node("Add", booster.transform));
            Set(booster, "m_buttonCount", Node("Count", booster.transform));
            Set(gameplay, "m_firstBoosterButton", booster.GetComponent<Button>());
            Shelf.Map(GlobalSettings);
            var tutorial = Shelf.Panel<TutorialPanel>();
            // The tutorial panel's fields are filled by name with new child objects, images and
            // text.
            Set(tutorial, "_emotions", ScriptableObject.CreateInstance<Game.Tutorials.CharacterEmotionSettings>());
            Set(tutorial, "_dialog", UI("Dialog", tutorial.transform));
            Set(tutorial, "_dialogText", Node("Text", tutorial.transform).AddComponent<Text>());
            foreach (string field in new[] { "_ellyPointer", "_montyPointer" })
            {
                Set(tutorial, field, Node(field, tutorial.transform));
            }
            foreach (string field in new[] { "_ellyEmotion", "_montyEmotion", "_ellyBack", "_montyBack" })
            {
                Set(tutorial, field, Node(field, tutorial.transform).AddComponent<Image>());
            }
            Set(tutorial, "m_fadeInAreaTransform", UI("FadeIn", tutorial.transform).transform);
            Set(tutorial, "m_fadeOutArea", UI("FadeOutArea", Shelf.Holder));
            var shop = Shelf.Panel<BoostersShopPanel>();
            Set(shop, "m_bannerImage", Node("Banner", shop.transform).AddComponent<Image>());

            var win = Shelf.Panel<WinPanel>();
            // Each win button also carries PlaySoundOnClick; the final GetComponent brings back
            // the Button for the field.
            Set(win, "m_nextButton", Node("Next", win.transform).AddComponent<Button>().gameObject.AddComponent<PlaySoundOnClick>().GetComponent<Button>());
            Set(win, "m_restartButton", Node("Restart", win.transform).AddComponent<Button>().gameObject.AddComponent<PlaySoundOnClick>().GetComponent<Button>());
            Set(win, "m_scoreValueField", Node("Score", win.transform).AddComponent<Text>());
            var shower = Node("Stars", win.transform).AddComponent<StarsShower>();
            Set(shower, "m_WinPanel", win);
            Set(shower, "m_speedShow", 4f);
            // The stars shower has three star images, a show speed of 4 and a link back to its win
            // panel.
            Set(shower, "m_starsImages", new[] { Node("Star", shower.transform).AddComponent<Image>(), Node("Star", shower.transform).AddComponent<Image>(), Node("Star", shower.transform).AddComponent<Image>() });

            var lose = Shelf.Panel<LosePanel>();
            // The lose panel's four buttons, each filled by its field name.
            foreach (string button in new[] { "m_addCoinsButton", "m_closeButton", "m_continueButton", "m_restartButton" })
            {
                Set(lose, button, Node(button, lose.transform).AddComponent<Button>());
            }
            Set(lose, "m_coinsText", Node("Coins", lose.transform).AddComponent<Text>());
            // The lose panel shares the ContinueSeconds and ContinuePrice values that tests can
            // read.
            Set(lose, "m_continueTimeCount", ContinueSeconds);
            Set(lose, "m_continueTimePrice", ContinuePrice);
        }

        private T Chip<T>(EColor _color) where T : Chip
        {
            // The asset id joins colour and type name: EColor.Red with SimpleChip gives
            // "Prefabs/Chips/RedSimpleChip".
            var chip = Shelf.Prefab<T>(string.Format("Prefabs/Chips/{0}{1}", _color, typeof(T).Name));
            Renderers(chip);
            foreach (string flag in new[] { "m_canBlast", "m_canCombine", "m_canMatch", "m_canMove", "m_canReposition", "m_canSwap" })
            {
                Set(chip, flag, true);
            }
            Set(chip, "m_color", _color);
            // The group id is the colour's enum value, so chips of the same colour share a group.
            Set(chip, "m_groupId", (int)_color);
            // Simple chips are worth 10 points and every other kind 50.
            Set(chip, "m_points", Value<Int32Value>(typeof(T) == typeof(SimpleChip) ? 10 : 50));
            return chip;
        }

        private static void Renderers(Entity _entity)
        {
            // Reuses an existing SpriteRenderer or adds one, gives it a new sprite and makes it
            // the entity's only renderer.
            var renderer = _entity.GetComponent<SpriteRenderer>() ?? _entity.gameObject.AddComponent<SpriteRenderer>();
            renderer.sprite = NewSprite();
            Set(_entity, "m_spriteRendererList", new List<SpriteRenderer> { renderer });
        }

        /// <summary>A match or figure template: the offsets of the other cells from the first.</summary>
        private static SquareFieldMatchTemplate Template(string _targetChipId, params int[] _offsets)
        {
            var template = ScriptableObject.CreateInstance<SquareFieldMatchTemplate>();
            template.TargetChipId = _targetChipId;
            // Offsets are read in pairs, so 1, 0, 2, 0 gives the cells (1,0) and (2,0).
            for (int i = 0; i < _offsets.Length; i += 2)
            {
                template.DefaultOffsetCellTemplate.Add(_offsets[i], _offsets[i + 1]);
            }
            return template;
        }

        #endregion

        #region Helpers

        /// <summary>Level n's asset id: Levels/Level001 for the first.</summary>
        public static string LevelId(int _number)
        {
            // D3 pads to three digits: 1 gives "Levels/Level001" and 12 gives "Levels/Level012".
            return string.Format(LEVEL_ID_FORMAT, _number);
        }

        /// <summary>The screen point of a cell of the level's field (centred, one unit a cell).</summary>
        public static Vector3 CellOnScreen(SquareField _field, int _column, int _row)
        {
            // The cell's world centre, offset from the field's centre and scaled by the field's
            // lossy scale: with 5 columns at scale 1, column 0 lies at x = -2.
            Vector3 world = _field.transform.position + Vector3.Scale(_field.transform.lossyScale,
                new Vector3(_column - (_field.ColumnCount - 1) * 0.5f, _row - (_field.RowCount - 1) * 0.5f));
            // Maps world x and y from -5..5 onto 0..width and 0..height: x = -2 gives (-0.4 + 1) ×
            // 500 × 0.5 = 150.
            return new Vector3((world.x / 5f + 1f) * Screen.width * 0.5f, (world.y / 5f + 1f) * Screen.height * 0.5f);
        }

        private static AudioClipInfo Clip()
        {
            // A clip info holding a new, empty AudioClip.
            return Set(ScriptableObject.CreateInstance<AudioClipInfo>(), "m_audioClip", new AudioClip());
        }

        private static Sprite NewSprite()
        {
            // A 100 by 100 texture at 100 pixels per unit gives a sprite one world unit wide,
            // pivoted at its centre.
            return Sprite.Create(new Texture2D(100, 100, TextureFormat.ARGB32, false), new Rect(0f, 0f, 100f, 100f), Vector2.one * 0.5f, 100f);
        }

        private static T Value<T>(object _value) where T : ScriptableObject
        {
            // Creates the settings asset and sets its m_value field to the given value.
            return Set(ScriptableObject.CreateInstance<T>(), "m_value", _value);
        }

        private static GameObject Node(string _name, Transform _parent)
        {
            var node = new GameObject(_name);
            // Passing false keeps the node's local position, rotation and scale as they are under
            // the new parent.
            node.transform.SetParent(_parent, false);
            return node;
        }

        private static GameObject UI(string _name, Transform _parent)
        {
            var node = Node(_name, _parent);
            // UI nodes get a RectTransform so panels and canvases can size and place them.
            node.AddComponent<RectTransform>();
            return node;
        }


        #endregion
    }
}
