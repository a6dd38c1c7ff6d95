/*
 * Three booster id strings whose values equal the EBooster member names, so
 * EBooster.firstBooster.ToString() gives FIRST_BOOSTER_ID.
 */
namespace Game
{
    /// <summary>
    /// Константы программы управления бустерами.
    /// </summary>
    public static class BoosterConstants
    {
        public const string FIRST_BOOSTER_ID = "firstBooster";
        public const string SECOND_BOOSTER_ID = "secondBooster";
        public const string THIRD_BOOSTER_ID = "thirdBooster";
    }
}
