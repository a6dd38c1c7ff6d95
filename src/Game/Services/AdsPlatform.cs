/*
 * Ad platform choice; None is first, so it is the zero default, beside Android and iOS.
 */
namespace Game.Services {
	internal enum AdsPlatform {
		None,
		Android,
		iOS,
	}
}
