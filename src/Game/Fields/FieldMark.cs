using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Fields
{
    /// <summary>
    /// Представляет маркер поля.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class FieldMark : MonoBehaviour
    {
    }
}
