using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации замены фишки.
    /// </summary>
    public delegate YieldInstruction AnimationChipReplaceDelegate(Slot _slot, Chip _chip0, Chip _chip1);
}
