namespace Game.Services {
	/// <summary>
	/// Marker of every service provider that the service locator registers.
	/// </summary>
	public interface IServiceProvider {
	}
}
