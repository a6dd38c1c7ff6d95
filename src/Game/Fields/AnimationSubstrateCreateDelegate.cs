using Game.Slots;
using Game.Substrates;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации создания подложки.
    /// </summary>
    public delegate YieldInstruction AnimationSubstrateCreateDelegate(Slot _slot, Substrate _substrate);
}
