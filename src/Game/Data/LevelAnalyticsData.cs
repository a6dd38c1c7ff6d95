using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные об уровне для аналитики.
    /// </summary>
    public sealed class LevelAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed name that the analytics side groups these events by.
                return "Level:Data";
            }
        }

        /// <summary>
        /// Данные события.
        /// </summary>
        IDictionary<string, object> IAnalyticsData.EventDataDictionary
        {
            get
            {
                // Keys form the event schema; renaming one changes the reported data. The
                // dictionary is built anew on each read.
                var dictionary = new Dictionary<string, object>
                {
                    {"level_id", LevelId},
                    {"level_version", LevelVersion},
                    {"level_task", LevelTask},
                    {"level_result" , LevelResult},
                    {"level_moves", LevelMoves},
                    {"level_time", LevelTime},
                    {"level_score", LevelScore},
                    {"level_buy", LevelBuy}
                };
                return dictionary;
            }
        }

        /// <summary>
        /// Идентификатор уровня без учета версии.
        /// </summary>
        public int LevelId { get; set; }

        /// <summary>
        /// Номер версии уровня.
        /// </summary>
        public int LevelVersion { get; set; }

        /// <summary>
        /// Задача на уровне.
        /// </summary>
        public string LevelTask { get; set; }

        /// <summary>
        /// Результат прохождения уровня.
        /// </summary>
        public bool LevelResult { get; set; }

        /// <summary>
        /// Количество ходов совершенных за уровень.
        /// </summary>
        public int LevelMoves { get; set; }

        /// <summary>
        /// Время прохождения.
        /// </summary>
        public float LevelTime { get; set; }

        /// <summary>
        /// Количество очков, набранных за уровень.
        /// </summary>
        public int LevelScore { get; set; }

        /// <summary>
        /// Количество покупок на уровне.
        /// </summary>
        public int LevelBuy { get; set; }
    }
}
