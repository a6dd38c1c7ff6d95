using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат уничтожения фишки.
    /// </summary>
    public delegate YieldInstruction ChipDestroyDelegate(Slot _slot, Chip _chip);
}
