using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие включения/выключения паузы, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IPauseHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент включения/выключения паузы.
        /// </summary>
        void OnPause(bool value);
    }
}
