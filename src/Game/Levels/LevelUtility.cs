/*
 * Static helpers that read and write level settings in a Bundle under fixed string keys, so
 * callers never handle the keys themselves. GetFieldAssetId, GetGameplayAssetId and GetVersion
 * write their default into the bundle when the key is missing, so calling them can change the
 * bundle. The seed, coins and boosters getters only read. Boosters are kept as a string array of
 * "id;count" entries: SetLevelBonusBoostersData produces them with LevelBoosterData.ToString, and
 * GetLevelBonusBoostersData parses them back with LevelBoosterData's string constructor.
 */
using System;
using Framework.Types;
using UnityEngine;

namespace Game.Levels
{
    /// <summary>
    /// Представляет класс, отвечающий за утилиты работы c игровыми уровнями.
    /// </summary>
    public static class LevelUtility
    {
        public static readonly string SEED_RANDOM_VALUE_KEY = "SeedRandomValue";
        public static readonly string FIELD_ASSET_ID_KEY = "FieldAssetId";
        /// <summary>
        /// Every known field asset path; its single entry equals FIELD_ASSET_ID_VALUE_DEFAULT.
        /// </summary>
        public static readonly string[] FIELD_ASSET_ID_VALUE_ARRAY_ALL = new string[]
        {
            "Prefabs/Fields/SquareField",
        };

        public static readonly string FIELD_ASSET_ID_VALUE_DEFAULT = "Prefabs/Fields/SquareField";

        /// <summary>
        /// Key of the int coin bonus read by GetStartingBonusCoins and written by
        /// SetStartingBonusCoins.
        /// </summary>
        public static readonly string BONUS_COINS = "BonusCoins";
        /// <summary>
        /// Key of the string array of "id;count" booster entries.
        /// </summary>
        public static readonly string BOOSTERS = "Boosters";

        public static readonly string GAMEPLAY_ASSET_ID_KEY = "GameplayAssetId";
        public static readonly string[] GAMEPLAY_ASSET_ID_VALUE_ARRAY_ALL = new string[]
        {
            "Prefabs/Gameplays/CustomersGameplay",
        };

        public static readonly string GAMEPLAY_ASSET_ID_VALUE_DEFAULT = "Prefabs/Gameplays/CustomersGameplay";

        public static readonly string VERSION_KEY = "Version";
        public static readonly int VERSION_VALUE_DEFAULT = 0;

        public static readonly int VERSION_VALUE_MIN = 0;
        /// <summary>
        /// Because the upper bound is int.MaxValue, clamping to this range can only raise negative
        /// values.
        /// </summary>
        public static readonly int VERSION_VALUE_MAX = int.MaxValue;



        /// <summary>
        /// Negative values become 0 and all others pass unchanged, e.g. -5 gives 0 and 7 gives 7.
        /// SetVersion does not call this.
        /// </summary>
        public static int ClampVersion(int _value)
        {
            return Mathf.Clamp(_value, VERSION_VALUE_MIN, VERSION_VALUE_MAX);
        }

        /// <summary>
        /// Возвращает идентификатор игрового поля из указанного контейнера информации об уровне.
        /// </summary>
        /// <param name="_bundle">Контейнер информации об уровне..</param>
        /// <returns>Идентификатор игрового поля.</returns>
        public static string GetFieldAssetId(Bundle _bundle)
        {
            string fieldAssetId = null;
            
            // On a hit, the stored string is returned as it is, even if it is null or empty.
            if(_bundle.TryGetValue(FIELD_ASSET_ID_KEY, out fieldAssetId))
            {
                return fieldAssetId;
            }
            else
            {
                // The default is written back so later reads, and anything that saves the bundle,
                // find the key present.
                _bundle.SetValue(FIELD_ASSET_ID_KEY, FIELD_ASSET_ID_VALUE_DEFAULT);
                return FIELD_ASSET_ID_VALUE_DEFAULT;
            }
        }

        /// <summary>
        /// Возвращает идентификатор игровых механик из указанного контейнера информации об уровне.
        /// </summary>
        /// <param name="_bundle">Контейнер информации об уровне..</param>
        /// <returns>Идентификатор игровых механик.</returns>
        public static string GetGameplayAssetId(Bundle _bundle)
        {
            string gameplayAssetId = null;

            if(_bundle.TryGetValue(GAMEPLAY_ASSET_ID_KEY, out gameplayAssetId))
            {
                return gameplayAssetId;
            }
            else
            {
                // As with the field asset id, a missing key is filled with the default, so this
                // getter mutates the bundle.
                _bundle.SetValue(GAMEPLAY_ASSET_ID_KEY, GAMEPLAY_ASSET_ID_VALUE_DEFAULT);
                return GAMEPLAY_ASSET_ID_VALUE_DEFAULT;
            }
        }

