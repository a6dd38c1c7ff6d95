using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие достижения лимита на ходы уровня, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelMoveLimitReachedHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент достижения лимита на ходы уровня.
        /// </summary>
        void OnLevelMoveLimitReached();
    }
}
