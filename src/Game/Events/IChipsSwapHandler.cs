using Framework.Events;
using Game.Chips;
using Game.Slots;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие смены местами фишек, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipsSwapHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент смены местами фишек.
        /// </summary>
        void OnChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
    }
}
