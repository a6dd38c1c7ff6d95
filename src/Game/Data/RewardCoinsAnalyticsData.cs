/*
 * Reports a gold reward as an analytics event. The source string goes into a new dictionary on
 * each read, passed through as is, null included.
 */
using System.Collections.Generic;

namespace Game.Data {
	public sealed class RewardCoinsAnalyticsData : IAnalyticsData {
		public string Source { get; set; }

		string IAnalyticsData.EventName { get { return "Resource:Reward:Gold"; } }
		IDictionary<string, object> IAnalyticsData.EventDataDictionary {
			get {
				var dictionary = new Dictionary<string, object>();
				dictionary.Add("source", Source);
				return dictionary;
			}
		}
	}
}
