/*
 * Asset holding one integer from 0 to 1000000, set in the inspector and read-only from code.
 */
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(fileName = "Int32Value", menuName = "Game/Int32Value")]
    public sealed class Int32Value : AScriptableObject
    {
        [Range(0, 1000000)]
        [SerializeField]
        private int m_value = default;

        public int Value => m_value;
    }
}
