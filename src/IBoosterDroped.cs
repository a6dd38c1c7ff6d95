/*
 * Event-handler contract with a parameterless callback named for a dropped booster.
 */
using Framework.Events;

public interface IBoosterDroped : IEventHandler {
	void OnBoosterDroped(); 
}
