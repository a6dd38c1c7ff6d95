using Game.Slots;
using Game.Substrates;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации уничтожения подложки.
    /// </summary>
    public delegate YieldInstruction AnimationSubstrateDestroyDelegate(Slot _slot, Substrate _substrate);
}
