namespace Game
{
    /// <summary>
    /// Константы программы управления фишками.
    /// </summary>
    public static class ChipConstants
    {
        /// <summary>
        /// Duration in seconds, shared by chip creation and the box chip special animation.
        /// </summary>
        public const float CHIP_CREATE_DURATION = 0.5f;
        public const float BOX_CHIP_SPECIAL_DURATION = 0.5f;
    }
}
