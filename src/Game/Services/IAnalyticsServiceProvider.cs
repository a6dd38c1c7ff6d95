/*
 * Service contract that logs analytics events and sets user properties given as a string-keyed
 * dictionary of values.
 */
using System.Collections.Generic;

namespace Game.Services {
	public interface IAnalyticsServiceProvider : IServiceProvider {
		void LogEvent(Game.Data.IAnalyticsData _data);
		void LogUserProperties(IDictionary<string, object> _properties);
	}
}
