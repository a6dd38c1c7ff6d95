/*
 * String ids for tutorials: a FirstLevel id plus LevelNNNTutorial ids with a three-digit,
 * zero-padded level number.
 */
namespace Game
{
    /// <summary>
    /// Константы программы обучения.
    /// </summary>
    public static class TutorialConstants
    {
        public const string FIRST_LEVEL_TUTORIAL_ID = "FirstLevel";
        public const string LEVEL_001_TUTORIAL_ID = "Level001Tutorial";
        public const string LEVEL_002_TUTORIAL_ID = "Level002Tutorial";
        public const string LEVEL_003_TUTORIAL_ID = "Level003Tutorial";
        public const string LEVEL_004_TUTORIAL_ID = "Level004Tutorial";
        public const string LEVEL_005_TUTORIAL_ID = "Level005Tutorial";
        public const string LEVEL_006_TUTORIAL_ID = "Level006Tutorial";
        public const string LEVEL_007_TUTORIAL_ID = "Level007Tutorial";
        public const string LEVEL_008_TUTORIAL_ID = "Level008Tutorial";
        public const string LEVEL_009_TUTORIAL_ID = "Level009Tutorial";
        /// <summary>
        /// Numbering runs 001 to 009 and then 011; each id is a fixed string, not built from a
        /// level number here.
        /// </summary>
        public const string LEVEL_011_TUTORIAL_ID = "Level011Tutorial";
    }
}
