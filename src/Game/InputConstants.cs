namespace Game
{
    /// <summary>
    /// Константы программы управления пользовательским вводом.
    /// </summary>
    public static class InputConstants
    {
        /// <summary>
        /// A swipe shorter than 0.5 units does not count as a slide.
        /// </summary>
        public const float SLIDE_DISTANCE_MIN = 0.5f;
    }
}
