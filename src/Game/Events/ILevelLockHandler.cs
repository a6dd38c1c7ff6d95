using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие блокирования уровня, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelLockHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент блокирования уровня.
        /// </summary>
        void OnLevelLock(string _levelAssetId);
    }
}
