// Stand-in for DOTween's UI, Sprite and Audio modules (DG.Tweening): colour and fade tweens of UI graphics, sprites, canvas groups and audio sources.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class DOTweenModuleUI
    {
        #region Methods
        public static Tweener DOColor(this Graphic _target, Color _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Color start = _target.color;
                return _ratio => _target.color = DOTweenModuleSprite.Lerp(start, _endValue, _ratio);
            });
        }

        public static Tweener DOFade(this CanvasGroup _target, float _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                float start = _target.alpha;
                return _ratio => _target.alpha = start + (_endValue - start) * _ratio;
            });
        }
        #endregion
    }

    public static partial class DOTweenModuleSprite
    {
        #region Methods
        public static Tweener DOColor(this SpriteRenderer _target, Color _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Color start = _target.color;
                return _ratio => _target.color = Lerp(start, _endValue, _ratio);
            });
        }

        internal static Color Lerp(Color _start, Color _end, float _ratio)
        {
            return new Color(_start.r + (_end.r - _start.r) * _ratio, _start.g + (_end.g - _start.g) * _ratio, _start.b + (_end.b - _start.b) * _ratio, _start.a + (_end.a - _start.a) * _ratio);
        }
        #endregion
    }

    public static partial class DOTweenModuleAudio
    {
        #region Methods
        /// <summary>
        /// Tweens the volume.
        /// </summary>
        public static Tweener DOFade(this AudioSource _target, float _endValue, float _duration)
        {
            // The end volume is used as given in this stub, unlike DOTween, which clamps it to 0
            // to 1 before tweening.
            return new Tweener(_target, _duration, () =>
            {
                float start = _target.volume;
                return _ratio => _target.volume = start + (_endValue - start) * _ratio;
            });
        }
        #endregion
    }
}
