using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные о покупке монет для аналитики.
    /// </summary>
    public sealed class PurchaseCoinsAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed event name for coin purchases; only the type is sent.
                return "Resource:Purchase:Gold";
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
        /// Тип монет.
        /// </summary>
        public string Type { get; set; }
    }
}
