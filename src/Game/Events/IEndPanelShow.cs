using Framework.Events;
using Game.Panels;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие окончания показа панели, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IEndPanelShow : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент окончания показа панели.
        /// </summary>
        void OnEndPanelShow(Panel _panel);
    }
}
