using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие изменения количества жизней, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILivesChangeHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент изменения количества жизней в профиле игрока.
        /// </summary>
        void OnLivesChange(int _value);
    }
}
