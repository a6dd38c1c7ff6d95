/*
 * Targets a tutorial dialog can point at, four values numbered zero to three.
 */
namespace Game.Tutorials {
	public enum EDialogFocusType {
		Chips,
		Customer,
		Boosters,
		CustomerCounter,
	}
}
