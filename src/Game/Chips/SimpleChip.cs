namespace Game.Chips
{
    /// <summary>
    /// Класс простой фишки.
    /// </summary>
    public sealed class SimpleChip : Chip
    {
    }
}
