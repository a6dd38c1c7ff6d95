/*
 * Event-handler contract called with a slot and an EChipDestroyType when a blast occurs in that
 * slot.
 */
using Framework.Events;
using Game.Slots;
using Game.Types;

public interface IBlastInSlot : IEventHandler {
  void OnBlastInSlot(Slot _slot, EChipDestroyType _chipDestroyType);
}
