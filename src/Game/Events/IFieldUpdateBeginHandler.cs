using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие начала обновления состояния игрового поля, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IFieldUpdateBeginHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент начала обновления состояния игрового поля.
        /// </summary>
        void OnFieldUpdateBegin();
    }
}
