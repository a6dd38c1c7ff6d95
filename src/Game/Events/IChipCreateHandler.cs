using Framework.Events;
using Game.Chips;
using Game.Slots;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие создания фишки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipCreateHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент создания фишки.
        /// </summary>
        void OnChipCreate(Slot _slot, Chip _chip, EChipCreateType _chipCreateType);
    }
}
