using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие разблокирования уровня, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelUnlockHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент разблокирования уровня.
        /// </summary>
        void OnLevelUnlock(string _levelAssetId);
    }
}
