/*
 * Lights exactly one child PaginationIndicator, the one at the given index in
 * GetComponentsInChildren order, and turns all the others off.
 */
using UnityEngine;

namespace Game.Panels
{
    public sealed class PaginationController : MonoBehaviour
    {
        private PaginationIndicator[] m_paginationIndicatorsArray;

        private PaginationIndicator[] PaginationIndicatorsArray
        {
            get
            {   
                // Looked up once on first use, so indicators added later are not seen.
                if (m_paginationIndicatorsArray == null) m_paginationIndicatorsArray = GetComponentsInChildren<PaginationIndicator>();
                return m_paginationIndicatorsArray;
            }
        }

        public void HighlightTargetIndicator(int _targetIndicatorIndex)
        {
            var indicatorsArray = PaginationIndicatorsArray;
            var indicatorsCount = indicatorsArray.Length;

            for (var index = 0; index < indicatorsCount; ++index)
            {
                var paginationIndicator = indicatorsArray[index];
                // An index outside the array, e.g. -1, turns every indicator off.
                paginationIndicator.IsOn = index == _targetIndicatorIndex;
            }
        }
    }
}
