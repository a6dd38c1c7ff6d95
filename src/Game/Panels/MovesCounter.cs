namespace Game.Panels
{
    using UnityEngine;
    using Game.Editions;

    /// <summary>
    /// Обработчик окончания ходов в игре.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class MovesCounter : MonoBehaviour
    {
    }
}
