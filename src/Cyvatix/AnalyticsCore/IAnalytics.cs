/*
 * Contract for sending one analytics record, with an optional callback that receives a bool
 * result.
 */
using System;
using Game.Data;

namespace Cyvatix.AnalyticsCore {
	public interface IAnalytics {
		void LogEvent(IAnalyticsData data, Action<bool> onResult = null);
	}
}
