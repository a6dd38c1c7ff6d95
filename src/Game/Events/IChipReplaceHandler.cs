using Framework.Events;
using Game.Chips;
using Game.Slots;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие замены фишки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipReplaceHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент замены фишки.
        /// </summary>
        void OnChipReplace(Slot _slot, Chip _chipBegin, Chip _chipEnd, EChipReplaceType _chipReplaceType);
    }
}
