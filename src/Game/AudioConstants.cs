/*
 * Holds compile-time string ids for sounds, each a folder word (Chips, Gameplays or Slots)
 * followed by a clip name, with no Prefabs prefix. Several sounds come in numbered sets, such as
 * BombChip0 to BombChip2 and ChipsMatch0 to ChipsMatch2. The digit is only part of each string,
 * and this static class has no code that chooses between variants.
 */
namespace Game
{
    /// <summary>
    /// Константы программы проигрывания аудио.
    /// </summary>
    public static class AudioConstants
    {
        //================================
        // Chips
        //================================

        public const string ID_CHIPS_BOMB_CHIP_0 = "Chips/BombChip0";
        /// <summary>
        /// The bomb, match, order progress and conveyor sets run 0 to 2, while the box, collector
        /// and order complete sets have two each, 0 and 1.
        /// </summary>
        public const string ID_CHIPS_BOMB_CHIP_1 = "Chips/BombChip1";
        public const string ID_CHIPS_BOMB_CHIP_2 = "Chips/BombChip2";
        public const string ID_CHIPS_BOX_CHIP_0 = "Chips/BoxChip0";
        public const string ID_CHIPS_BOX_CHIP_1 = "Chips/BoxChip1";
        public const string ID_CHIPS_CHIPS_COLLIDE = "Chips/ChipsCollide";
        public const string ID_CHIPS_CHIPS_MATCH_0 = "Chips/ChipsMatch0";
        public const string ID_CHIPS_CHIPS_MATCH_1 = "Chips/ChipsMatch1";
        public const string ID_CHIPS_CHIPS_MATCH_2 = "Chips/ChipsMatch2";
        public const string ID_CHIPS_CHIPS_TRANSFORM = "Chips/ChipsTransform";
        public const string ID_CHIPS_COLLECTOR_CHIP_0 = "Chips/CollectorChip0";
        public const string ID_CHIPS_COLLECTOR_CHIP_1 = "Chips/CollectorChip1";
        public const string ID_CHIPS_MAGNET_CHIP = "Chips/MagnetChip";
        public const string ID_CHIPS_NEIGHBOR_CHIP = "Chips/NeighborChip";
        public const string ID_CHIPS_SPRAY_CHIP = "Chips/SprayChip";
        public const string ID_CHIPS_VESSEL_CHIP = "Chips/VesselChip";
        public const string ID_CHIPS_RAINBOW_CHIP = "Chips/RainbowChip";

        //================================
        // Gameplays
        //================================

        public const string ID_GAMEPLAYS_ORDER_COMPLETE_0 = "Gameplays/OrderComplete0";
        public const string ID_GAMEPLAYS_ORDER_COMPLETE_1 = "Gameplays/OrderComplete1";
        public const string ID_GAMEPLAYS_ORDER_PROGRESS_0 = "Gameplays/OrderProgress0";
        public const string ID_GAMEPLAYS_ORDER_PROGRESS_1 = "Gameplays/OrderProgress1";
        public const string ID_GAMEPLAYS_ORDER_PROGRESS_2 = "Gameplays/OrderProgress2";
        /// <summary>
        /// The receive id is spelled OrderRecieve in both the constant name and the string value.
        /// </summary>
        public const string ID_GAMEPLAYS_ORDER_RECIEVE = "Gameplays/OrderRecieve";

        //================================
        // Slots
        //================================

        public const string ID_SLOTS_CONVEYOR_SLOT_0 = "Slots/ConveyorSlot0";
        /// <summary>
        /// The conveyor slot sounds form a three-variant set like the bomb sounds, numbered 0 to 2.
        /// </summary>
        public const string ID_SLOTS_CONVEYOR_SLOT_1 = "Slots/ConveyorSlot1";
        public const string ID_SLOTS_CONVEYOR_SLOT_2 = "Slots/ConveyorSlot2";
    }
}
