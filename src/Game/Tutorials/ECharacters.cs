/*
 * Two tutorial characters, Elly and Monty, numbered from zero.
 */
namespace Game.Tutorials {
	public enum ECharacters {
		Elly,
		Monty,
	}
}
