using Framework.Events;
using Game.Slots;
using Game.Substrates;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие уничтожения подложки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ISubstrateDestroyHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент уничтожения подложки.
        /// </summary>
        void OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType);
    }
}
