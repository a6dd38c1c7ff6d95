using Framework.Events;
using Game.Slots;
using Game.Substrates;
using Game.Types;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие создания подложки, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ISubstrateCreateHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент создания подложки.
        /// </summary>
        void OnSubstrateCreate(Slot _slot, Substrate _substrate, ESubstrateCreateType _substrateCreateType);
    }
}
