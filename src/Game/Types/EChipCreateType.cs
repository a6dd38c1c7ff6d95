/*
 * Chip creation causes as distinct bits: GENERATION is 1024 and TRANSFORMATION is 2048.
 */
namespace Game.Types {
	public enum EChipCreateType {
		GENERATION = 1 << 10,
		TRANSFORMATION = 1 << 11,
	}
}
