/*
 * Chip combine causes: INPUT_SLIDE is 1024 and LEVEL_WIN is 2048.
 */
namespace Game.Types {
	public enum EChipsCombineType {
		INPUT_SLIDE = 1 << 10,
		LEVEL_WIN = 1 << 11,
	}
}
