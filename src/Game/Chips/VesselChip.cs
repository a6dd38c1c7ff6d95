/*
 * Chip subtype that defines nothing beyond the inherited Chip members.
 */
namespace Game.Chips
{
    public sealed class VesselChip : Chip
    {
        
    }
}
