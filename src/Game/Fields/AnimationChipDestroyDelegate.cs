using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат проигрывания анимации уничтожения фишки.
    /// </summary>
    public delegate YieldInstruction AnimationChipDestroyDelegate(Slot _slot, Chip _chip);
}
