/*
 * A concrete slot that adds no behaviour to the Slot base.
 */
namespace Game.Slots {
	public sealed class SimpleSlot : Slot {
	}
}
