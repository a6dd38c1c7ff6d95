using Framework.Events;
using Game.Panels;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие начала показа панели, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IStartPanelShow : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент начала показа панели.
        /// </summary>
        void OnStartPanelShow(Panel _panel);
    }
}
