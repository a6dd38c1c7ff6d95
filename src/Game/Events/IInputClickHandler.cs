using Framework.Events;
using UnityEngine;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие окончания нажатия на экран, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IInputClickHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент окончания нажатия на экран.
        /// </summary>
        void OnInputClick(Vector3 _position);
    }
}
