/*
 * Reads and writes per-level gameplay limits in a Bundle under fixed string keys, and keeps the
 * defaults and valid ranges next to those keys. Each getter looks up its key. If the key is
 * missing, the getter writes the default into the bundle before returning it, so a read also fills
 * the bundle and later reads find a stored value. Setters store the value as given. Bringing a
 * limit into range is left to ClampMoveLimit and ClampTimeLimit, which callers apply themselves.
 */
using Framework.Types;
using Game;
using UnityEngine;

namespace Game.Gameplays
{
    public static class GameplayUtility
    {
        /// <summary>
        /// Both limits start switched off, so a fresh bundle has neither a move limit nor a time
        /// limit until one is set.
        /// </summary>
        public static readonly bool HAS_MOVE_LIMIT_VALUE_DEFAULT = false;
        public static readonly bool HAS_TIME_LIMIT_VALUE_DEFAULT = false;
        public static readonly string HAS_MOVE_LIMIT_KEY         = "HasMoveLimit";
        public static readonly string HAS_TIME_LIMIT_KEY         = "HasTimeLimit";
        public static readonly string MOVE_LIMIT_KEY             = "MoveLimit";
        public static readonly int    MOVE_LIMIT_VALUE_DEFAULT   = 25;
        public static readonly int    MOVE_LIMIT_VALUE_MIN       = 1;
        public static readonly int    MOVE_LIMIT_VALUE_MAX       = 100;
        public static readonly string TIME_LIMIT_KEY             = "TimeLimit";
        public static readonly float  TIME_LIMIT_VALUE_DEFAULT   = 90.0f;
        public static readonly float  TIME_LIMIT_VALUE_MIN       = 30.0f;
        public static readonly float  TIME_LIMIT_VALUE_MAX       = 600.0f;

        /// <summary>
        /// The booster switches use the same pairing of key and default, but unlike the two limit
        /// switches they default to enabled.
        /// </summary>
        public static readonly string FIRST_BOOSTER_ENABLED_KEY            = "firstBoosterEnabled";
        public static readonly bool   FIRST_BOOSTER_ENABLED_VALUE_DEFAULT  = true;
        public static readonly string SECOND_BOOSTER_ENABLED_KEY           = "secondBoosterEnabled";
        public static readonly bool   SECOND_BOOSTER_ENABLED_VALUE_DEFAULT = true;
        public static readonly string THIRD_BOOSTER_ENABLED_KEY            = "thirdBoosterEnabled";
        public static readonly bool   THIRD_BOOSTER_ENABLED_VALUE_DEFAULT  = true;

        /// <summary>
        /// Keeps a move count within 1 to 100 inclusive; for example, 0 becomes 1 and 150 becomes
        /// 100.
        /// </summary>
        public static int ClampMoveLimit(int _value)
        {
            return Mathf.Clamp(_value, MOVE_LIMIT_VALUE_MIN, MOVE_LIMIT_VALUE_MAX);
        }

        /// <summary>
        /// Keeps a time limit within 30 to 600 inclusive; for example, 10.0 becomes 30.0, while
        /// 90.0 stays unchanged.
        /// </summary>
        public static float ClampTimeLimit(float _value)
        {
            return Mathf.Clamp(_value, TIME_LIMIT_VALUE_MIN, TIME_LIMIT_VALUE_MAX);
        }

        public static bool GetHasMoveLimit(Bundle _bundle)
        {
            var value = default(bool);
            // A missing key falls through to storing the default, so reading changes the bundle as
            // a side effect.
            if (_bundle.TryGetValue(HAS_MOVE_LIMIT_KEY, out value))
            {
                return value;
            }

            _bundle.SetValue(HAS_MOVE_LIMIT_KEY, HAS_MOVE_LIMIT_VALUE_DEFAULT);
            return HAS_MOVE_LIMIT_VALUE_DEFAULT;
        }

        public static bool GetHasTimeLimit(Bundle _bundle)
        {
            var value = default(bool);
            if (_bundle.TryGetValue(HAS_TIME_LIMIT_KEY, out value))
            {
                return value;
            }

            _bundle.SetValue(HAS_TIME_LIMIT_KEY, HAS_TIME_LIMIT_VALUE_DEFAULT);
            return HAS_TIME_LIMIT_VALUE_DEFAULT;
        }

        public static int GetMoveLimit(Bundle _bundle)
        {
            // Returns the stored number without clamping, so a value that was set outside 1 to 100
            // comes back unchanged.
            var value = default(int);
            if (_bundle.TryGetValue(MOVE_LIMIT_KEY, out value))
            {
                return value;
            }

            _bundle.SetValue(MOVE_LIMIT_KEY, MOVE_LIMIT_VALUE_DEFAULT);
            return MOVE_LIMIT_VALUE_DEFAULT;
        }

        public static float GetTimeLimit(Bundle _bundle)
        {
            var value = default(float);
            if (_bundle.TryGetValue(TIME_LIMIT_KEY, out value))
            {
                return value;
            }

            _bundle.SetValue(TIME_LIMIT_KEY, TIME_LIMIT_VALUE_DEFAULT);
            return TIME_LIMIT_VALUE_DEFAULT;
        }

        public static void SetHasMoveLimit(Bundle _bundle, bool _value)
        {
            _bundle.SetValue(HAS_MOVE_LIMIT_KEY, _value);
        }

        public static void SetHasTimeLimit(Bundle _bundle, bool _value)
        {
            _bundle.SetValue(HAS_TIME_LIMIT_KEY, _value);
        }

        public static void SetMoveLimit(Bundle _bundle, int _value)
        {
            _bundle.SetValue(MOVE_LIMIT_KEY, _value);
        }

        public static void SetTimeLimit(Bundle _bundle, float _value)
        {
            _bundle.SetValue(TIME_LIMIT_KEY, _value);
        }
    }
}
