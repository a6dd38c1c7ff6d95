/*
 * Holds compile-time string constants that name prefab assets. Each value is a slash-separated
 * path whose leading segments give the folder, such as Prefabs/Chips, Prefabs/Effects or
 * Prefabs/Panels. The class is static, with no methods or state, and the divider comments group
 * the constants by folder. Most constant names spell the path in upper snake case after ASSET_ID_,
 * with a few exceptions noted beside them. Because these are const, C# copies each value into the
 * code that uses it at compile time, so a changed path takes effect only after that code is
 * rebuilt.
 */
namespace Game
{
    /// <summary>
    /// Константы программы асинхронной загрузки ассетов.
    /// </summary>
    public static class AssetConstants
    {
        //================================
        // Chips
        //================================

        public const string ASSET_ID_PREFABS_CHIPS_BLUE_COLLECTOR_CHIP = "Prefabs/Chips/BlueCollectorChip";
        /// <summary>
        /// Every colour group lists the same six kinds in the same alphabetical order: collector,
        /// diagonal cross bomb, horizontal line bomb, simple, square bomb and vertical line bomb.
        /// Only the colour word at the start of the file name changes, so BlueSimpleChip and
        /// RedSimpleChip differ in just that word.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_BLUE_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/BlueDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_BLUE_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/BlueHorizontalLineBombChip";
        /// <summary>
        /// In each colour group, the simple chip is the one kind whose file name has no bomb shape
        /// or collector word.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_BLUE_SIMPLE_CHIP = "Prefabs/Chips/BlueSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_BLUE_SQUARE_BOMB_CHIP = "Prefabs/Chips/BlueSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_BLUE_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/BlueVerticalLineBombChip";
        
        /// <summary>
        /// The whole chip list is sorted by file name, so the colourless Box chip sits between the
        /// Blue and Green groups. Magnet, Neighbor, Rainbow, Splash, Spray and Vessel fall between
        /// the colour groups in the same way.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_BOX_CHIP = "Prefabs/Chips/BoxChip";
        
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_COLLECTOR_CHIP = "Prefabs/Chips/GreenCollectorChip";
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/GreenDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/GreenHorizontalLineBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_SIMPLE_CHIP = "Prefabs/Chips/GreenSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_SQUARE_BOMB_CHIP = "Prefabs/Chips/GreenSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_GREEN_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/GreenVerticalLineBombChip";
        
        /// <summary>
        /// The audio constants hold Chips/MagnetChip and Chips/NeighborChip with the same file
        /// names, but those are sound ids without the Prefabs folder, not these prefab paths.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_MAGNET_CHIP = "Prefabs/Chips/MagnetChip";
        public const string ASSET_ID_PREFABS_CHIPS_NEIGHBOR_CHIP = "Prefabs/Chips/NeighborChip";
        
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_COLLECTOR_CHIP = "Prefabs/Chips/OrangeCollectorChip";
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/OrangeDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/OrangeHorizontalLineBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_SIMPLE_CHIP = "Prefabs/Chips/OrangeSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_SQUARE_BOMB_CHIP = "Prefabs/Chips/OrangeSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_ORANGE_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/OrangeVerticalLineBombChip";
        
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_COLLECTOR_CHIP = "Prefabs/Chips/PurpleCollectorChip";
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/PurpleDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/PurpleHorizontalLineBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_SIMPLE_CHIP = "Prefabs/Chips/PurpleSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_SQUARE_BOMB_CHIP = "Prefabs/Chips/PurpleSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_PURPLE_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/PurpleVerticalLineBombChip";
        
        /// <summary>
        /// The Rainbow chip is a single colourless prefab, placed between the Purple and Red groups
        /// by the sort order.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_RAINBOW_CHIP = "Prefabs/Chips/RainbowChip";
        
        public const string ASSET_ID_PREFABS_CHIPS_RED_COLLECTOR_CHIP = "Prefabs/Chips/RedCollectorChip";
        public const string ASSET_ID_PREFABS_CHIPS_RED_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/RedDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_RED_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/RedHorizontalLineBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_RED_SIMPLE_CHIP = "Prefabs/Chips/RedSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_RED_SQUARE_BOMB_CHIP = "Prefabs/Chips/RedSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_RED_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/RedVerticalLineBombChip";
        
        /// <summary>
        /// Splash, Spray and Vessel close the colourless chips; only the Yellow group comes after
        /// them.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_SPLASH_CHIP = "Prefabs/Chips/SplashChip";
        public const string ASSET_ID_PREFABS_CHIPS_SPRAY_CHIP = "Prefabs/Chips/SprayChip";
        public const string ASSET_ID_PREFABS_CHIPS_VESSEL_CHIP = "Prefabs/Chips/VesselChip";
        
