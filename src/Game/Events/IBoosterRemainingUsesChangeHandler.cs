using Framework.Events;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие изменения количества использований бустера, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IBoosterRemainingUsesChangeHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент изменения количества использований бустера.
        /// </summary>
        void OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType);
    }
}
