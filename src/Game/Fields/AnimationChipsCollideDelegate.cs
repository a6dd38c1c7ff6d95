using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации столкновения фишек.
    /// </summary>
    public delegate YieldInstruction AnimationChipsCollideDelegate(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
}
