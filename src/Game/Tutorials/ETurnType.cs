/*
 * Kinds of tutorial turn: dialog, focus or a dropped booster.
 */
namespace Game.Tutorials {
	public enum ETurnType {
		Dialog,
		Focus,
		DropedBooster,
	}
}
