using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие окончания обновления состояния игрового поля, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IFieldUpdateEndHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент окончания обновления состояния игрового поля.
        /// </summary>
        void OnFieldUpdateEnd();
    }
}
