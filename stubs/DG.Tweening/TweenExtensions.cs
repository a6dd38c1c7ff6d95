// Stand-in for DOTween (DG.Tweening): controls and queries of a tween.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class TweenExtensions
    {
        #region Methods
        /// <summary>
        /// Jumps to the end values and runs OnComplete; no effect on infinite loops.
        /// </summary>
        public static void Complete(this Tween _tween)
        {
            _tween.Complete();
        }

        /// <summary>
        /// False once the tween is killed (which a completed tween is, unless nested).
        /// </summary>
        public static bool IsActive(this Tween _tween)
        {
            return _tween.m_isActive;
        }

        public static bool IsComplete(this Tween _tween)
        {
            return _tween.m_isComplete;
        }

        /// <summary>
        /// A coroutine (on DOTween's own object) that waits while the tween is active and not complete.
        /// </summary>
        public static YieldInstruction WaitForCompletion(this Tween _tween)
        {
            return DOTween.Component.StartCoroutine(WaitWhileActive(_tween));
        }

        private static IEnumerator WaitWhileActive(Tween _tween)
        {
            while (_tween.m_isActive && !_tween.m_isComplete)
            {
                yield return null;
            }
        }
        #endregion
    }
}
