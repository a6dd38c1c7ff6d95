namespace Framework.Events
{
	/// <summary>
	/// Marker of every event listener: EventSystem and the event service key their handlers on it.
	/// </summary>
	public interface IEventHandler
	{
	}
}
