namespace Game
{
    /// <summary>
    /// Константы программы управления уровнем.
    /// </summary>
    public static class LevelConstants
    {
        /// <summary>
        /// Seconds before a hint timer runs out.
        /// </summary>
        public const float HINT_TIMER_DURATION = 10f;
    }
}
