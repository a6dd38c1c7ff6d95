using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации комбинации фишек.
    /// </summary>
    public delegate YieldInstruction AnimationChipsCombineDelegate(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
}
