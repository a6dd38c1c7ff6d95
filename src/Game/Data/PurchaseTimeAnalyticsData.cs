/*
 * Reports a resource purchase-time analytics event. Each read of the data dictionary builds a new
 * map that holds only the level id.
 */
using System.Collections.Generic;

namespace Game.Data {
	public sealed class PurchaseTimeAnalyticsData : IAnalyticsData {
		public int LevelId { get; set; }

		string IAnalyticsData.EventName { get { return "Resource:Purchase:Time"; } }
		IDictionary<string, object> IAnalyticsData.EventDataDictionary {
			get {
				var dictionary = new Dictionary<string, object>();
				dictionary.Add("level_id", LevelId);
				return dictionary;
			}
		}
	}
}
