/*
 * Serializable integer counter with a current value between a minimum and a maximum that defaults
 * to int.MaxValue. The setters don't enforce the bounds; Clamp does, and Reset returns the current
 * value to the minimum.
 */
using System;
using UnityEngine;

namespace Framework.Types
{
	[Serializable]
	public class Int32Counter : ICounter<int>
	{
		#region Properties.

		[SerializeField, Tooltip("Текущее значение.")]
		private int m_currentValue;

		public int CurrentValue { get { return m_currentValue; } set { m_currentValue = value; } }

		public bool IsFull { get { return CurrentValue < MaxValue ? false : true; } }

		[SerializeField, Tooltip("Максимальное значение.")]
		private int m_maxValue = int.MaxValue;

		public int MaxValue { get { return m_maxValue; } set { m_maxValue = value; } }

		[SerializeField, Tooltip("Минимальное значение.")]
		private int m_minValue;

		public int MinValue { get { return m_minValue; } set { m_minValue = value; } }

		/// <summary>
		/// Space left to the maximum, clamped to [MinValue, MaxValue]: with Max 10, Min 2 and
		/// Current 9 the result is 1, raised to 2.
		/// </summary>
		public int Remains { get { int remains = MaxValue - CurrentValue; return Mathf.Clamp(remains, MinValue, MaxValue); } }

		#endregion
		#region Methods (Public).

		public void Clamp()
		{
			// Order matters: Max is fixed first so Min can be bounded by it, and then Current is
			// bounded by both.
			MaxValue = Mathf.Clamp(MaxValue, 0, int.MaxValue);
			MinValue = Mathf.Clamp(MinValue, 0, MaxValue);

			CurrentValue = Mathf.Clamp(CurrentValue, MinValue, MaxValue);
		}

		public void Reset()
		{
			CurrentValue = MinValue;
		}

		#endregion
	}
}
