/*
 * Int bounds for lives 0 to 5, coins 0 to int.MaxValue and stars 0 to 3.
 */
namespace Game
{
    /// <summary>
    /// Константы программы управления профилем.
    /// </summary>
    public static class ProfileConstants
    {
        public const int LIVES_MIN = 0;
        public const int LIVES_MAX = 5;
        public const int COINS_MIN = 0;
        public const int COINS_MAX = int.MaxValue;
        public const int STARS_MIN = 0;
        public const int STARS_MAX = 3;
    }
}
