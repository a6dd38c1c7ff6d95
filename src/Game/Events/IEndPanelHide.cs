using Framework.Events;
using Game.Panels;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие окончания скрытия панели, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IEndPanelHide : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент окончания скрытия панели.
        /// </summary>
        void OnEndPanelHide(Panel _panel);
    }
}
