/*
 * Chip subtype that relies wholly on the base Chip implementation.
 */
namespace Game.Chips
{
    public sealed class SquareBombChip : Chip
    {

    }
}
