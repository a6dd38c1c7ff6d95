/*
 * SPRAY_CHIP (3072), LEVEL_WIN (5120) and MAGNET_CHIP (6144) share bits with the single-bit
 * values, so compare whole values rather than testing flags.
 */
namespace Game.Types {
	public enum EChipReplaceType {
		COLLECTOR_CHIP = 1 << 10,
		RAINBOW_CHIP = 1 << 11,
		SPRAY_CHIP = 3 << 10,
		BOOSTER = 1 << 12,
		LEVEL_WIN = 5 << 10,
		MAGNET_CHIP = 6 << 10,
	}
}
