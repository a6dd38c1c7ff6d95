/*
 * Three tutorial character emotions; Normal is zero, so it is the default.
 */
namespace Game.Tutorials {
	public enum ECharacterEmotion {
		Normal,
		Smile,
		Worry,
	}
}
