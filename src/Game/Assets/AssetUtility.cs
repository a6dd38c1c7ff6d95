/*
 * Static lookups over string asset ids that are resource paths. A lazily built dictionary maps
 * each panel Entity type to its prefab path for GetAssetId<T>. The Is* methods classify an id by
 * exact string match against fixed lists, and GetAssetIdShortName strips the folder from a few
 * known ids. None of these methods load or touch assets; they only compare or return strings.
 */
using Game;
using Game.Chips;
using Game.Panels;
using System;
using System.Collections.Generic;

namespace Game.Assets
{
    public static class AssetUtility
    {
        /// <summary>
        /// Stays null until the first access through AssetIdDictionary, which fills it once for the
        /// rest of the app domain.
        /// </summary>
        private static Dictionary<Type, string> m_assetIdDictionary;

        private static Dictionary<Type, string> AssetIdDictionary
        {
            get
            {
                if (m_assetIdDictionary == null)
                {
                    // Keys are panel types and values are paths. A path need not sit under
                    // Prefabs/Panels or repeat the type name, as the TutorialPanel and
                    // CreditsPanel entries show, so a new panel needs its exact path added here.
                    m_assetIdDictionary = new Dictionary<Type, string>
                    {
                        {typeof(CustomersGameplayPanel), "Prefabs/Panels/CustomersGameplayPanel"},
                        {typeof(MessagePanel), "Prefabs/Panels/MessagePanel"},
                        {typeof(GoalPanel), "Prefabs/Panels/GoalPanel"},
                        {typeof(StartComicsPanel), "Prefabs/Panels/StartComicsPanel"},
						{typeof(BoostersShopPanel), "Prefabs/Panels/BoostersShopPanel"},
                        {typeof(CoinsShopPanel), "Prefabs/Panels/CoinsShopPanel"},
                        {typeof(HelpPanel), "Prefabs/Panels/HelpPanel"},
                        {typeof(FadePanel), "Prefabs/Panels/FadePanel"},
                        {typeof(LevelPanel), "Prefabs/Panels/LevelPanel"},
						{typeof(LevelExitPanel), "Prefabs/Panels/LevelExitPanel"},
						{typeof(LivesShopPanel), "Prefabs/Panels/LivesShopPanel"},
                        {typeof(LoadingPanel), "Prefabs/Panels/LoadingPanel"},
                        {typeof(LosePanel), "Prefabs/Panels/LosePanel"},
                        {typeof(MapPanel), "Prefabs/Panels/MapPanel"},
                        {typeof(NewProfilePanel), "Prefabs/Panels/NewProfilePanel"},
                        {typeof(OptionsPanel), "Prefabs/Panels/OptionsPanel"},
                        {typeof(ProfilesPanel), "Prefabs/Panels/ProfilesPanel"},
                        {typeof(PausePanel), "Prefabs/Panels/PausePanel"},
                        {typeof(SplashPanel), "Prefabs/Panels/SplashPanel"},
                        {typeof(StartLoadingPanel), "Prefabs/Panels/StartLoadingPanel"},
                        {typeof(RateAppVotePanel), "Prefabs/Panels/RateAppVotePanel"},
                        {typeof(RateAppFeedbackPanel), "Prefabs/Panels/RateAppFeedbackPanel"},
						{typeof(RewardPanel), "Prefabs/Panels/RewardPanel"},
						{typeof(WaitPanel), "Prefabs/Panels/WaitPanel"},
                        {typeof(WinPanel), "Prefabs/Panels/WinPanel"},
                        {typeof(FinishPanel), "Prefabs/Panels/FinishPanel"},
                        {typeof(CheatsPanel), "Prefabs/Panels/CheatsPanel"},

						{typeof(MapUIPanel), "Prefabs/Panels/MapUIPanel"},

						{typeof(CreditsPanel), "Prefabs/Panels/CreditPanel"},

						{typeof(TutorialPanel), "Tutorial/TutorialPanel"}
                    };
                }

                return m_assetIdDictionary;
            }
        }

        public static int GetPoints(Chip _chip)
        {
            // The chip argument is ignored, so every chip scores 1.
            return 1;
        }

