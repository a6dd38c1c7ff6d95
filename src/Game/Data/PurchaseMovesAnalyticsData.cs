using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные о покупке ходов для аналитики.
    /// </summary>
    public sealed class PurchaseMovesAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed event name; only the level id is sent, without the version.
                return "Resource:Purchase:Moves";
            }
        }

        /// <summary>
        /// Данные события.
        /// </summary>
        IDictionary<string, object> IAnalyticsData.EventDataDictionary
        {
            get
            {
                var dictionary = new Dictionary<string, object>
                {
                    {"level_id", LevelId},
                };
                return dictionary;
            }
        }

        /// <summary>
        /// Идентификатор уровня без учета версии.
        /// </summary>
        public int LevelId { get; set; }
    }
}
