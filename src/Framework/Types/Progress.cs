/*
 * Eases a displayed value (Value1) toward a target (Value0), both kept in 0..1, by Velocity per
 * unit of the delta passed to Update. Decreases always follow the target; increases follow only
 * until the displayed value first reaches 0.99, and after that it moves only downward.
 */
using UnityEngine;

namespace Framework.Types
{
	using System;

	[Serializable]
	public sealed class Progress
	{
		#region Properties.

		[SerializeField, Range(0f, 1f), Tooltip("Физическое значение.")]
		private float m_value0;

		[SerializeField, Range(0f, 1f), Tooltip("Визуальное значение.")]
		private float m_value1;

		[Range(0.01f, 10), SerializeField, Tooltip("Скорость обновления значения.")]
		private  float m_velocity = 1f;
		#endregion
		#region Properties.

		public float Value0
		{
			get { return m_value0; }
			set
			{
				m_value0 = Mathf.Clamp(value, 0f, 1f);
			}
		}

		public float Value1
		{
			get { return m_value1; }
			private set { m_value1 = value; }
		}

		public float Velocity
		{
			get { return m_velocity; }
			set
			{
				m_velocity = Mathf.Clamp(value, 0.01f, 10f);
			}
		}

		#endregion
		#region Methods (Public).
		
		public void Update(float _deltaTime)
		{
			float value0 = Value0;
			float value1 = Value1;
			if(value1 > value0)
			{
				float velocity = Velocity;
				// Falling is bounded at the target, so one big step stops on it.
				value1 -= velocity * _deltaTime;
				if (value1 < value0) value1 = value0;

				Value1 = value1;
			}
			else if (value1 < value0 && m_startUpFluid)
			{
				float velocity = Velocity;
				// Example: with velocity 1, delta 0.1, shown 0.5 and target 0.8, the result is
				// 0.6; the overshoot check stops it at 0.8.
				value1 += velocity * _deltaTime;
				if (value1 > value0) value1 = value0;
				if (value1 >= 0.99f) m_startUpFluid = false;

				Value1 = value1;
			}
		}

		#endregion
		#region Fields (Private).

		private bool m_startUpFluid = true;

		#endregion
	}
}
