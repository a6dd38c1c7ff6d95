using Framework.Types;

namespace Game.Chips
{
    /// <summary>
    /// Интерфейс цветной фишки.
    /// </summary>
    public interface IColorChip
    {
        /// <summary>
        /// Цвет фишки.
        /// </summary>
        EColor Color { get; }
    }
}
