using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Базовый класс данных для аналитики.
    /// </summary>
    public class AnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Данные события.
        /// </summary>
        IDictionary<string, object> IAnalyticsData.EventDataDictionary
        {
            // A new dictionary on every read, so callers may change it without affecting this
            // object.
            get
            {
                var dictionary = new Dictionary<string, object>
                {
                    {"level_num", LevelNum}
                };
                return dictionary;
            }
        }

        /// <summary>
        /// Номер текущего уровня.
        /// </summary>
        public string LevelNum { get; set; }
    }
}
