using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие изменения монет, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ICoinsChangeHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент изменения количества монет в профиле игрока.
        /// </summary>
        void OnCoinsChange(int _value);
    }
}
