using Framework.Events;
using UnityEngine;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие окончания проведения пальцем по экрану, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IInputSlideHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент окончания проведения пальцем по экрану.
        /// </summary>
        void OnInputSlide(Vector3 _position0, Vector3 _position1);
    }
}
