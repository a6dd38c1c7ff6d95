/*
 * Substrate destroy causes: NULL, the zero default, or BLAST at 1024.
 */
namespace Game.Types {
	public enum ESubstrateDestroyType {
		NULL = 0,
		BLAST = 1 << 10,
	}
}
