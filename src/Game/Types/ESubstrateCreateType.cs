/*
 * Substrate creation has a single NULL value of zero.
 */
namespace Game.Types {
	public enum ESubstrateCreateType {
		NULL = 0,
	}
}
