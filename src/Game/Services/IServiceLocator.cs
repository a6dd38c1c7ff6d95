/*
 * Registers service providers; this interface declares no lookup method.
 */
namespace Game.Services {
	public interface IServiceLocator {
		void Register(IServiceProvider _serviceProvider);
	}
}
