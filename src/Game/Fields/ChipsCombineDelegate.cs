using Game.Chips;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Делегат комбинации фишек.
    /// </summary>
    public delegate YieldInstruction ChipsCombineDelegate(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
}
