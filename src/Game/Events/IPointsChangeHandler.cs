using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие изменения количества очков, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IPointsChangeHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент изменения количества очков в профиле игрока.
        /// </summary>
        void OnPointsChange(int _value);
    }
}
