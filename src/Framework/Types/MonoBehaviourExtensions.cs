/*
 * Extension-method forms of MonoBehaviourUtility's coroutine helpers, each forwarding its
 * MonoBehaviour and arguments unchanged. Each returns the started Coroutine as a YieldInstruction,
 * so a caller can yield it to wait for completion, and the coroutine runs on the given
 * MonoBehaviour.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Framework.Types
{
	public static class MonoBehaviourExtensions
	{
		#region Methods (Public-Static).

		public static YieldInstruction DoParallel(this MonoBehaviour _instance, params IEnumerator[] _array)
		{
			return MonoBehaviourUtility.DoParallel(_instance, _array);
		}

		public static YieldInstruction DoSeries(this MonoBehaviour _instance, params Func<YieldInstruction>[] _array)
		{
			return MonoBehaviourUtility.DoSeries(_instance, _array);
		}

		public static YieldInstruction DoSeries(this MonoBehaviour _instance, IList<Func<YieldInstruction>> _list)
		{
			return MonoBehaviourUtility.DoSeries(_instance, _list);
		}

		/// <summary>
		/// Null actions are skipped, and a duration of zero or less runs the end action without
		/// waiting.
		/// </summary>
		public static YieldInstruction DoWait(this MonoBehaviour _instance, float _duration, Action _onBeginAction, Action _onEndAction)
		{
			return MonoBehaviourUtility.DoWait(_instance, _duration, _onBeginAction, _onEndAction);
		}

		public static YieldInstruction DoWait(this MonoBehaviour _instance, params YieldInstruction[] _array)
		{
			return MonoBehaviourUtility.DoWait(_instance, _array);
		}

		public static YieldInstruction DoWait(this MonoBehaviour _instance, IList<YieldInstruction> _list)
		{
			return MonoBehaviourUtility.DoWait(_instance, _list);
		}

		#endregion
	}
}
