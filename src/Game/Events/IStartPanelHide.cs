using Framework.Events;
using Game.Panels;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие начала скрытия панели, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IStartPanelHide : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент начала скрытия панели.
        /// </summary>
        void OnStartPanelHide(Panel _panel);
    }
}
