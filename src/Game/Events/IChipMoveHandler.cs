using Framework.Events;
using Game.Chips;
using Game.Slots;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие перемещения фишки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipMoveHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент перемещения фишки.
        /// </summary>
        void OnChipMove(Slot _slot0, Slot _slot1, Chip _chip, EChipMoveType _chipMoveType);
    }
}
