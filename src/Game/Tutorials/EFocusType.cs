/*
 * Tutorial focus targets: chips or a booster.
 */
namespace Game.Tutorials {
	public enum EFocusType {
		Chips,
		Booster,
	}
}
