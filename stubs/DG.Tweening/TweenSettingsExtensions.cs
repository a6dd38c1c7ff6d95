// Stand-in for DOTween (DG.Tweening): the settings of a tween and the building of sequences.
namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        #region Settings
        /// <summary>
        /// Time waited before the tween starts (and reads its start values).
        /// </summary>
        public static T SetDelay<T>(this T _tween, float _delay) where T : Tween
        {
            _tween.m_delay = _delay;
            return _tween;
        }

        public static T SetEase<T>(this T _tween, Ease _ease) where T : Tween
        {
            _tween.m_ease = _ease;
            return _tween;
        }

        /// <summary>
        /// Number of loops, -1 for infinite ones; each loop restarts from the start values.
        /// </summary>
        public static T SetLoops<T>(this T _tween, int _loops) where T : Tween
        {
            _tween.m_loops = _loops < -1 ? -1 : _loops == 0 ? 1 : _loops;
            return _tween;
        }

        /// <summary>
        /// The object DOTween.Kill and DOTween.Rewind find the tween by.
        /// </summary>
        public static T SetTarget<T>(this T _tween, object _target) where T : Tween
        {
            _tween.m_target = _target;
            return _tween;
        }

        public static T OnComplete<T>(this T _tween, TweenCallback _action) where T : Tween
        {
            _tween.m_onComplete = _action;
            return _tween;
        }
        #endregion

        #region Sequences
        /// <summary>
        /// Places the tween at the end of the sequence.
        /// </summary>
        public static Sequence Append(this Sequence _sequence, Tween _tween)
        {
            _sequence.Insert(_sequence.m_duration, _tween);
            return _sequence;
        }

        /// <summary>
        /// Places the tween where the last one was placed, so both play together.
        /// </summary>
        public static Sequence Join(this Sequence _sequence, Tween _tween)
        {
            _sequence.Insert(_sequence.LastInsertTime, _tween);
            return _sequence;
        }
        #endregion
    }
}
