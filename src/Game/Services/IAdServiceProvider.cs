/*
 * Ad operations addressed by a string alias: a readiness check, load, show and a per-alias timeout
 * in minutes.
 */
namespace Game.Services {
	public interface IAdServiceProvider : IServiceProvider {
		bool IsReady(string alias);
		void Load(string alias);
		void Show(string alias);
		int GetAdTimeOutInMinutes(string alias);
	}
}
