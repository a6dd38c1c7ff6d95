using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие победы на уровне, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelWinHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент победы на уровне.
        /// </summary>
        void OnLevelWin();
    }
}
