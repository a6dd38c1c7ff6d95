// Stand-in for DOTween (DG.Tweening): the DOTween class, which plays every tween once per frame of the engine stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the tweens that no sequence drives and advances them on EngineLoop.Tick by
    /// Time.deltaTime; EngineLoop.Cleared kills them all.
    /// </summary>
    public static partial class DOTween
    {
        #region Fields
        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static bool s_isInitialized;
        private static DOTweenComponent s_component;
        #endregion

        #region Properties
        /// <summary>
        /// DOTween's own object, which runs the WaitForCompletion coroutines; made again after a
        /// Clear destroyed it.
        /// </summary>
        internal static MonoBehaviour Component
        {
            get
            {
                if (s_component == null)
                {
                    s_component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                }

                return s_component;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hooks DOTween to the frame loop; creating the first tween does it too.
        /// </summary>
        public static void Init()
        {
            if (s_isInitialized)
            {
                return;
            }

            s_isInitialized = true;
            EngineLoop.Tick += Update;
            EngineLoop.Cleared += KillAll;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Kills the tweens whose target (or id) is the given object; returns how many.
        /// </summary>
        public static int Kill(object _targetOrId, bool _complete = false)
        {
            List<Tween> tweens = FindByTarget(_targetOrId);
            foreach (Tween tween in tweens)
            {
                tween.Kill(_complete);
            }

            return tweens.Count;
        }

        /// <summary>
        /// Sends the tweens of the target back to their start values and pauses them; returns how many.
        /// </summary>
        public static int Rewind(object _targetOrId, bool _includeDelay = true)
        {
            List<Tween> tweens = FindByTarget(_targetOrId);
            foreach (Tween tween in tweens)
            {
                tween.Rewind(_includeDelay);
                tween.m_isPlaying = false;
            }

            return tweens.Count;
        }

        internal static void Add(Tween _tween)
        {
            Init();
            s_tweens.Add(_tween);
        }

        internal static void Remove(Tween _tween)
        {
            s_tweens.Remove(_tween);
        }

        private static List<Tween> FindByTarget(object _targetOrId)
        {
            return s_tweens.FindAll(_tween => _tween.m_isActive && ReferenceEquals(_tween.m_target, _targetOrId));
        }

        /// <summary>
        /// One frame: the tweens that exist when it starts advance; ones made during it wait for the next.
        /// </summary>
        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_isActive && tween.m_isPlaying)
                {
                    tween.Advance(deltaTime);
                }
            }
        }

        /// <summary>
        /// Kills every tween without callbacks.
        /// </summary>
        private static void KillAll()
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                tween.Kill(false);
            }

            s_tweens.Clear();
        }
        #endregion
    }

    /// <summary>
    /// The behaviour of DOTween's own object.
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour { }
}
