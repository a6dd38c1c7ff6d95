// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, played by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutSine, OutQuad, OutExpo, InOutCirc }

    public enum PathType { Linear, CatmullRom }

    /// <summary>
    /// Orientation of a path's target; it only matters with a look-at, which the game never sets.
    /// </summary>
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    /// <summary>
    /// A tween or a sequence. It waits its delay, reads its start values, then sets its values every
    /// frame until the end of its last loop; then OnComplete runs and, unless nested, it is killed.
    /// </summary>
    public abstract partial class Tween
    {
        #region Fields
        internal object m_target;
        internal float m_delay;
        internal float m_duration;
        internal int m_loops = 1;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onComplete;
        internal Sequence m_sequenceParent;
        internal float m_sequencedPosition;
        internal bool m_isActive = true;
        internal bool m_isPlaying = true;
        internal bool m_isComplete;
        private bool m_isStarted;
        private float m_elapsedDelay;
        private float m_elapsed;
        private int m_completedLoops;
        #endregion

        #region Constructors
        internal Tween()
        {
            DOTween.Add(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Length of all the loops; infinite for infinite loops.
        /// </summary>
        internal float FullDuration
        {
            get { return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the start values; false when the target is gone.
        /// </summary>
        protected abstract bool Startup();

        /// <summary>
        /// Sets the values at a position inside one loop; false when the target is gone.
        /// </summary>
        protected abstract bool Apply(float _position);

        /// <summary>
        /// Sets the values back to the start of a loop (for a sequence, last tween first).
        /// </summary>
        protected virtual void ApplyStart()
        {
            Apply(0f);
        }

        /// <summary>
        /// One frame of a tween that no sequence drives.
        /// </summary>
        internal void Advance(float _deltaTime)
        {
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += _deltaTime;
                if (m_elapsedDelay < m_delay)
                {
                    return;
                }

                _deltaTime = m_elapsedDelay - m_delay;
                m_elapsedDelay = m_delay;
            }

            Goto(m_elapsed + _deltaTime);
        }

        /// <summary>
        /// Plays forward to the given time since the start (delay excluded), through loop ends, up
        /// to the completion.
        /// </summary>
        internal void Goto(float _elapsed)
        {
            if (!m_isActive || m_isComplete)
            {
                return;
            }

            if (!m_isStarted)
            {
                if (!Run(Startup))
                {
                    return;
                }

                m_isStarted = true;
            }

            if (_elapsed >= FullDuration)
            {
                m_elapsed = FullDuration;
                m_completedLoops = m_loops;
                if (!Run(() => Apply(m_duration)))
                {
                    return;
                }

                m_isComplete = true;
                Invoke(m_onComplete);
                if (m_sequenceParent == null)
                {
                    Kill(false);
                }

                return;
            }

            int loops = m_duration > 0f ? (int)(_elapsed / m_duration) : 0;
            if (loops > m_completedLoops)
            {
                // Restart: the loop runs to its end, then everything goes back to the start.
                if (!Run(() => Apply(m_duration)))
                {
                    return;
                }

                ApplyStart();
                m_completedLoops = loops;
            }

            m_elapsed = _elapsed;
            Run(() => Apply(_elapsed - loops * m_duration));
        }

        /// <summary>
        /// Back to the start values, not complete; with _includeDelay the delay is waited again.
        /// </summary>
        internal void Rewind(bool _includeDelay)
        {
            if (m_isStarted && m_isActive)
            {
                ApplyStart();
            }

            m_elapsed = 0f;
            m_completedLoops = 0;
            m_isComplete = false;
            if (_includeDelay)
            {
                m_elapsedDelay = 0f;
            }
        }

        /// <summary>
        /// Jumps to the end values and runs OnComplete; tweens with infinite loops are left as they are.
        /// </summary>
        internal void Complete()
        {
            if (!m_isActive || m_isComplete || m_loops < 0)
            {
                return;
            }

            m_elapsedDelay = m_delay;
            Goto(FullDuration);
        }

        internal virtual void Kill(bool _complete)
        {
            if (!m_isActive)
            {
                return;
            }

            if (_complete)
            {
                Complete();
            }

            m_isActive = false;
            DOTween.Remove(this);
        }

        /// <summary>
        /// Runs a step on the target; a target gone (or failing) kills the tween. Only an exception
        /// is logged.
        /// </summary>
        private bool Run(Func<bool> _step)
        {
            bool isTargetAlive;
            try
            {
                isTargetAlive = _step();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                isTargetAlive = false;
            }

            if (!isTargetAlive)
            {
                Kill(false);
            }

            return isTargetAlive;
        }

        /// <summary>
        /// Runs a callback; an exception in it is logged and the tween goes on.
        /// </summary>
        private static void Invoke(TweenCallback _callback)
        {
            if (_callback == null)
            {
                return;
            }

            try
            {
                _callback();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
        #endregion
    }

    /// <summary>
    /// A tween of one value of one component, made by the shortcut extensions.
    /// </summary>
    public partial class Tweener : Tween
    {
        #region Fields
        private readonly UnityEngine.Object m_component;
        private readonly Func<Action<float>> m_startup;
        private Action<float> m_setter;
        #endregion

        #region Constructors
        /// <summary>
        /// _startup reads the start value and gives the setter of the eased ratio (0 start, 1 end).
        /// </summary>
        internal Tweener(UnityEngine.Object _component, float _duration, Func<Action<float>> _startup)
        {
            m_component = _component;
            m_target = _component;
            m_duration = _duration;
            m_startup = _startup;
        }
        #endregion

        #region Methods
        protected override bool Startup()
        {
            if (m_component == null)
            {
                return false;
            }

            m_setter = m_startup();
            return true;
        }

        protected override bool Apply(float _position)
        {
            if (m_component == null)
            {
                return false;
            }

            float ratio = m_duration > 0f ? Easing.Evaluate(m_ease, _position / m_duration) : 1f;
            m_setter(ratio);
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Tweens placed on a timeline and played by it.
    /// </summary>
    public sealed partial class Sequence : Tween
    {
        #region Fields
        private readonly List<Tween> m_children = new List<Tween>();
        private float m_lastInsertTime;
        #endregion

        #region Constructors
        internal Sequence() { }
        #endregion

        #region Properties
        /// <summary>
        /// Where the last tween was placed; Join places the next one there too.
        /// </summary>
        internal float LastInsertTime
        {
            get { return m_lastInsertTime; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Places the tween at the position (plus its own delay); the sequence plays it from then on.
        /// </summary>
        internal void Insert(float _position, Tween _tween)
        {
            DOTween.Remove(_tween);
            _tween.m_sequenceParent = this;
            _position += _tween.m_delay;
            _tween.m_delay = 0f;
            _tween.m_sequencedPosition = _position;
            m_lastInsertTime = _position;
            m_duration = Math.Max(m_duration, _position + _tween.FullDuration);
            m_children.Add(_tween);
        }

        protected override bool Startup()
        {
            return true;
        }

        protected override bool Apply(float _position)
        {
            foreach (Tween child in m_children)
            {
                if (_position >= child.m_sequencedPosition)
                {
                    child.Goto(_position - child.m_sequencedPosition);
                }
            }

            return true;
        }

        protected override void ApplyStart()
        {
            for (int i = m_children.Count - 1; i >= 0; i--)
            {
                m_children[i].Rewind(true);
            }
        }

        internal override void Kill(bool _complete)
        {
            base.Kill(_complete);
            foreach (Tween child in m_children)
            {
                child.m_isActive = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// The ease curves: ratio of the way done at a ratio of the time, both 0 to 1.
    /// </summary>
    internal static class Easing
    {
        internal static float Evaluate(Ease _ease, float _time)
        {
            double t = Math.Clamp(_time, 0f, 1f);
            switch (_ease)
            {
                case Ease.Linear:
                    return (float)t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.OutExpo:
                    return t >= 1.0 ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
                case Ease.InOutCirc:
                    return t < 0.5
                        ? (float)(0.5 * (1.0 - Math.Sqrt(1.0 - 4.0 * t * t)))
                        : (float)(0.5 * (Math.Sqrt(1.0 - (2.0 * t - 2.0) * (2.0 * t - 2.0)) + 1.0));
                default:
                    return (float)(t * (2.0 - t));
            }
        }
    }
}
