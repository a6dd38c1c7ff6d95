/*
 * BUY is 3 << 10 (3072), which equals DECREASE | RECEIVE, so these values are not independent
 * flags.
 */
namespace Game.Types {
	public enum EBoosterRemainingUsesChangeType {
		DECREASE = 1 << 10,
		RECEIVE = 1 << 11,
		BUY = 3 << 10,
		GET_FREE = 1 << 12,
	}
}