        /// <summary>
        /// Yellow is the last colour group and holds the last chip entries in the list.
        /// </summary>
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_COLLECTOR_CHIP = "Prefabs/Chips/YellowCollectorChip";
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_DIAGONAL_CROSS_BOMB_CHIP = "Prefabs/Chips/YellowDiagonalCrossBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_HORIZONTAL_LINE_BOMB_CHIP = "Prefabs/Chips/YellowHorizontalLineBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_SIMPLE_CHIP = "Prefabs/Chips/YellowSimpleChip";
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_SQUARE_BOMB_CHIP = "Prefabs/Chips/YellowSquareBombChip";
        public const string ASSET_ID_PREFABS_CHIPS_YELLOW_VERTICAL_LINE_BOMB_CHIP = "Prefabs/Chips/YellowVerticalLineBombChip";

        //================================
        // Effects
        //================================

        public const string ASSET_ID_PREFABS_EFFECTS_BIG_BOOM_EFFECT = "Prefabs/Effects/BigBoomEffect";
        /// <summary>
        /// Effect prefabs live in Prefabs/Effects. This group is sorted only up to Wave, and
        /// FadeOut and Scale come after it.
        /// </summary>
        public const string ASSET_ID_PREFABS_EFFECTS_BOOM_EFFECT = "Prefabs/Effects/BoomEffect";
        public const string ASSET_ID_PREFABS_EFFECTS_CUSTOMER_ORDER_EFFECT = "Prefabs/Effects/CustomerOrderEffect";
        /// <summary>
        /// The constant name ends in _EFFECT but the path ends in GameplayTextFactor with no Effect
        /// suffix, so the path can't be derived from the name by rule.
        /// </summary>
        public const string ASSET_ID_PREFABS_EFFECTS_GAMEPLAY_TEXT_FACTOR_EFFECT = "Prefabs/Effects/GameplayTextFactor";
        public const string ASSET_ID_PREFABS_EFFECTS_NO_MOVES_LEFT_EFFECT = "Prefabs/Effects/NoMovesLeftEffect";
        public const string ASSET_ID_PREFABS_EFFECTS_RISING_TEXT_EFFECT = "Prefabs/Effects/RisingTextEffect";
        public const string ASSET_ID_PREFABS_EFFECTS_SMOKE_EFFECT = "Prefabs/Effects/SmokeEffect";
        public const string ASSET_ID_PREFABS_EFFECTS_WAVE_EFFECT = "Prefabs/Effects/WaveEffect";
        /// <summary>
        /// The name writes FADEOUT as one word while the path spells FadeOutEffect with a capital
        /// O.
        /// </summary>
        public const string ASSET_ID_PREFABS_EFFECTS_FADEOUT_EFFECT = "Prefabs/Effects/FadeOutEffect";
        public const string ASSET_ID_PREFABS_EFFECTS_SCALE_EFFECT = "Prefabs/Effects/ScaleEffect";


        //================================
        // Fields
        //================================

        public const string ASSET_ID_PREFABS_FIELDS_SQUARE_FIELD = "Prefabs/Fields/SquareField";

        //================================
        // Gameplays
        //================================

        public const string ASSET_ID_PREFABS_GAMEPLAYS_CUSTOMER = "Prefabs/Gameplays/Customer";
        /// <summary>
        /// Gameplays has two prefabs, a single Customer and the CustomersGameplay; a
        /// CustomersGameplayPanel with a similar name lives under Prefabs/Panels below.
        /// </summary>
        public const string ASSET_ID_PREFABS_GAMEPLAYS_CUSTOMERS_GAMEPLAY = "Prefabs/Gameplays/CustomersGameplay";

        //================================
        // Panels
        //================================

