/*
 * Serializable float counter holding a current value between a minimum and a maximum. The bounds
 * apply only when Clamp is called, and Reset sets the current value to the minimum.
 */
using System;

using UnityEngine;

namespace Framework.Types
{
	[Serializable]
	public class SingleCounter : ICounter<float>
	{
		#region Properties.

		[SerializeField, Tooltip("Текущее значение.")]
		private float m_currentValue;

		public float CurrentValue { get { return m_currentValue; } set { m_currentValue = value; } }

		public bool IsFull { get { return CurrentValue < MaxValue ? false : true; } }

		[SerializeField, Range(0f, float.MaxValue), Tooltip("Максимальное значение.")]
		private float m_maxValue;

		public float MaxValue { get { return m_maxValue; } set { m_maxValue = value; } }

		[SerializeField, Range(0f, float.MaxValue), Tooltip("Минимальное значение.")]
		private float m_minValue;

		public float MinValue { get { return m_minValue; } set { m_minValue = value; } }

		/// <summary>
		/// Not clamped, unlike the Int32 counter: Max 5 with Current 7 gives -2.
		/// </summary>
		public float Remains { get { return MaxValue - CurrentValue; } }

		#endregion
		#region Methods (Public).

		public void Clamp()
		{
			MaxValue = Mathf.Clamp(MaxValue, 0f, float.MaxValue);
			MinValue = Mathf.Clamp(MinValue, 0f, MaxValue);

			CurrentValue = Mathf.Clamp(CurrentValue, MinValue, MaxValue);
		}

		public void Reset()
		{
			CurrentValue = MinValue;
		}

		#endregion
	}
}
