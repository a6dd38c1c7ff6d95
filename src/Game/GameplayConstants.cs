namespace Game
{
    /// <summary>
    /// Константы программы управления игровым процессом.
    /// </summary>
    public static class GameplayConstants
    {
        /// <summary>
        /// Order animation time in seconds is held between 0.4 and 1.6 around a velocity of 10
        /// units per second.
        /// </summary>
        public const float ANIMATION_CUSTOMER_ORDER_DURATION_MIN = 0.4f;
        public const float ANIMATION_CUSTOMER_ORDER_DURATION_MAX = 1.6f;
        public const float ANIMATION_CUSTOMER_ORDER_VELOCITY = 10f;
    }
}
