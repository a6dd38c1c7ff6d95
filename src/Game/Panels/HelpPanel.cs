/*
 * Pages through a list of help pages, each a banner sprite plus a localized description, using
 * continue and back buttons. It closes on Escape, on an outside click or through
 * OnCloseButtonClick. Each enable restarts at page 0 and adds the button and outside-click
 * listeners, and OnDisable removes them, so re-enabling does not stack handlers. Closing lowers
 * GlobalSettings.CurentRectLayer, as FinishPanel.Close does, and hides the fade panel if one
 * exists together with this panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    /// <summary>
    /// Панель подсказки.
    /// </summary>
    public sealed class HelpPanel : Panel, IEscapeKeyReaction
    {
        #region Fields
        
        [SerializeField] private Image m_bannerImage = null;
        
        [SerializeField] private Text m_descriptionTextField = null;
        
        [SerializeField] private Button m_continueButton = null;
        [SerializeField] private Button m_backButton = null;
        
        [SerializeField] private HelpPageData[] m_helpPagesDataArray = null;

        [SerializeField] private OutClickReaction m_outClickObj;
        #endregion // Fields

        #region Properties
        private OutClickReaction OutClickObject
        {
            get { return m_outClickObj; }
        }
        
        private string DescriptionText
        {
            set
            {
                if (m_descriptionTextField != null)
                {
                    m_descriptionTextField.text = value;
                }
            }
        }

        private Image BannerImage
        {
            get { return m_bannerImage; }
        }

        private HelpPageData[] HelpPagesDataArray
        {
            // Replaces a null array with an empty one, so Length can always be read; with no
            // pages, ShowHelpPage(0) only logs an error.
            get
            {
                if (m_helpPagesDataArray == null)
                {
                    m_helpPagesDataArray = new HelpPageData[0];
                }
                return m_helpPagesDataArray;
            }
        }

        /// <summary>
        /// Starts at 0 on every enable. Continue and back change it by one, and the buttons'
        /// visibility keeps it inside the page range.
        /// </summary>
        private int CurrentHelpPageIndex { get; set; }

        #endregion // Properties

        #region Methods: Life-Cycle

        protected override void OnEnable()
        {
            base.OnEnable();

            // This is subscribed on every enable and removed in OnDisable and OnCloseButtonClick.
            OutClickObject.OnClickOutRect += OnCloseButtonClick;

            this.CurrentHelpPageIndex = 0;
            this.ShowHelpPage(this.CurrentHelpPageIndex);
            
            // Added on every enable and removed in OnDisable, so while enabled each button has one
            // listener from this panel.
            m_continueButton.onClick.AddListener(this.OnContinueButtonClick);
            m_backButton.onClick.AddListener(this.OnBackButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            m_continueButton.onClick.RemoveListener(this.OnContinueButtonClick);
            m_backButton.onClick.RemoveListener(this.OnBackButtonClick);
            OutClickObject.OnClickOutRect -= OnCloseButtonClick;
        }

        #endregion // Methods: Life-Cycle

        #region Methods: IEscapeKeyReaction

        void IEscapeKeyReaction.React()
        {
            OnCloseButtonClick();
        }

        #endregion // Methods: IEscapeKeyReaction

        #region Methods: Custom

        public void OnCloseButtonClick()
        {
            GlobalSettings.CurentRectLayer--;//Уменьшаю слой
            // Removing the handler here as well stops a second outside click during the slide-out
            // from lowering the layer again.
            OutClickObject.OnClickOutRect -= OnCloseButtonClick;
            HidePanel();
        }

        private void HidePanel()
        {
            FadePanel fadePanel;
            if (this.ContentServiceProvider.TryGetFadePanel(out fadePanel))
            {
                this.UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
            }
            this.UIServiceProvider.DoHidePanel<HelpPanel>(EHideAnimation.SlideToBottomCenter);
        }

        private void OnContinueButtonClick()
        {
            ++CurrentHelpPageIndex;
            ShowHelpPage(this.CurrentHelpPageIndex);
        }

        private void OnBackButtonClick()
        {
            --CurrentHelpPageIndex;
            ShowHelpPage(this.CurrentHelpPageIndex);
        }

        private void ShowHelpPage(int _pageIndex)
        {
            // An index out of range logs and returns before the buttons are updated, so they keep
            // their previous state.
            if (_pageIndex < 0 || _pageIndex >= HelpPagesDataArray.Length)
            {
                Debug.LogErrorFormat("Отсутствуют данные о странице с индексом {0}.", _pageIndex);
                return;
            }

            // Scans for the matching index, applies only that page's text and banner, then stops.
            for (int index = 0; index < this.HelpPagesDataArray.Length; ++index)
            {
                var helpPageData = this.HelpPagesDataArray[index];
                var pageIndexEquals = index == _pageIndex;
                if (!pageIndexEquals)
                {
                    continue;
                }
                this.DescriptionText = this.LocalizationServiceProvider.GetString(helpPageData.DescriptionLocalizationKey);
                
                var bannerSprite = helpPageData.Banner;
                if (this.BannerImage != null)
                {
                    this.BannerImage.sprite = bannerSprite;
                }
                break;
            }

            var continueButtonHolder = m_continueButton.gameObject;
            // Example with 3 pages: page 0 shows continue and hides back, page 1 shows both, and
            // page 2 hides continue and shows back.
            var continueButtonActive = _pageIndex < HelpPagesDataArray.Length - 1;
            continueButtonHolder.SetActive(continueButtonActive);

            var backButtonHolder = m_backButton.gameObject;
            var backButtonActive = _pageIndex > 0;
            backButtonHolder.SetActive(backButtonActive);
        }

        #endregion // Methods: Custom

        #region Nested

        /// <summary>
        /// One help page as set in the inspector: a banner sprite and the localization key of its
        /// description.
        /// </summary>
        [Serializable]
        private struct HelpPageData
        {
            public Sprite Banner;
            public string DescriptionLocalizationKey;
        }

        #endregion // Nested
    }
}
