using Framework.Events;
using UnityEngine;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие нажатия на экран, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IInputClickDownHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент нажатия на экран.
        /// </summary>
        void OnInputClickPress(Vector3 _position);
    }
}
