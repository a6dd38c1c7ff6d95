namespace Game.Types {
	/// <summary>
	/// MATCH (3072) and TRANSFORM (5120) are bit unions, and the later values are plain decimals.
	/// </summary>
	public enum EChipDestroyType {
		BLAST = 1 << 10,
		COMBINE = 1 << 11,
		/// <summary>
		/// 3 &lt;&lt; 10 equals BLAST | COMBINE.
		/// </summary>
		MATCH = 3 << 10,
		MATCH_NEAR = 1 << 12,
		/// <summary>
		/// 5 &lt;&lt; 10 equals BLAST | MATCH_NEAR (1024 + 4096).
		/// </summary>
		TRANSFORM = 5 << 10,
		RAINBOW_CHIP = 60000,
		LEVEL_WIN = 70000,
		SELF = 80000,
		SPECIAL_CHIPS = 80001,
		/// <summary>
		/// The chip swapped with a rainbow chip: TYPED if it can't blast, TYPED_SPECIAL if it can.
		/// </summary>
		TYPED = 90000,
		TYPED_SPECIAL = 90001,
	}
}
