using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные об использовании бустеров для аналитики.
    /// </summary>
    public sealed class LevelBoosterAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed event name for booster use within a level.
                return "Level:Booster:Use";
            }
        }

        /// <summary>
        /// Данные события.
        /// </summary>
        IDictionary<string, object> IAnalyticsData.EventDataDictionary
        {
            get
            {
                // The level id is sent without the version, unlike the level data event.
                var dictionary = new Dictionary<string, object>
                {
                    {"level_id", LevelId},
                    {"level_buy_booster_type", LevelBuyBoosterType},
                    {"level_buy_booster_count", LevelBuyBoosterCount}
                };
                return dictionary;
            }
        }

        /// <summary>
        /// Идентификатор уровня без учета версии.
        /// </summary>
        public int LevelId { get; set; }

        /// <summary>
        /// Тип бустера.
        /// </summary>
        public string LevelBuyBoosterType { get; set; }

        /// <summary>
        /// Количество бустеров.
        /// </summary>
        public int LevelBuyBoosterCount { get; set; }
    }
}
