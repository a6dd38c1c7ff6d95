using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Данные о покупке бустеров для аналитики.
    /// </summary>
    public sealed class PurchaseBoosterAnalyticsData : IAnalyticsData
    {
        /// <summary>
        /// Наименования события в системе аналитики.
        /// </summary>
        string IAnalyticsData.EventName
        {
            get
            {
                // Fixed event name; only the booster type is sent.
                return "Resource:Purchase:Booster";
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
        /// Тип бустера.
        /// </summary>
        public string Type { get; set; }
    }
}
