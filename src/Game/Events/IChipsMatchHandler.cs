using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие соединения фишек, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipsMatchHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент соединения фишек.
        /// </summary>
        void OnChipsMatch();
    }
}
