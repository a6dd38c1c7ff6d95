// Stand-in for UnityEngine.Analytics: custom events are written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static partial class Analytics
    {
        #region Methods
        /// <summary>
        /// Logs the event with its data, e.g. "Analytics.CustomEvent: level_start {level=3}".
        /// </summary>
        public static AnalyticsResult CustomEvent(string _customEventName, IDictionary<string, object> _eventData)
        {
            string data = _eventData == null ? string.Empty : string.Join(", ", _eventData.Select(_pair => _pair.Key + "=" + _pair.Value));
            Debug.Log("Analytics.CustomEvent: " + _customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
        #endregion
    }
}