        public const string ASSET_ID_PREFABS_LEVEL = "Prefabs/Level";
        /// <summary>
        /// The panel entries from here point into Prefabs/Panels. ASSET_ID_PREFABS_LEVEL just above
        /// sits under the Panels heading, but its path is Prefabs/Level, outside that folder.
        /// </summary>
        public const string ASSET_ID_PREFABS_PANELS_BOOSTERS_SHOP_PANEL = "Prefabs/Panels/BoostersShopPanel";
        public const string ASSET_ID_PREFABS_PANELS_COINS_SHOP_PANEL = "Prefabs/Panels/CoinsShopPanel";
        /// <summary>
        /// StartComicsPanel breaks the alphabetical run of panel names from BoostersShop to Win;
        /// the declaration order of const fields has no effect at run time.
        /// </summary>
        public const string ASSET_ID_PREFABS_PANELS_START_COMICS_PANEL = "Prefabs/Panels/StartComicsPanel";
        public const string ASSET_ID_PREFABS_PANELS_CUSTOMERS_GAMEPLAY_PANEL = "Prefabs/Panels/CustomersGameplayPanel";
        public const string ASSET_ID_PREFABS_PANELS_FADE_PANEL = "Prefabs/Panels/FadePanel";
        public const string ASSET_ID_PREFABS_PANELS_GOAL_PANEL = "Prefabs/Panels/GoalPanel";
        public const string ASSET_ID_PREFABS_PANELS_HELP_PANEL = "Prefabs/Panels/HelpPanel";
        public const string ASSET_ID_PREFABS_PANELS_LEVEL_PANEL = "Prefabs/Panels/LevelPanel";
        public const string ASSET_ID_PREFABS_PANELS_LEVEL_EXIT_PANEL = "Prefabs/Panels/LevelExitPanel";
        public const string ASSET_ID_PREFABS_PANELS_LIVES_SHOP_PANEL = "Prefabs/Panels/LivesShopPanel";
        public const string ASSET_ID_PREFABS_PANELS_LOADING_PANEL = "Prefabs/Panels/LoadingPanel";
        public const string ASSET_ID_PREFABS_PANELS_LOSE_PANEL = "Prefabs/Panels/LosePanel";
        public const string ASSET_ID_PREFABS_PANELS_MAP_PANEL = "Prefabs/Panels/MapPanel";
        public const string ASSET_ID_PREFABS_PANELS_MESSAGE_PANEL = "Prefabs/Panels/MessagePanel";
        public const string ASSET_ID_PREFABS_PANELS_NEW_PROFILE_PANEL = "Prefabs/Panels/NewProfilePanel";
        public const string ASSET_ID_PREFABS_PANELS_OPTIONS_PANEL = "Prefabs/Panels/OptionsPanel";
        public const string ASSET_ID_PREFABS_PANELS_PAUSE_PANEL = "Prefabs/Panels/PausePanel";
        public const string ASSET_ID_PREFABS_PANELS_PROFILES_PANEL = "Prefabs/Panels/ProfilesPanel";
        /// <summary>
        /// Three separate rate-app prefabs share the RateApp prefix: Feedback, Stars and Vote.
        /// </summary>
        public const string ASSET_ID_PREFABS_PANELS_RATE_APP_FEEDBACK_PANEL = "Prefabs/Panels/RateAppFeedbackPanel";
        public const string ASSET_ID_PREFABS_PANELS_RATE_APP_STARS_PANEL = "Prefabs/Panels/RateAppStarsPanel";
        public const string ASSET_ID_PREFABS_PANELS_RATE_APP_VOTE_PANEL = "Prefabs/Panels/RateAppVotePanel";
        public const string ASSET_ID_PREFABS_PANELS_REWARD_PANEL = "Prefabs/Panels/RewardPanel";
        /// <summary>
        /// SplashPanel and the Splash chip share a word but are different prefabs in different
        /// folders.
        /// </summary>
        public const string ASSET_ID_PREFABS_PANELS_SPLASH_PANEL = "Prefabs/Panels/SplashPanel";
        public const string ASSET_ID_PREFABS_PANELS_START_LOADING_PANEL = "Prefabs/Panels/StartLoadingPanel";
        /// <summary>
        /// TutorialFadePanel is under Prefabs/Panels, while ASSET_ID_PREFABS_TUTORIAL_PANEL below
        /// uses Tutorial/TutorialPanel with no Prefabs segment.
        /// </summary>
        public const string ASSET_ID_PREFABS_PANELS_TUTORIAL_FADE_PANEL = "Prefabs/Panels/TutorialFadePanel";
        public const string ASSET_ID_PREFABS_PANELS_WAIT_PANEL = "Prefabs/Panels/WaitPanel";
        public const string ASSET_ID_PREFABS_PANELS_WIN_PANEL = "Prefabs/Panels/WinPanel";        
        /// <summary>
        /// The last four panel constants, FINISH, CHEATS, MAPUI and CREDIT, drop the PANELS_ part
        /// from their names, yet their paths are still under Prefabs/Panels.
        /// </summary>
        public const string ASSET_ID_PREFABS_FINISH_PANEL = "Prefabs/Panels/FinishPanel";
        public const string ASSET_ID_PREFABS_CHEATS_PANEL = "Prefabs/Panels/CheatsPanel";
        /// <summary>
        /// MapUIPanel is a separate prefab from MapPanel above.
        /// </summary>
        public const string ASSET_ID_PREFABS_MAPUI_PANEL = "Prefabs/Panels/MapUIPanel";
        public const string ASSET_ID_PREFABS_CREDIT_PANEL = "Prefabs/Panels/CreditPanel";

        //================================
        // Tutorial
        //================================

        public const string ASSET_ID_PREFABS_TUTORIAL_PANEL = "Tutorial/TutorialPanel";

        //================================
        // Slots
        //================================

        public const string ASSET_ID_PREFABS_SLOTS_TELEPORT_SLOT = "Prefabs/Slots/TeleportSlot";
        /// <summary>
        /// Slot prefabs are teleport, conveyor and simple. The ConveyorSlot0 to ConveyorSlot2
        /// entries in the audio constants are sound ids, not these paths.
        /// </summary>
        public const string ASSET_ID_PREFABS_SLOTS_CONVEYOR_SLOT = "Prefabs/Slots/ConveyorSlot";
        public const string ASSET_ID_PREFABS_SLOTS_SIMPLE_SLOT = "Prefabs/Slots/SimpleSlot";

        //================================
        // Substrates
        //================================

        public const string ASSET_ID_PREFABS_SUBSTRATES_FLUID_SUBSTRATE = "Prefabs/Substrates/FluidSubstrate";
    }
}
