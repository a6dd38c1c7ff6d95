/*
 * Plays the intro comic in one of two modes chosen by edition data. On desktop, OnEnable activates
 * the desktop comic and Start hands control to DesktopComicsShow, whose finish event calls
 * CloseComics. Otherwise an animator drives the mobile comic, and each click or elapsed page delay
 * fires the NextFrame trigger and restarts the delay timer. ComicsShowedLastFrame raises
 * OnComicsFinished, which calls CloseComics to mark the comic closable.
 */
using System.Collections;
using Framework.Events;
using Game.Events;
using Game.Services;
using UnityEngine;
using UnityEngine.Events;
using Game.Editions;
using Framework.Types;

namespace Game.Panels
{
    public class StartComicsPanel : Panel, IInputClickHandler
    {
        #region Fields

        [SerializeField]
        Animator m_desktopComicsController;
        [SerializeField]
        Animator m_mobileComicsController;
        [SerializeField]
        private bool m_isComicsCanBeClosed;

        [SerializeField]
        private GameObject m_mobileComics;

        [SerializeField]
        private GameObject m_desktopComics;

        private static readonly int NEXT_FRAME_HASH = Animator.StringToHash("NextFrame");

        private Coroutine _waiter;

        [SerializeField]
        private float _pageDelay = 3f;

        #endregion Fields

        public bool IsComicsCanBeClosed
        {
            get { return m_isComicsCanBeClosed; }
            set { m_isComicsCanBeClosed = value; }
        }

        #region Properties

        private Animator ComicsController
        {
            get
            {
                // Without edition data the mobile animator is used, matching OnEnable, which
                // treats missing data as mobile.
                if (!Edition.HasData || !Edition.Data.IsDesktop)
                    return m_mobileComicsController;
                else
                    return m_desktopComicsController;
            }
        }

        [SerializeField]
        private ComicsFinished m_onComicsFinished = new ComicsFinished();
        private ComicsFinished OnComicsFinished
        {
            get { return m_onComicsFinished; }
        }

        #endregion Properties

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();

            if (Edition.HasData && Edition.Data.IsDesktop)
            {
                m_desktopComics.SetActive(true);
            }
            else
            {
                m_mobileComics.SetActive(true);
                var provider = EventServiceProvider;
                if (provider != null)
                    provider.AddListener<IInputClickHandler>(this);
                // Advances to the first frame immediately, which also starts the page timer.
                NextFrame();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            var provider = EventServiceProvider;
            if (provider != null)
                provider.RemoveListener<IInputClickHandler>(this);
        }

        void Start()
        {
            if (Edition.HasData && Edition.Data.IsDesktop)
            {
                var script = m_desktopComics.GetComponent<DesktopComicsShow>();
                script.enabled = true;
                script.isFinish.AddListener(CloseComics);
                script.StartShow();
            }
            else
                OnComicsFinished.AddListener(CloseComics);

            // Replaces the timer that OnEnable started through NextFrame, so the first automatic
            // advance comes a full delay after Start.
            SetWaiter();
        }

        #endregion MonoBehaviour

        #region IInputClickHandler implementation

        void IInputClickHandler.OnInputClick(Vector3 _position)
        {
            // Desktop clicks are handled by DesktopComicsShow and are ignored here.
            if (Edition.HasData && Edition.Data.IsDesktop) return;

            NextFrame();
        }

        #endregion IInputClickHandler implementation

        private void SetWaiter()
        {
            // Stopping the previous timer keeps a single pending auto-advance, so a click restarts
            // the countdown instead of adding another one.
            if(_waiter != null)
            {
                StopCoroutine(_waiter);
                _waiter = null;
            }
            _waiter = StartCoroutine(FrameDelayWaiter());
        }
        #region Methods

        public void NextFrame()
        {
            var controller = ComicsController;
            if (controller != null)
            {
                // A missing animator leaves both the frame and the timer alone, so auto-advance
                // stops.
                controller.SetTrigger(NEXT_FRAME_HASH);
                SetWaiter();
            }
        }

        private IEnumerator FrameDelayWaiter()
        {
            // Each timer fires once, and the NextFrame it calls starts the next one, giving an
            // advance every _pageDelay seconds (3 by default).
            yield return new WaitForSeconds(_pageDelay);
            NextFrame();
        }

        [System.Serializable]
        public class ComicsFinished : UnityEvent { }

        public void CloseComics()
        {
            // On the mobile path, the handler removes itself so a repeated finish event does not
            // run it again.
            IsComicsCanBeClosed = true;
            OnComicsFinished.RemoveListener(CloseComics);
        }

        public void ComicsShowedLastFrame()
        {
            OnComicsFinished.Invoke();
        }

        #endregion Methods
    }
}
