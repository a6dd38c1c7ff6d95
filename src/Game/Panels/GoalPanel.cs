/*
 * Shows the level's goal text for a limited time, then hides itself after AutoHideTime seconds or
 * at once on Escape. While enabled it reports a pause through the event service, and it lifts the
 * pause on disable. Start launches the auto-hide coroutine and fills the description from the
 * first Gameplay found in the scene. Both hide routes meet in HidePanel, which slides the panel
 * out and hides the fade panel if one exists. It also makes every BoosterButton's Button
 * interactable and calls OnHideAction once the slide finishes.
 */
using System.Collections;
using System.Text;
using DG.Tweening;
using Game.Boosters;
using Game.Gameplays;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    /// <summary>
    /// Панель, отображающая цели уровня.
    /// </summary>
    public sealed class GoalPanel : Panel, IEscapeKeyReaction
    {
        #region Fields

        [SerializeField, Tooltip("Время в секундах. По истечении этого времени панель скроется сама.")]
        private float m_autoHideTime = 5f;
        
        [SerializeField] private Text m_taskDescriptionField = null;
        
        private Coroutine m_autohideCoroutine = null;

        /// <summary>
        /// Set before HidePanel runs on either route, so ForceHidePanel cannot start a second hide.
        /// </summary>
        private bool m_isHiding = false;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Called without a null check once the hide animation completes, so it must be assigned
        /// before the panel hides.
        /// </summary>
        public System.Action OnHideAction { get; set; }

        private string TaskDescription
        {
            set
            {
                if (m_taskDescriptionField != null)
                {
                    m_taskDescriptionField.text = value;
                }
            }
        }

        private float AutoHideTime
        {
            get { return m_autoHideTime; }
        }
        #endregion // Properties

        #region Methods: Unity

        protected override void OnDisable()
        {
            base.OnDisable();

            this.EventServiceProvider.OnPause(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            this.EventServiceProvider.OnPause(true);
        }

        private void Start()
        {
            m_autohideCoroutine = this.StartCoroutine(this.DoAutohideRoutine());
            this.UpdateTaskDescription();
        }
        
        private void Update()
        {
            if (m_isHiding) return;
        }

        #endregion // Methods: Unity

        #region Methods: IEscapeKeyReaction

        void IEscapeKeyReaction.React()
        {
            this.ForceHidePanel();
        }

        #endregion // Methods: IEscapeKeyReaction

        #region Methods

        private IEnumerator DoAutohideRoutine()
        {
            yield return new WaitForSeconds(AutoHideTime);

            m_isHiding = true;

            this.HidePanel();
        }

        private IEnumerator DoHidePanelRoutine()
        {
            // Waits until the UI service finishes sliding the panel to the middle right, then runs
            // OnHideAction.
            yield return this.UIServiceProvider.DoHidePanel<GoalPanel>(EHideAnimation.SlideToMiddleRight);
            this.OnHideAction();
        }

        /// <summary>
        /// Скрывает панель мгновенно. Применяется в случае, если на экране присутствует анимирующий объект.
        /// </summary>
        private void ForceHidePanel()
        {
            // Escape before Start has run (no coroutine yet) or after hiding began does nothing.
            if (m_autohideCoroutine == null || m_isHiding)
            {
                return;
            }
        
            this.StopCoroutine(m_autohideCoroutine);
            // Stops any DOTween tween still running on the panel's transform before the slide-out
            // starts.
            this.transform.DOKill();
            
            m_isHiding = true;
            this.HidePanel();
        }

        private void HidePanel()
        {
            this.StartCoroutine(DoHidePanelRoutine());
            FadePanel fadePanel;
            if (this.ContentServiceProvider.TryGetFadePanel(out fadePanel))
            {
                this.UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
            }
            this.SetBoosterInteractive();
        }

        private void UpdateTaskDescription()
        {
            StringBuilder message = new StringBuilder();
            
            // If no Gameplay exists, the description field keeps its current text.
            var gameplay = FindObjectOfType<Gameplay>();

            if (gameplay == null)
            {
                return;
            }
            
            if (gameplay is CustomersGameplay)
            {
                // Customer levels get their own line first, then the same time and move lines as
                // other gameplays. A level with neither limit gives empty text, or just the
                // customer line.
                GetDataFromCustomersGameplay(gameplay as CustomersGameplay, ref message);
            }
            else
            {
                GetDataFromGameplay(gameplay, ref message);
            }

            this.TaskDescription = message.ToString();
        }

        private void GetDataFromCustomersGameplay(CustomersGameplay _gameplay, ref StringBuilder _message)
        {
            var localizationServiceProvider = this.LocalizationServiceProvider;
            var text = localizationServiceProvider.GetString("msg_gameplay_customers_max_description");
            _message.AppendLine(text);

            this.GetDataFromGameplay(_gameplay, ref _message);
        }

        private void GetDataFromGameplay(Gameplay _gameplay, ref StringBuilder _message)
        {
            var localizationServiceProvider = this.LocalizationServiceProvider;
            if (_gameplay.HasTimeLimit)
            {
                var text = localizationServiceProvider.GetString("msg_gameplay_time_max_description");
                _message.AppendLine(text);
            }
            if (_gameplay.HasMoveLimit)
            {
                var text = localizationServiceProvider.GetString("msg_gameplay_moves_max_description");
                _message.AppendLine(text);
            }
        }

        private void SetBoosterInteractive()
        {
            // Covers every BoosterButton in the scene; each one needs a Button component on the
            // same GameObject.
            var array = FindObjectsOfType<BoosterButton>();

            foreach (var element in array)
            {
                var button = element.gameObject.GetComponent<Button>();
                button.interactable = true;
            }
        }

        #endregion // Methods
    }
}
