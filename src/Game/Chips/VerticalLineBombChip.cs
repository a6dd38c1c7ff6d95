/*
 * Declares a chip subtype with no behaviour beyond Chip itself.
 */
namespace Game.Chips
{
	public sealed class VerticalLineBombChip : Chip
	{

	}
}
