using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации создания фишки.
    /// </summary>
    public delegate YieldInstruction AnimationChipCreateDelegate(Slot _slot, Chip _chip);
}
