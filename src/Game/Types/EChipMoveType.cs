/*
 * Chip move causes: GRAVITY is 1024 and SLIP is 2048.
 */
namespace Game.Types {
	public enum EChipMoveType {
		GRAVITY = 1 << 10,
		SLIP = 1 << 11,
	}
}
