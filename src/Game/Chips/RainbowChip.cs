/*
 * Chip subtype that defines no fields or methods beyond Chip.
 */
namespace Game.Chips
{
	public sealed class RainbowChip : Chip
	{

	}
}
