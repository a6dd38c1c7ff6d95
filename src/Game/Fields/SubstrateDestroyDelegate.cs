using Game.Slots;
using Game.Substrates;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат уничтожения подложки.
    /// </summary>
    public delegate YieldInstruction SubstrateDestroyDelegate(Slot _slot, Substrate _substrate);
}
