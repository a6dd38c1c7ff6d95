using System.Collections.Generic;

namespace Game.Data
{
    /// <summary>
    /// Интерфейс данных аналитики.
    /// </summary>
    public interface IAnalyticsData
    {
        /// <summary>
        /// Название события аналитики.
        /// </summary>
        string EventName { get; }
        /// <summary>
        /// Словарь с данными события.
        /// </summary>
        IDictionary<string, object> EventDataDictionary { get; }
    }
}
