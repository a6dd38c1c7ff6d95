using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные о покупке жизней для аналитики.
    /// </summary>
    public sealed class PurchaseLivesAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed event name for life purchases; only the type is sent.
                return "Resource:Purchase:Lives";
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
                    {"type", Type}
                };
                return dictionary;
            }
        }

        /// <summary>
        /// Тип жизни.
        /// </summary>
        public string Type { get; set; }
    }
}