        /// <summary>
        /// Возвращает версию из указанного контейнера информации об уровне.
        /// </summary>
        /// <param name="_bundle">Контейнер информации об уровне..</param>
        /// <returns>Версия уровня.</returns>
        public static int GetVersion(Bundle _bundle)
        {
            int value = 0;

            if(_bundle.TryGetValue(VERSION_KEY, out value))
            {
                return value;
            }
            else
            {
                // Stores VERSION_VALUE_DEFAULT (0) when the key is missing; the stored value is
                // not clamped.
                _bundle.SetValue(VERSION_KEY, VERSION_VALUE_DEFAULT);
                return VERSION_VALUE_DEFAULT;
            }
        }

        public static int GetSeedRandomValue(Bundle _bundle)
        {
            int value = 0;

            // value stays 0 when the key is missing, so both paths return it; unlike GetVersion,
            // nothing is written back to the bundle.
            if(_bundle.TryGetValue(SEED_RANDOM_VALUE_KEY, out value))
            {
                return value;
            }

            return value;
        }

        public static void SetFieldAssetId(Bundle _bundle, string _value)
        {
            _bundle.SetValue(FIELD_ASSET_ID_KEY, _value);
        }

        public static LevelBoosterData[] GetLevelBonusBoostersData(Bundle _bundle)
        {
            string[] boostersString = null;

            // With no stored boosters, a default list is built with one entry per EBooster value;
            // it is returned but not saved into the bundle.
            if(!_bundle.TryGetValue(BOOSTERS, out boostersString))
            {
                Array boosterIdentifiersArray = Enum.GetValues(typeof(EBooster));
                LevelBoosterData[] boostersArray = new LevelBoosterData[boosterIdentifiersArray.Length];
                for(int i = 0; i < boosterIdentifiersArray.Length; i++)
                {
                    object enumValue = boosterIdentifiersArray.GetValue(i);
                    string boosterId = enumValue.ToString();
                    // The enum name alone has no ';', so the split yields one part and
                    // FreeUsesAtStart keeps its default 0.
                    boostersArray[i] = new LevelBoosterData(boosterId);
                }

                return boostersArray;
            }

            int length = boostersString.Length;
            LevelBoosterData[] array = new LevelBoosterData[length];
            for(int i = 0; i < length; i++)
            {
                string boosterString = boostersString[i];
                // Each stored entry is parsed independently: "X;3" gives BoosterId "X" and 3 free
                // uses, while "X;abc" gives "X" and 0 because the count fails to parse.
                LevelBoosterData data = new LevelBoosterData(boosterString);
                array[i] = data;
            }

            return array;
        }

        public static void SetLevelBonusBoostersData(Bundle _bundle, LevelBoosterData[] _dataArray)
        {
            int length = _dataArray.Length;
            string[] array = new string[length];

            for(int i = 0; i < length; i++)
            {
                LevelBoosterData data = _dataArray[i];
                // ToString writes "id;count", the exact format GetLevelBonusBoostersData parses,
                // so a set followed by a get keeps each id and count.
                array[i] = data.ToString();
            }

            _bundle.SetValue(BOOSTERS, array);
        }

        public static int GetStartingBonusCoins(Bundle _bundle)
        {
            int coins = 0;

            // A missing key yields 0 starting coins, and nothing is stored.
            if(!_bundle.TryGetValue(BONUS_COINS, out coins))
            {
                return 0;
            }

            return coins;
        }

        public static void SetStartingBonusCoins(Bundle _bundle, int _value)
        {
            _bundle.SetValue(BONUS_COINS, _value);
        }

        /// <summary>
        /// Устанавливает идентификатор игровых механик для указанного контейнера информации об уровне.
        /// </summary>
        /// <param name="_bundle">Контейнер информации об уровне..</param>
        /// <param name="_value">Идентификатор игровых механик.</param>
        public static void SetGameplayAssetId(Bundle _bundle, string _value)
        {
            _bundle.SetValue(GAMEPLAY_ASSET_ID_KEY, _value);
        }

        /// <summary>
        /// Устанавливает версию для указанного контейнера информации об уровне.
        /// </summary>
        /// <param name="_bundle">Контейнер информации об уровне..</param>
        /// <param name="_value">Версия уровня.</param>
        public static void SetVersion(Bundle _bundle, int _value)
        {
            _bundle.SetValue(VERSION_KEY, _value);
        }
    }
}
