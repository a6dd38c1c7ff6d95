/*
 * Moves a UI element between two anchored positions set in the inspector. Each Update call places
 * the element on the straight line between them, at a progress value supplied by the caller.
 */
using UnityEngine;

namespace Game.Panels
{
    [System.Serializable]
    public sealed class BlenderPointer
    {
        [SerializeField]
        private RectTransform m_rectTransform = null;

        [SerializeField]
        public Vector2 m_anchoredPosition0 = new Vector2(-4f, -25f);

        [SerializeField]
        private Vector2 m_anchoredPosition1 = new Vector2(-10f, 25f);

        private RectTransform RectTransform { get { return m_rectTransform; } }

        private Vector2 AnchoredPosition0 { get { return m_anchoredPosition0; } }

        private Vector2 AnchoredPosition1 { get { return m_anchoredPosition1; } }

        public void Update(float _progress)
        {
            var rectTransform = RectTransform;
            var pos0 = AnchoredPosition0;
            var pos1 = AnchoredPosition1;
            // Vector2.Lerp clamps _progress to 0..1. With the defaults, 0 gives (-4, -25), 1 gives
            // (-10, 25) and 0.5 gives (-7, 0).
            var pos = Vector2.Lerp(pos0, pos1, _progress);
            rectTransform.anchoredPosition = pos;
        }
    }
}
