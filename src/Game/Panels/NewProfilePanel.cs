namespace Game.Panels
{
    using System;
    using Services;
    using Game.Settings;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;
#if DOTWEEN
    using DG.Tweening;
#endif

    /// <summary>
    /// Panel for creating new profiles.
    /// </summary>
    /// <remarks>
    /// Allows to fill out value of  profile name and create new profile through set of 
    /// direct controls or by pressing of return key.
    /// </remarks>
    public class NewProfilePanel : Panel, IEscapeKeyReaction
    {
        #region Fields
        [SerializeField]
        private string m_alreadyExistsNameKey;

        [SerializeField]
        private Text m_invalidNameText;
        
        [SerializeField]
        private Button m_createNewProfileButton;

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private InputField m_inputNameField;

        [SerializeField]
        [HideInInspector]
        private PlayerCreated m_onPlayerCreatedEvent;

        [SerializeField]
        private OutClickReaction m_outClickObject;
        #endregion

        #region Properties
        private OutClickReaction OutClickObject
        {
            get
            {
                if (m_outClickObject == null)
                {
                    m_outClickObject = UnityEngine.Object.FindObjectOfType<OutClickReaction>();
                }
                return m_outClickObject;
            }
        }

        /// <summary>
        /// Gets "profile created" event reference.
        /// </summary>
        public PlayerCreated OnPlayerCreatedEvent
        {
            get { return m_onPlayerCreatedEvent; }
        }

        private string CurrentProfileName
        { get; set; }

        /// <summary>
        /// Get already exists name error text key.
        /// </summary>
        private string AlreadyExistsNameKey
        {
            get { return m_alreadyExistsNameKey; }
        }

        /// <summary>
        /// Sets text that is associated with name of player as invalid one and use this name.
        /// </summary>
        private string InvalidNameText
        {
            set {

                if (m_invalidNameText == null) return;

                bool isEmpty = !string.IsNullOrEmpty(value);
                m_invalidNameText.text = value;
                m_invalidNameText.gameObject.SetActive(isEmpty);
            }
        }

        /// <summary>
        /// Sets the value that indicates whether the close button can be pressed or not.
        /// </summary>
        private bool IsCloseButtonInteractable
        {
            set { if (m_closeButton != null) m_closeButton.interactable = value; }
        }

        /// <summary>
        /// Sets the value that indicates whether the button for creating new profile can be pressed or not.
        /// </summary>
        private bool IsCreateNewProfileButtonInteractable
        {
            set { if (m_createNewProfileButton != null) m_createNewProfileButton.interactable = value; }

        }

        private InputField InputNameField
        {
            get { return m_inputNameField; }
        }

        #endregion

        #region Methods



        /// <summary>
        /// Handles reaction of pressing escape key.
        /// </summary>
        void IEscapeKeyReaction.React()
        {
            OnCloseButtonClick();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void Start()
        {
            if (InputNameField != null)
            {
                InputNameField.Select(); // Select and show keyboard.
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            OutClickObject.OnClickOutRect += OnCloseButtonClick;
            IsCreateNewProfileButtonInteractable = false;
        }

        /// <summary>
        /// Process  compoinents update on every frame before redraw, after FixedUpdate.
        /// </summary>
        /// <remarks>
        /// Handles player profile creation.
        /// </remarks>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                if (InputNameField.text != string.Empty)
                {
                    OnCreateNewProfileButtonClick();
                }
            }
        }

        /// <summary>
        /// Processes the close button is pressed.
        /// </summary>
        public void OnCloseButtonClick()
        {
            GlobalSettings.CurentRectLayer--;
            OutClickObject.OnClickOutRect -= OnCloseButtonClick;
            IUIServiceProvider uiService = UIServiceProvider;   // Get Ui Service Provider.

            FadePanel fadePanel;
            if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
            {
                uiService.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
            }
            uiService.DoHidePanel<NewProfilePanel>(EHideAnimation.SlideToBottomCenter);
        }
   
        /// <summary>
        /// Processes the create new profile button is pressed.
        /// </summary>
        public void OnCreateNewProfileButtonClick()
        {
            string profileName = CurrentProfileName;
            IProfileServiceProvider profileService = ProfileServiceProvider;
            bool newProfileCreated = profileService.CreateNewProfile(profileName);
 
            if (newProfileCreated)
            {
                profileService.SetSelectedProfile(profileName);
                OnPlayerCreatedEvent.Invoke(); // Fire "create new profile" event.
                OnCloseButtonClick(); // Hide panel.
            }
        }

        /// <summary>
        /// Handles the value changed event of profile name input field.
        /// </summary>
        /// <param name="_profileName">Changed profile name.</param>
        public void OnProfileNameInputFieldValueChanged(string _profileName)
        {
            CurrentProfileName = _profileName;

            if (string.IsNullOrEmpty(_profileName))
            {
                IsCreateNewProfileButtonInteractable = false;
                return;
            }

            IProfileServiceProvider profileService = ProfileServiceProvider;    // Get profile service provider.
            ILocalizationServiceProvider localizationService = LocalizationServiceProvider;

            // Check profile name.
            bool validProfileName = profileService.IsProfileNameValid(_profileName);
            bool nameAlreadyUsed = profileService.IsProfileNameAlreadyExists(_profileName);
            bool okCreateNewProfile = validProfileName && !nameAlreadyUsed;

            IsCreateNewProfileButtonInteractable = okCreateNewProfile; // Enable button for creating new profile.

            if (!validProfileName) // Empty name.
            {
                if (InputNameField != null)
                {
                    InputNameField.text = GetValidProfileName(_profileName);
                }
            }
            else if (nameAlreadyUsed)
            {
                InvalidNameText = localizationService.GetString(AlreadyExistsNameKey);
            }
            else
            {
                InvalidNameText = string.Empty; // Clear invalid name info.
            }
        }

        private string GetValidProfileName(string _profileName)
        {
            if (string.IsNullOrEmpty(_profileName))
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            int Length = _profileName.Length;

            for (int i = 0; i < Length; i++)
            {
                char glyph = _profileName[i];
                bool allowed = char.IsLetterOrDigit(glyph);
                if (allowed)
                {
                    result.Append(glyph);
                }
            }
            return result.ToString();
        }

        #endregion

        /// <summary>
        /// "Player created" event.
        /// </summary>
        [Serializable]
        public class PlayerCreated : UnityEngine.Events.UnityEvent { }
    }
}
