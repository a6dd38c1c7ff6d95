/*
 * Animates a blender from a Progress value every frame. The animator speed and the fluid's
 * horizontal scroll speed are interpolated by progress, and the fluid height follows progress
 * until the goal in GlobalSettings is complete. The pointer and splash update only while the goal
 * is incomplete. Progress is sampled before its own Update, so each frame draws the previous
 * frame's value.
 */
using System;
using UnityEngine;
using Framework.Types;
using Game.Settings;

namespace Game.Panels
{
    /// <summary>
    /// Представляет класс, отвечающий за блендер.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [SelectionBase]
    public sealed class Blender : MonoBehaviour
    {
        /// <summary>
        /// Animator speeds at progress 0 and 1; intermediate progress interpolates between them.
        /// </summary>
        [RangeAttribute(0f, 1f)]
        [SerializeField]
        private float m_animatorSpeed0;

        [RangeAttribute(0f, 1f)]
        [SerializeField]
        private float m_animatorSpeed1 = 1f;

        [SerializeField]
        private Animator m_animator;
        [SerializeField]
        private BlenderFluid m_blenderFluid;
        [SerializeField]
        private BlenderPointer m_blenderPointer;
        [SerializeField]
        private BlenderSplash m_blenderSplash;

        [SerializeField]
        private Progress m_progress;

        [SerializeField]
        private GlobalSettings m_globalSettings;




        private Animator Animator
        {
            get { return m_animator; }
        }

        private float AnimatorSpeed0
        {
            get { return m_animatorSpeed0; }
        }

        private float AnimatorSpeed1
        {
            get { return m_animatorSpeed1; }
        }

        public BlenderFluid BlenderFluid
        {
            // When nothing was serialized, a new instance is created on first access, so Update
            // always has an object to call.
            get { return m_blenderFluid ?? (m_blenderFluid = new BlenderFluid()); }
        }

        public BlenderPointer BlenderPointer
        {
            get { return m_blenderPointer ?? (m_blenderPointer = new BlenderPointer()); }
        }

        private BlenderSplash BlenderSplash
        {
            get { return m_blenderSplash ?? (m_blenderSplash = new BlenderSplash()); }
        }

        public Progress Progress
        {
            get { return m_progress; }
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            Progress progress = this.Progress;

            // Read before progress.Update, so the visuals lag the stored progress by one frame.
            float value1 = progress.Value1;

            progress.Update(deltaTime);

            // Mathf.Lerp clamps its factor to [0,1]. With speeds 0 and 1 and a value of 0.25, the
            // animator runs at 0.25.
            this.Animator.speed = Mathf.Lerp(this.AnimatorSpeed0, this.AnimatorSpeed1, value1);

            BlenderFluid blenderFluid = this.BlenderFluid;
            BlenderPointer blenderPointer = this.BlenderPointer;
            BlenderSplash blenderSplash = this.BlenderSplash;

            blenderFluid.Update(value1, m_globalSettings);
            // m_globalSettings must be assigned, because it is dereferenced every frame here and
            // again inside BlenderFluid.Update.
            if (m_globalSettings.GoalCompleate == false)
            {
                blenderPointer.Update(value1);
                blenderSplash.Update(value1);
            }

            
        }
    }

    /// <summary>
    /// Представляет класс, отвечающий жидкость блендера.
    /// </summary>
    [Serializable]
    public sealed class BlenderFluid
    {
        /// <summary>
        /// x gives the horizontal point the fluid wraps back to, and y gives its height at progress
        /// 0.
        /// </summary>
        [SerializeField]
        public Vector2 m_anchoredPosition0 = new Vector2(0f, -20f);

        [SerializeField]
        private Vector2 m_anchoredPosition1 = new Vector2(58f, 30f);

        [RangeAttribute(10f, 300f)]
        [SerializeField]
        private float m_velocityX0 = 10f;

        [RangeAttribute(10f, 300f)]
        [SerializeField]
        private float m_velocityX1 = 300f;

        [SerializeField]
        private RectTransform m_rectTransform;



        private RectTransform RectTransform
        {
            get { return m_rectTransform; }
        }

        private Vector2 AnchoredPosition0
        {
            get { return m_anchoredPosition0; }
        }

        private Vector2 AnchoredPosition1
        {
            get { return m_anchoredPosition1; }
        }

        private float VelocityX0
        {
            get { return m_velocityX0; }
        }

        private float VelocityX1
        {
            get { return m_velocityX1; }
        }


        public void Update(float _progress, Game.Settings.GlobalSettings _global)
        {
            // At exactly zero progress, the fluid neither scrolls nor moves vertically.
            if(_progress == 0f)
            {
                return;
            }

            RectTransform rectTransform = this.RectTransform;
            Vector2 anchoredPosition = rectTransform.anchoredPosition;

            float x = anchoredPosition.x;
            Vector2 anchoredPosition0 = this.AnchoredPosition0;
            float x0 = anchoredPosition0.x;
            float y0 = anchoredPosition0.y;
            Vector2 anchoredPosition1 = this.AnchoredPosition1;
            float x1 = anchoredPosition1.x;
            float y1 = anchoredPosition1.y;
            float velocityX0 = this.VelocityX0;
            float velocityX1 = this.VelocityX1;
            // With the default velocities, a progress of 0.5 gives 155 units per second, so a 0.02
            // s frame moves it 3.1.
            float velocityX = Mathf.Lerp(velocityX0, velocityX1, _progress);
            float deltaTime = Time.deltaTime;
            float deltaX = velocityX * deltaTime;

            x += deltaX;

            // Wrapping subtracts x1 and adds x0, so any overshoot is kept; with x0 0 and x1 58, an
            // x of 59 becomes 1.
            if(x > x1)
            {
                x -= x1;
                x += x0;
            }

            // Once the goal is complete, the height stays at its last value while the horizontal
            // scroll continues.
            if (_global.GoalCompleate == false)
            {
                // With the default heights of -20 and 30, a progress of 0.5 gives 5.
                float y = Mathf.Lerp(y0, y1, _progress);
                anchoredPosition.y = y;
            }

            anchoredPosition.x = x;
            rectTransform.anchoredPosition = anchoredPosition;
        }
    }
}
