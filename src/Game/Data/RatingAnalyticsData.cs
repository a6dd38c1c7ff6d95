/*
 * Reports a star rating as an analytics event. Each read of the data dictionary copies the user id
 * and star count into a fresh map.
 */
using System.Collections.Generic;

namespace Game.Data {
	public sealed class RatingAnalyticsData : IAnalyticsData {
		public string UserId { get; set; }		// Clients identifier.
		public int StarsCount { get; set; }		// Count of stars to set.

		string IAnalyticsData.EventName { get { return "Screen:Rate:Stars"; } }
		IDictionary<string, object> IAnalyticsData.EventDataDictionary {
			get {
				var dictionary = new Dictionary<string, object>();
				dictionary.Add("user_id", UserId);
				dictionary.Add("stars_count", StarsCount);
				return dictionary;
			}
		}
	}
}
