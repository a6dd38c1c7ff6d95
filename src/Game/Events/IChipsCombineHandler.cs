using Framework.Events;
using Game.Chips;
using Game.Slots;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие комбинации фишек, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipsCombineHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент комбинации фишек.
        /// </summary>
        void OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType);
    }
}
