/*
 * Declares one parameterless React method for types that handle an escape-key reaction.
 */
namespace Game.Panels {
	public interface IEscapeKeyReaction {
		void React();
	}
}
