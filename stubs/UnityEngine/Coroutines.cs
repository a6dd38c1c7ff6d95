// Stand-in for UnityEngine's coroutines and yield instructions: Coroutine, WaitForSeconds, WaitUntil, WaitWhile, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine. A yielded IEnumerator (CustomYieldInstruction included) runs nested at once;
    /// a yielded Coroutine is waited for; WaitForSeconds waits by Time.time; WaitForEndOfFrame until the
    /// frame's end; anything else (null and AsyncOperation, done at once, included) until the next frame.
    /// </summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        #region Fields

        internal readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private bool m_isDone;
        private bool m_isRunning;

        private int m_yieldFrame;
        private double m_wakeTime;
        private bool m_waitsEndOfFrame;
        private Coroutine m_waitedCoroutine;

        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        #endregion

        private Coroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            m_owner = _owner;
            m_stack.Push(_routine);
        }

        internal static Coroutine Start(MonoBehaviour _owner, IEnumerator _routine)
        {
            Coroutine coroutine = new Coroutine(_owner, _routine);
            s_coroutines.Add(coroutine);
            coroutine.Advance();
            // Like Unity, a routine that ends without yielding hands back no Coroutine.
            return coroutine.m_isDone ? null : coroutine;
        }

        #region Stepping

        /// <summary>Runs the coroutine until its next yield (or its end).</summary>
        private void Advance()
        {
            m_isRunning = true;
            m_waitedCoroutine = null;
            m_waitsEndOfFrame = false;
            m_wakeTime = 0.0;
            m_yieldFrame = Time.frameCount;
            while (!m_isDone && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    moved = false;
                }
                if (m_isDone)
                {
                    break;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    continue;
                }
                if (Wait(top.Current))
                {
                    m_isRunning = false;
                    return;
                }
            }
            m_isRunning = false;
            Finish(true);
        }

        /// <summary>Sets up the wait for a yielded value; false when the coroutine goes on at once.</summary>
        private bool Wait(object _yielded)
        {
            IEnumerator nested = _yielded as IEnumerator;
            if (nested != null)
            {
                m_stack.Push(nested);
                return false;
            }
            Coroutine coroutine = _yielded as Coroutine;
            if (coroutine != null)
            {
                if (coroutine.m_isDone)
                {
                    return false;
                }
                m_waitedCoroutine = coroutine;
                return true;
            }
            WaitForSeconds waitForSeconds = _yielded as WaitForSeconds;
            if (waitForSeconds != null)
            {
                m_wakeTime = Time.s_time + waitForSeconds.m_seconds;
                return true;
            }
            if (_yielded is WaitForEndOfFrame)
            {
                m_waitsEndOfFrame = true;
                return true;
            }
            return true;
        }

        private bool IsReady
        {
            get
            {
                if (m_isDone || m_isRunning || m_waitsEndOfFrame || m_waitedCoroutine != null || Time.frameCount <= m_yieldFrame)
                {
                    return false;
                }
                // A small tolerance so that float frame times add up to the wait.
                return Time.s_time + 1E-05 >= m_wakeTime;
            }
        }

        /// <summary>Ends the coroutine; the coroutines waiting for it go on (at once after a normal end).</summary>
        private void Finish(bool _resumeWaitersNow)
        {
            if (m_isDone)
            {
                return;
            }
            m_isDone = true;
            m_stack.Clear();
            s_coroutines.Remove(this);
            foreach (Coroutine waiter in s_coroutines.ToArray())
            {
                if (waiter.m_waitedCoroutine == this)
                {
                    waiter.m_waitedCoroutine = null;
                    if (_resumeWaitersNow && Object.IsAlive(waiter.m_owner))
                    {
                        waiter.Advance();
                    }
                    else
                    {
                        waiter.m_yieldFrame = -1;
                    }
                }
            }
        }

        internal void Stop()
        {
            Finish(false);
        }

        internal static void StopAll(MonoBehaviour _owner)
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.m_owner, _owner))
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>The frame's coroutine phase (after Update).</summary>
        internal static void RunFramePhase()
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!Object.IsAlive(coroutine.m_owner))
                {
                    coroutine.Stop();
                }
                else if (coroutine.IsReady)
                {
                    coroutine.Advance();
                }
            }
        }

        /// <summary>The frame's end (after LateUpdate): the WaitForEndOfFrame waiters go on.</summary>
        internal static void RunEndOfFramePhase()
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!coroutine.m_isDone && coroutine.m_waitsEndOfFrame)
                {
                    coroutine.Advance();
                }
            }
        }

        internal static void ClearAll()
        {
            foreach (Coroutine coroutine in s_coroutines)
            {
                coroutine.m_isDone = true;
            }
            s_coroutines.Clear();
        }

        #endregion
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float _seconds)
        {
            m_seconds = _seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Yielded, it runs nested: the coroutine waits a frame at a time while keepWaiting is true.</summary>
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> _predicate) { m_predicate = _predicate; }

        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> _predicate) { m_predicate = _predicate; }

        public override bool keepWaiting { get { return m_predicate(); } }
    }

    /// <summary>An operation the stand-in carries out at once, before it is returned.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
    }
}
