using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие достижения лимита на время уровня, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelTimeLimitReachedHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент достижения лимита на время уровня.
        /// </summary>
        void OnLevelTimeLimitReached();
    }
}
