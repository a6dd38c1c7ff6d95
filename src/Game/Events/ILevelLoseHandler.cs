using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие проигрыша на уровне, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelLoseHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент проигрыша на уровне.
        /// </summary>
        void OnLevelLose();
    }
}
