/*
 * Raises OnClickOutRect when a press lands outside its RectTransform, but only while it holds the
 * highest layer in the shared GlobalSettings.CurentRectLayer counter. Enabling raises the counter
 * and records that layer. Presses are only heard after a non-fade panel finishes showing. After
 * the event fires once, the reaction stays silent until it is enabled again. Lowering the counter
 * is left to the subscriber, as OptionsPanel does.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game.Panels
{
    using Game.Events;
    using Game.Services;
    using Game.Settings;
    using Framework.Events;

    public class OutClickReaction : AComponent,
        IEndPanelShow,
        IInputClickDownHandler,
        IEndPanelHide
    {
        GlobalSettings _globalSettings;

        public UnityAction OnClickOutRect;

        GlobalSettings GlobalSettings
        {
            get
            {
                if (_globalSettings == null)
                    _globalSettings = GameServiceProvider.GlobalSettings;

                return _globalSettings;
            }
        } 

        /// <summary>
        /// Layer claimed at enable: if this one is enabled at count 1 and another reaction raises
        /// it to 2, presses are ignored here until the count falls back to 1.
        /// </summary>
        int m_layer;
        /// <summary>
        /// Set when the event fires, so each enable triggers at most one close.
        /// </summary>
        bool isHiding;

        protected void OnDisable()
        {
            var eventServiceProvider = EventServiceProvider;
            if (null != eventServiceProvider)
            {
                eventServiceProvider.RemoveListener<IInputClickDownHandler>(this);
                eventServiceProvider.RemoveListener<IEndPanelShow>(this);
            }
        }

        protected void OnEnable()
        {           
            GlobalSettings.CurentRectLayer += 1;
            m_layer = GlobalSettings.CurentRectLayer;
            isHiding = false;
            EventServiceProvider.AddListener<IEndPanelShow>(this);
        }

        #region IEndPanelShow

        void IEndPanelShow.OnEndPanelShow(Panel _panel)
        {
            // Fade panels finishing their show are ignored; the first other panel to finish
            // switches this from waiting for a show to listening for presses and hide ends.
            if (_panel is FadePanel)
                return;

            var eventServiceProvider = EventServiceProvider;
            if (null != eventServiceProvider)
            {
                eventServiceProvider.AddListener<IInputClickDownHandler>(this);
                eventServiceProvider.AddListener<IEndPanelHide>(this);
                eventServiceProvider.RemoveListener<IEndPanelShow>(this);
            }
        }
        #endregion

        #region IEndPanelHide

        void IEndPanelHide.OnEndPanelHide(Panel _panel)
        {
            // Only the end of a fade panel's hide, after this reaction has fired, stops the hide
            // listening.
            if (!(_panel is FadePanel) || !isHiding)
                return;

            var eventServiceProvider = EventServiceProvider;
            if (null != eventServiceProvider)
            {
                eventServiceProvider.RemoveListener<IEndPanelHide>(this);
            }
        }
        #endregion

        #region IInputClickDownHandler    

        void IInputClickDownHandler.OnInputClickPress(Vector3 _position)
        {
            if (isHiding || m_layer != GlobalSettings.CurentRectLayer)
                        return;

            bool containsPoint = RectTransformUtility.RectangleContainsScreenPoint(RectTransform, _position, Camera);
            // A press inside the rect, or with no subscriber, changes nothing and leaves isHiding
            // false.
            if (!containsPoint && OnClickOutRect != null)
            {                
                isHiding = true;
                OnClickOutRect();
            }
        }

        #endregion
    }
}
