using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации перемещения фишки.
    /// </summary>
    public delegate YieldInstruction AnimationChipMoveDelegate(Slot _slot0, Slot _slot1, Chip _chip);
}