        public static bool IsChip(string _assetId)
        {
            // A string switch compares exactly and case-sensitively, so a differently cased or
            // shortened id returns false; a null id matches no case and also returns false.
            switch (_assetId)
            {
                default:
                    return false;
                // Each of the six colours lists its Collector, DiagonalCrossBomb,
                // HorizontalLineBomb, Simple, SquareBomb and VerticalLineBomb ids, followed by the
                // colourless ones. A new chip prefab returns false until its id is listed here.
                case "Prefabs/Chips/BlueCollectorChip":
                case "Prefabs/Chips/BlueDiagonalCrossBombChip":
                case "Prefabs/Chips/BlueHorizontalLineBombChip":
                case "Prefabs/Chips/BlueSimpleChip":
                case "Prefabs/Chips/BlueSquareBombChip":
                case "Prefabs/Chips/BlueVerticalLineBombChip":
                case "Prefabs/Chips/BoxChip":
                case "Prefabs/Chips/GreenCollectorChip":
                case "Prefabs/Chips/GreenDiagonalCrossBombChip":
                case "Prefabs/Chips/GreenHorizontalLineBombChip":
                case "Prefabs/Chips/GreenSimpleChip":
                case "Prefabs/Chips/GreenSquareBombChip":
                case "Prefabs/Chips/GreenVerticalLineBombChip":
                case "Prefabs/Chips/MagnetChip":
                case "Prefabs/Chips/NeighborChip":
                case "Prefabs/Chips/OrangeCollectorChip":
                case "Prefabs/Chips/OrangeDiagonalCrossBombChip":
                case "Prefabs/Chips/OrangeHorizontalLineBombChip":
                case "Prefabs/Chips/OrangeSimpleChip":
                case "Prefabs/Chips/OrangeSquareBombChip":
                case "Prefabs/Chips/OrangeVerticalLineBombChip":
                case "Prefabs/Chips/PurpleCollectorChip":
                case "Prefabs/Chips/PurpleDiagonalCrossBombChip":
                case "Prefabs/Chips/PurpleHorizontalLineBombChip":
                case "Prefabs/Chips/PurpleSimpleChip":
                case "Prefabs/Chips/PurpleSquareBombChip":
                case "Prefabs/Chips/PurpleVerticalLineBombChip":
                case "Prefabs/Chips/RainbowChip":
                case "Prefabs/Chips/RedCollectorChip":
                case "Prefabs/Chips/RedDiagonalCrossBombChip":
                case "Prefabs/Chips/RedHorizontalLineBombChip":
                case "Prefabs/Chips/RedSimpleChip":
                case "Prefabs/Chips/RedSquareBombChip":
                case "Prefabs/Chips/RedVerticalLineBombChip":
                case "Prefabs/Chips/SplashChip":
                case "Prefabs/Chips/SprayChip":
                case "Prefabs/Chips/VesselChip":
                case "Prefabs/Chips/YellowCollectorChip":
                case "Prefabs/Chips/YellowDiagonalCrossBombChip":
                case "Prefabs/Chips/YellowHorizontalLineBombChip":
                case "Prefabs/Chips/YellowSimpleChip":
                case "Prefabs/Chips/YellowSquareBombChip":
                case "Prefabs/Chips/YellowVerticalLineBombChip":
                    return true;
            }
        }

        public static bool IsSlot(string _assetId)
        {
            switch (_assetId)
            {
                default:
                    return false;
                // Only these three slot ids count; any other id, including null, returns false.
                case "Prefabs/Slots/TeleportSlot":
                case "Prefabs/Slots/ConveyorSlot":
                case "Prefabs/Slots/SimpleSlot":
                    return true;
            }
        }

        public static bool IsSubstrate(string _assetId)
        {
            switch (_assetId)
            {
                default:
                    return false;
                // Only this one substrate id is recognised.
                case "Prefabs/Substrates/FluidSubstrate":
                    return true;
            }
        }

        public static string GetAssetIdShortName(string _assetId)
        {
            // Returns the last path segment, but only for the ids listed.
            // 'Prefabs/Chips/RedSimpleChip' gives 'RedSimpleChip', while
            // 'Prefabs/Chips/RedSquareBombChip', unknown ids and null all fall through to
            // string.Empty. An empty result therefore does not mean the id itself was empty.
            switch (_assetId)
            {
                case "Prefabs/Chips/BlueSimpleChip":
                    return "BlueSimpleChip";

                case "Prefabs/Chips/GreenSimpleChip":
                    return "GreenSimpleChip";

                case "Prefabs/Chips/OrangeSimpleChip":
                    return "OrangeSimpleChip";

                case "Prefabs/Chips/PurpleSimpleChip":
                    return "PurpleSimpleChip";

                case "Prefabs/Chips/RedSimpleChip":
                    return "RedSimpleChip";

                case "Prefabs/Chips/YellowSimpleChip":
                    return "YellowSimpleChip";

                case "Prefabs/Chips/NeighborChip":
                    return "NeighborChip";

                case "Prefabs/Chips/VesselChip":
                    return "VesselChip";

                case "Prefabs/Chips/SplashChip":
                    return "SplashChip";

                case "Prefabs/Fields/SquareField":
                    return "SquareField";

                case "Prefabs/Gameplays/CustomersGameplay":
                    return "CustomersGameplay";

                case "Prefabs/Level":
                    return "Level";
            }

            return string.Empty;
        }

        public static string GetAssetId<T>() where T : Entity
        {
            var type = typeof(T);
            // Indexing instead of TryGetValue means a type without an entry, such as an Entity
            // that is not a panel, throws KeyNotFoundException.
            var assetId = AssetIdDictionary[type];
            return assetId;
        }
    }
}
