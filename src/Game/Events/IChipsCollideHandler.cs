using Framework.Events;
using Game.Chips;
using Game.Slots;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие столкновения фишек, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipsCollideHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент столкновения фишек.
        /// </summary>
        void OnChipsCollide(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
    }
}
