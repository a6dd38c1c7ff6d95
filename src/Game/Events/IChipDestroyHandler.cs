using Framework.Events;
using Game.Chips;
using Game.Slots;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие уничтожения фишки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipDestroyHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент уничтожения фишки.
        /// </summary>
        void OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType);
    }
}
