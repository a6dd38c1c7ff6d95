/*
 * Wraps a coroutine factory so its routine can be paused, resumed and stopped from outside. Start
 * creates the enumerator and steps it by hand inside a driver coroutine on the MonoBehaviour,
 * passing each yielded value on to Unity. Pausing is counted, so each Pause = true must be matched
 * by a Pause = false before stepping resumes.
 */
using System.Collections;

using UnityEngine;
using System;

namespace Framework.Types
{
	public sealed class Operation
	{
		#region Constructors (Public).

		public Operation(MonoBehaviour _monoBehaviour, Func<IEnumerator> _func)
		{
			Func = _func;
			MonoBehaviour = _monoBehaviour;
		}

		#endregion
		#region Properties.

		public bool IsStarted { get; private set; }

		public bool IsComplete { get; private set; }

		public bool Pause
		{
			get
			{
				Int32Counter pauseCounter = PauseCounter;
				return pauseCounter.CurrentValue > 0;
			}
			set
			{
				Int32Counter pauseCounter = PauseCounter;
				pauseCounter.CurrentValue += value ? 1 : -1;
			}
		}

		#endregion
		#region Properties (Private).

		private Func<IEnumerator> Func { get; set; }

		private MonoBehaviour MonoBehaviour { get; set; }

		private Int32Counter PauseCounter
		{
			get
			{
				if (m_pauseCounter == null) m_pauseCounter = new Int32Counter();
				return m_pauseCounter;
			}
		}

		#endregion
		#region Methods (Public).

		public void Start()
		{
			IsStarted = true;
			MonoBehaviour.StartCoroutine(UpdateRoutine());
		}

		public void Stop()
		{
			IsComplete = true;
		}

		#endregion
		#region Methods (Private).

		private IEnumerator UpdateRoutine()
		{
			IEnumerator doRoutine = Func();
			while (true)
			{
				// Pause is checked before IsComplete, so a Stop issued while paused takes effect
				// only after the pause is lifted.
				if (Pause)
				{
					yield return null;
					continue;
				}

				if (IsComplete) yield break;

				if (doRoutine.MoveNext())
				{
					yield return doRoutine.Current;
				}
				else
				{
					IsComplete = true;
					yield break;
				}
			}
		}

		#endregion
		#region Fields (Private).

		private Int32Counter m_pauseCounter;

		#endregion
	}
}
