/*
 * Event-handler contract for sending analytics data, given a name and an ETypeAnalyticsData type.
 */
using Framework.Events;
using Game.Data;

public interface IAnalyticsDataHandler : IEventHandler {
	void SendAnalyticsData(string name, ETypeAnalyticsData typeEvent); 
}
