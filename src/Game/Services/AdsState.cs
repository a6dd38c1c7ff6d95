/*
 * Two ad states; Started is zero, so it is the default value.
 */
namespace Game.Services {
	internal enum AdsState {
		Started,
		Connected,
	}
}
