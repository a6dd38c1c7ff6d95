// Stand-in for the Cyvatix plugin library's Tools module: CoroutineQueue, which runs coroutines one after another.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.Tools
{
    /// <summary>
    /// Runs the routines given to it one after another, each after the previous one has ended, on a
    /// GameObject of its own that it creates when first needed.
    /// </summary>
    public class CoroutineQueue
    {
        private readonly Queue<IEnumerator> m_routines = new Queue<IEnumerator>();

        private CoroutineQueueRunner m_runner;

        private bool m_isRunning;

        public void Enqueue(IEnumerator _routine)
        {
            // No runner yet, or it was destroyed with the scene: what was queued on it is dropped.
            if (m_runner == null)
            {
                m_routines.Clear();
                m_isRunning = false;
                m_runner = new GameObject("CoroutineQueue").AddComponent<CoroutineQueueRunner>();
            }

            m_routines.Enqueue(_routine);

            if (!m_isRunning)
            {
                m_isRunning = true;
                m_runner.StartCoroutine(Process());
            }
        }

        private IEnumerator Process()
        {
            while (m_routines.Count > 0)
            {
                yield return m_runner.StartCoroutine(m_routines.Dequeue());
            }

            m_isRunning = false;
        }
    }

    /// <summary>
    /// Host of a CoroutineQueue's coroutines.
    /// </summary>
    internal sealed class CoroutineQueueRunner : MonoBehaviour
    {
    }
}
