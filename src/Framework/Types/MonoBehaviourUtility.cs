/*
 * Starts coroutine helpers on a given MonoBehaviour: waiting for several yield instructions in
 * turn, starting several routines at once and waiting for all of them, running actions around a
 * timed wait, and running a series built by Utility. Each public method starts one Coroutine and
 * returns it so the caller can yield on it.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Framework.Types
{
	public static class MonoBehaviourUtility
	{
		#region Methods (Public-Static).

		public static YieldInstruction DoParallel(MonoBehaviour _monoBehaviour, params IEnumerator[] _array)
		{
			return _monoBehaviour.StartCoroutine(DoParallelRoutine(_monoBehaviour, _array));
		}

		public static YieldInstruction DoSeries(MonoBehaviour _monoBehaviour, params Func<YieldInstruction>[] _array)
		{

			IEnumerator routine = Utility.DoSeriesRoutine(_array);
			return _monoBehaviour.StartCoroutine(routine);
		}

		public static YieldInstruction DoSeries(MonoBehaviour _monoBehaviour, IList<Func<YieldInstruction>> _list)
		{
			IEnumerator routine = Utility.DoSeriesRoutine(_list);
			return _monoBehaviour.StartCoroutine(routine);
		}

		public static YieldInstruction DoWait(MonoBehaviour _monoBehaviour, float _duration, Action _onBeginAction, Action _onEndAction)
		{
			return _monoBehaviour.StartCoroutine(DoWaitRoutine(_duration, _onBeginAction, _onEndAction));
		}

		public static YieldInstruction DoWait(MonoBehaviour _monoBehaviour, params YieldInstruction[] _elementArray)
		{
			return _monoBehaviour.StartCoroutine(DoWaitRoutine(_elementArray));
		}

		public static YieldInstruction DoWait(MonoBehaviour _monoBehaviour, IList<YieldInstruction> _itemList)
		{
			return _monoBehaviour.StartCoroutine(DoWaitRoutine(_itemList));
		}

		#endregion
		#region Methods (Private-Static).

		/// <summary>
		/// Every routine is started before any wait begins, so they run side by side; the wrapper
		/// then waits for each Coroutine in array order and finishes once the last one has
		/// finished.
		/// </summary>
		private static IEnumerator DoParallelRoutine(MonoBehaviour _monoBehaviour, params IEnumerator[] _array)
		{
			int arrayLenght = _array.Length;
			if (arrayLenght > 0)
			{
				// The pooled list goes back to the pool when the wait ends and the using block
				// exits.
				using (AutoList<YieldInstruction> yieldInstructionList = AutoList<YieldInstruction>.Create())
				{
					for (int i = 0; i < arrayLenght; i++)
					{
						IEnumerator element = _array[i];

						Coroutine coroutine = _monoBehaviour.StartCoroutine(element);
						yieldInstructionList.Add(coroutine);
					}

					// Yielding the nested enumerator makes Unity run it to completion before this
					// routine continues.
					yield return DoWaitRoutine(yieldInstructionList);
				}
			}
		}

		private static IEnumerator DoWaitRoutine(float _duration, Action _onBeginAction, Action _onEndAction)
		{
			// Runs during the StartCoroutine call, before it returns.
			if (_onBeginAction != null) _onBeginAction();

			if (_duration > 0f) yield return new WaitForSeconds(_duration);

			if (_onEndAction != null) _onEndAction();
		}

		private static IEnumerator DoWaitRoutine(params YieldInstruction[] _elementArray)
		{
			int lenght = _elementArray.Length;
			if (lenght > 0)
			{
				for (int i = 0; i < lenght; i++)
				{
					YieldInstruction element = _elementArray[i];
					yield return element;
				}
			}
		}

		private static IEnumerator DoWaitRoutine(IList<YieldInstruction> _list)
		{
			// The count is read once at the start, so items added to the list later are not waited
			// for.
			int listCount = _list.Count;
			if (listCount > 0)
			{
				for (int i = 0; i < listCount; i++)
				{
					YieldInstruction element = _list[i];
					yield return element;
				}
			}
		}

		#endregion
	}
}
