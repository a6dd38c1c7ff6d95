/*
 * Base for one-shot visual effects. Each subclass implements Play and reads Delay (default 0
 * seconds) and Duration (default 1 second), both settable in the inspector or from code.
 */
using UnityEngine;

namespace Game.Effects
{ 
	public abstract class Effect : Entity
	{
		private const float DELAY_DEFAULT = 0f;
		private const float DURATION_DEFAULT = 1f;

		[SerializeField] private float m_delay = DELAY_DEFAULT;
		[SerializeField] private float m_duration = DURATION_DEFAULT;

		public float Delay { get { return m_delay; } set { m_delay = value; } }
		public float Duration { get { return m_duration; } set { m_duration = value; } }
		
		public abstract void Play();
	}
}
