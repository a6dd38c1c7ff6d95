/*
 * Tracks a score multiplier that steps up by 5 after every fifth Increase call and reports each
 * change through OnValueChanged. The Value setter rounds down to a multiple of 5 and then clamps
 * to 1..15, so the multiplier can only be 1, 5, 10 or 15.
 */
using System;
using UnityEngine;

namespace Game.Gameplays
{
    /// <summary>
    /// Модификатор очков за ходы.
    /// </summary>
    [Serializable]
    public sealed class PointsMultiplier
    {
        public static readonly int MULTIPLIER_STEP = 5;

        private static readonly int MIN_MULTIPLIER_VALUE = 1;
        private static readonly int MAX_MULTIPLIER_VALUE = 15;

        [SerializeField]
        private int m_invokeCount = 0;

        [SerializeField]
        [Tooltip("Значение.")]
        private int m_value = MIN_MULTIPLIER_VALUE;

        /// <summary>
        /// Событие изменения текущего множителя.
        /// </summary>
        public event Action<int> OnValueChanged;

        private int InvokeCount
        {
            get => m_invokeCount;
            set
            {
                m_invokeCount = Mathf.Clamp(value, 0, MULTIPLIER_STEP);

                // The count is clamped to at most 5, so this holds exactly when it reaches 5; the
                // 0 set by Reset never triggers it.
                if (m_invokeCount != 0 && (m_invokeCount % MULTIPLIER_STEP) == 0)
                {
                    Value += MULTIPLIER_STEP;

                    m_invokeCount = 0;
                }
            }
        }

        /// <summary>
        /// Текущий множитель.
        /// </summary>
        public int Value
        {
            get => m_value;
            private set
            {
                var oldValue = m_value;

                // Starting from 1, adding 5 gives 6, which rounds down to 5. At 15, adding 5 gives
                // 20, which is clamped back to 15, so no event fires.
                m_value = (value / MULTIPLIER_STEP) * MULTIPLIER_STEP;
                m_value = Mathf.Clamp(m_value, MIN_MULTIPLIER_VALUE, MAX_MULTIPLIER_VALUE);

                if (m_value != oldValue && OnValueChanged != null)
                {
                    OnValueChanged(m_value);
                }
            }
        }

        /// <summary>
        /// Увеличить множитель.
        /// </summary>
        public void Increase()
        {
            ++InvokeCount;
        }

        /// <summary>
        /// Сбросить множитель.
        /// </summary>
        public void Reset()
        {
            // Setting 1 rounds down to 0 and is clamped back to 1, so the event fires only if the
            // multiplier was higher.
            Value       = MIN_MULTIPLIER_VALUE;
            InvokeCount = 0;
        }
    }
}
