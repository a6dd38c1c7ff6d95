/*
 * Holds placeholder tokens, each a lower snake case name in curly braces, grouped by the panel
 * whose text uses them. This static class has no methods, so it only supplies the token strings.
 * Token text often differs from the constant name, and a text would contain the string value, not
 * the name.
 */
namespace Game
{
    /// <summary>
    /// Константы локализации.
    /// </summary>
    public static class LocalizationConstants
    {
        //================================
        // Options Panel
        //================================

        public const string OPTIONS_VERSION = "{options_version}";

        //================================
        // Gameplay Panel
        //================================

        public const string GAMEPLAY_MOVES_ELAPSED = "{gameplay_moves_elapsed}";
        /// <summary>
        /// Moves and time each get elapsed, remains and max tokens, six in all, alongside the score
        /// tokens.
        /// </summary>
        public const string GAMEPLAY_MOVES_REMAINS = "{gameplay_moves_remains}";
        public const string GAMEPLAY_MOVES_MAX = "{gameplay_moves_max}";
        public const string GAMEPLAY_TIME_ELAPSED = "{gameplay_time_elapsed}";
        public const string GAMEPLAY_TIME_REMAINS = "{gameplay_time_remains}";
        public const string GAMEPLAY_TIME_MAX = "{gameplay_time_max}";
        public const string GAMEPLAY_CURRENT_SCORE = "{gameplay_current_score}";
        /// <summary>
        /// HIGHSCORE is one word in the name, but the token is {gameplay_high_score}, with an
        /// underscore.
        /// </summary>
        public const string GAMEPLAY_HIGHSCORE = "{gameplay_high_score}";
        public const string GAMEPLAY_CUSTOMERS_MAX = "{gameplay_customers_max}";

        //================================
        // Level Panels
        //================================

        public const string LEVEL_BEST_SCORE = "{level_best_score}";
        public const string LEVEL_CURRENT_SCORE = "{level_current_score}";
        /// <summary>
        /// The constant is LEVEL_NAME, but its token is {level_number}.
        /// </summary>
        public const string LEVEL_NAME = "{level_number}";
        public const string LEVEL_TASK = "{level_task}";

        //================================
        // Coins Shop Panels
        //================================

        public const string COINS_SHOP_REWARD_COUNT = "{msg_video_reward}";

        //================================
        // Lives Shop Panel
        //================================

        public const string LIVES_SHOP_PANEL_LIVES_COUNT = "{shop_lives_count}";
        /// <summary>
        /// The word money in token text pairs with COINS in constant names: {shop_lives_money},
        /// {shop_buy_money} and {shop_booster_money}.
        /// </summary>
        public const string LIVES_SHOP_PANEL_COINS_COUNT = "{shop_lives_money}";

        //================================
        // Moves Shop Panel
        //================================

        public const string MOVES_SHOP_PANEL_COINS_COUNT = "{shop_buy_money}";
        /// <summary>
        /// The moves shop tokens follow a shop_&lt;thing&gt;_count form, the same as
        /// {shop_lives_count} above.
        /// </summary>
        public const string MOVES_SHOP_PANEL_MOVES_COUNT = "{shop_moves_count}";
        public const string MOVES_SHOP_PANEL_TIME_COUNT = "{shop_time_count}";

        //================================
        // Profiles Panel
        //================================

        public const string PROFILE_COINS_COUNT = "{profile_coins_count}";
        /// <summary>
        /// Profile tokens carry a profile_ prefix, unlike the shop tokens for the same coins and
        /// lives counts.
        /// </summary>
        public const string PROFILE_LIVES_COUNT = "{profile_lives_count}";

        //================================
        // Reward Panel
        //================================

        public const string REWARD_COINS_COUNT = "{reward_coins_count}";

        //================================
        // Booster Shop Panel
        //================================

        public const string BOOSTERS_SHOP_COINS_PRICE = "{shop_booster_money}";
        /// <summary>
        /// The closing brace keeps {shop_booster_count} from appearing inside
        /// {shop_booster_count_free}, so a plain substring search for one never hits the other.
        /// </summary>
        public const string BOOSTERS_SHOP_OFFER_BOOSTER_COUNT = "{shop_booster_count}";
        public const string BOOSTERS_SHOP_CURRENT_BOOSTER_DESCRIPTION = "{boosters_shop_current_booster_description}";
        public const string BOOSTERS_SHOP_FREE_BOOSTER_COUNT = "{shop_booster_count_free}";
        /// <summary>
        /// The token is just {booster_type}, with no shop part like the other booster shop tokens
        /// have.
        /// </summary>
        public const string BOOSTERS_SHOP_CURRENT_BOOSTER_TYPE = "{booster_type}";

        //================================
        // Title Panel
        //================================

        public const string TITLE_CURRENT_PROFILE_NAME = "{current_profile_name}";
    }
}
