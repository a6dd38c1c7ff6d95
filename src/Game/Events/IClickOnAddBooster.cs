using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие нажатия на кнопку добавления бустера на панель бустеров, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IClickOnAddBooster : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент, когда игрок кликает на кнопку добавления бустера на панель бустеров.
        /// </summary>
        void OnAddBoosterClick(string _boosterId);
    }
}
