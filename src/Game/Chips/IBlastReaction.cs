using UnityEngine;

namespace Game.Chips
{
    /// <summary>
    /// Интерфейс взрыво-зависимого поведения фишки.
    /// </summary>
    public interface IBlastReaction
    {
        /// <summary>
        /// Выполнить реакцию на взрыв фишки.
        /// </summary>
        YieldInstruction DoReact();
    }
}
