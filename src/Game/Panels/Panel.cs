/*
 * Abstract base for UI panels on a Canvas and CanvasGroup: the canvas's enabled flag is the shown
 * state, the group's interactable flag is interactivity, and disabling raycast blocking is the
 * lock. Enable and disable are rebroadcast as events, and Awake sets the CanvasScaler's
 * width/height match for the edition. Show and hide requests pick a slide or a fade, start it as a
 * coroutine on this component and return that coroutine, so callers can yield on it until the
 * DOTween animation ends.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using Game.Editions;
using Game.Services;
using Game.Settings;
using Framework.Types;
using UnityEngine.UI;

namespace Game.Panels
{
    /// <summary>
    /// Panel.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Canvas), typeof(CanvasGroup))]
    public abstract class Panel : Entity
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action OnLockChanged = () => { };
        public event Action OnEnableEvent = () => { };
        public event Action OnDisableEvent = () => { };

        public bool IsInteractable
        {
            get
            {
                var canvasGroup = CanvasGroup;
                var result = canvasGroup.interactable;
                return result;
            }
            set
            {
                var canvasGroup = CanvasGroup;
                canvasGroup.interactable = value;
            }
        }

        public bool IsShowed
        {
            get
            {
                var canvas = Canvas;
                return canvas.enabled;
            }
            set
            {
                var canvas = Canvas;
                canvas.enabled = value;
            }
        }

        public bool IsLocked
        {
            get
            {
                var canvasGroup = CanvasGroup;
                return !canvasGroup.blocksRaycasts;
            }
            set
            {
                var canvasGroup = CanvasGroup;                
                // Raised before blocksRaycasts changes, so a handler reading IsLocked still sees
                // the old state.
                OnLockChanged();
                canvasGroup.blocksRaycasts = !value;
            }
        }

        private void Awake()
        {
            CorrectCanvasScaler();
        }

        protected virtual void OnDisable()
        {
            OnDisableEvent();
        }

        protected virtual void OnEnable()
        {
            OnEnableEvent();
        }

        #region DoAnimation

        /// <summary>
        /// Длительность анимации закрытия панелиs.
        /// </summary>
        public float AnimationPanelHideDuration
        {
            get
            {
                // Every duration and offset in this region is a fixed 1: one second, or one world
                // unit of overshoot.
                return 1f;
            }
        }

        /// <summary>
        /// Смещение панели при закрытии.
        /// </summary>
        public float AnimationPanelHideOffset
        {
            get
            {
                return 1f;
            }
        }

        /// <summary>
        /// Длительность анимации открытия панелиs.
        /// </summary>
        public float AnimationPanelShowDuration
        {
            get
            {
                return 1f;
            }
        }

        /// <summary>
        /// Смещение панели при показе.
        /// </summary>
        public float AnimationPanelShowOffset
        {
            get
            {
                return 1f;
            }
        }  

        public GlobalSettings GlobalSettings
        {
            // Resolved through the service locator on every access; nothing is cached.
            get { return Singleton<ServiceLocator>.Instance.GameServiceProvider.GlobalSettings; }
        }

        #endregion
        #region Animation

        private IEnumerator DoAnimationFadeRoutine(float _alpha0, float _alpha1, float _duration,
            float _delay)
        {
            // The locker spans the delay and the whole fade and is disposed when the routine runs
            // to its end.
            using (AutoLocker.Create(this))
            {
                if (_delay > 0)
                {
                    yield return new WaitForSeconds(_delay);
                }

                // A zero duration skips the tween and sets the final alpha directly, after any
                // delay.
                if (_duration > 0)
                {
                    var canvasGroup = CanvasGroup;
                    // The start alpha is forced first, so the fade covers the full range whatever
                    // the current alpha is.
                    canvasGroup.alpha = _alpha0;

                    var tweener = canvasGroup.DOFade(_alpha1, _duration);
                    yield return tweener.WaitForCompletion();
                }
                else
                {
                    var canvasGroup = CanvasGroup;
                    canvasGroup.alpha = _alpha1;
                }
            }
        }

        private IEnumerator DoAnimationMoveSmoothRoutine(Vector3 _position0, Vector3 _position1, float _offset,
            float _duration, float _delay)
        {
            // Moves the AnchorForMovePanel on the first child when present, otherwise the panel
            // itself.
            Entity panel = transform.gameObject.transform.GetChild(0).GetComponent<AnchorForMovePanel>();
            if (!panel)
            {
                panel = this;
            }
            using (AutoLocker.Create(panel))
            {
                if (_delay > 0)
                {
                    yield return new WaitForSeconds(_delay);
                }

                if (_duration > 0)
                {
                    var movement = _position1 - _position0;
                    var movementNormalized = movement.normalized;

                    // Корректировка анимации движения относительно размера панели. 
                    var panelTransform = panel.Transform;
                    var panelTransformLocalScale = panelTransform.localScale;
                    // Vector3.Scale works per axis, so only the axes of movement are squashed or
                    // stretched, by 10%.
                    var localScaleOffset = Vector3.Scale(movementNormalized, panelTransformLocalScale * 0.1f);

                    var localScale0 = panelTransformLocalScale - localScaleOffset;
                    var localScale1 = panelTransformLocalScale + localScaleOffset;
                    var localScale2 = panelTransformLocalScale;

                    // Three phases of 25%, 50% and 25% of the duration: pull back by _offset while
                    // squashing, overshoot the target by _offset while stretching, then settle on
                    // the target at the original scale. Sliding right with offset 1, scale 1 and
                    // duration 1 gives 0.25 s to start minus 1 at x-scale 0.9, 0.5 s to end plus 1
                    // at 1.1, and 0.25 s to end at 1.
                    var positionOffset = movementNormalized * _offset;
                    var position0 = _position0 - positionOffset;
                    var position1 = _position1 + positionOffset;
                    var position2 = _position1;

                    var duration0 = _duration * 0.25f;
                    var duration1 = _duration * 0.5f;
                    var duration2 = _duration * 0.25f;

                    var tweener0 = panelTransform.DOScale(localScale0, duration0);
                    var tweener1 = panelTransform.DOScale(localScale1, duration1);
                    var tweener2 = panelTransform.DOScale(localScale2, duration2);

					// DOMove begins wherever the transform currently is; _position0 only sets the
					// pull-back target.
					var tweener3 = panelTransform.DOMove(position0, duration0);
					var tweener4 = panelTransform.DOMove(position1, duration1);
					var tweener5 = panelTransform.DOMove(position2, duration2);

                    var sequence = DOTween.Sequence();
                    // Join runs each move alongside its scale, and Append chains the three phases
                    // one after another.
                    sequence.Append(tweener0).Join(tweener3);
                    sequence.Append(tweener1).Join(tweener4);
                    sequence.Append(tweener2).Join(tweener5);

                    yield return sequence.WaitForCompletion();
                }
                else
                {
                    var panelTransform = panel.Transform;
                    // With no duration the panel is placed on the target at once, with no scale
                    // change.
                    panelTransform.position = _position1;
                }
            }
        }

        private YieldInstruction DoAnimationFade(float _alpha0, float _alpha1, float _duration, float _delay)
        {
            // Runs on this component, so the animation stops if the panel's GameObject is
            // deactivated.
            var result = StartCoroutine(DoAnimationFadeRoutine(_alpha0, _alpha1, _duration, _delay));
            return result;
        }

        public YieldInstruction DoAnimationHide(EHideAnimation _hideAnimation, float _delay = 0)
        {
            var uiServiceProvider = UIServiceProvider;

            var duration = AnimationPanelHideDuration;
            var offset = AnimationPanelHideOffset;

            YieldInstruction yieldInstruction = null;

            // Every slide-out starts from the middle centre; a value the switch does not handle
            // leaves the result null, which a yielding caller waits on for just one frame.
            switch (_hideAnimation)
            {
                case EHideAnimation.SlideToTopCenter:
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleCenterPosition, uiServiceProvider.TopCenterposition, offset, duration, _delay);
                    break;

                case EHideAnimation.SlideToMiddleRight:
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleCenterPosition, uiServiceProvider.MiddleRightPosition, offset, duration, _delay);
                    break;

                case EHideAnimation.SlideToBottomCenter:
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleCenterPosition, uiServiceProvider.BottomCenterPosition, offset, duration, _delay);
                    break;

                case EHideAnimation.SlideToMiddleLeft:
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleCenterPosition, uiServiceProvider.MiddleLeftPosition, offset, duration, _delay);
                    break;

                case EHideAnimation.FadeOut:
                    yieldInstruction = DoAnimationFade(1f, 0f, duration, _delay);
                    break;
            }

            return yieldInstruction;
        }

        private YieldInstruction DoAnimationMoveSmooth(Vector3 _position0, Vector3 _position1, float _offset,
            float _duration, float _delay)
        {
            var result = StartCoroutine(DoAnimationMoveSmoothRoutine(_position0, _position1, _offset, _duration, _delay));
            return result;
        }

        public YieldInstruction DoAnimationShow(EShowAnimation _showAnimation, float _delay = 0)
        {
            var uiServiceProvider = UIServiceProvider;

            var duration = AnimationPanelShowDuration;
            var offset = AnimationPanelShowOffset;

            YieldInstruction yieldInstruction = null;

            switch (_showAnimation)
            {
                case EShowAnimation.SlideFromTopCenter:
                    // Child 0 is first moved to a fixed start point, so the first tween phase runs
                    // from there and not from wherever it last stopped.
                    transform.GetChild(0).position = new Vector3(0f, 1000f, 1000f);
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.TopCenterposition, uiServiceProvider.MiddleCenterPosition, offset, duration, _delay);
                    break;

                case EShowAnimation.SlideFromMiddleRight:
                    transform.GetChild(0).position = new Vector3(1000f, 0f, 1000f);
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleRightPosition, uiServiceProvider.MiddleCenterPosition, offset, duration, _delay);
                    break;

                case EShowAnimation.SlideFromBottomCenter:
                    transform.GetChild(0).position = new Vector3(0f, -1000f, 1000f);
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.BottomCenterPosition, uiServiceProvider.MiddleCenterPosition, offset, duration, _delay);
                    break;

                case EShowAnimation.SlideFromMiddleLeft:
                    transform.GetChild(0).position = new Vector3(-1000f, 0f, 1000f);
                    yieldInstruction = DoAnimationMoveSmooth(uiServiceProvider.MiddleLeftPosition, uiServiceProvider.MiddleCenterPosition, offset, duration, _delay);
                    break;

                case EShowAnimation.FadeIn:
                    yieldInstruction = DoAnimationFade(0f, 1f, duration, _delay);
                    break;
            }

            return yieldInstruction;
        }

        #endregion

        /// <summary>
        /// Virtual so a subclass can change the rule; called from Awake.
        /// </summary>
        protected virtual void CorrectCanvasScaler()
        {
            var canvasScaler = GetComponent<CanvasScaler>();
            if (Edition.HasData && Edition.Data.IsDesktop && canvasScaler)
            {
                // Desktop matches height (1) and everything else matches width (0); without a
                // CanvasScaler nothing changes.
                canvasScaler.matchWidthOrHeight = 1f;
            }
            else if (canvasScaler)
            {
                canvasScaler.matchWidthOrHeight = 0f;
            }
        }
    }
}
