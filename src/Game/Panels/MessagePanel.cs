using Game.Settings;

namespace Game.Panels
{
    using Game.Audio;
    using Game.Services;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
#if DOTWEEN
    using DG.Tweening;
#endif
    /// <summary>
    /// Панель системных сообщений.
    /// </summary>
    public sealed class MessagePanel : Panel, IEscapeKeyReaction
    {
        #region Fields
        [SerializeField]
        private Text m_headerTextField;
        private bool m_exitCheker = false;
        private bool m_exitYes = false;
        [SerializeField]
        private Text m_descriptionTextField;

        [SerializeField]
        private Button m_confirmButton;

        [SerializeField]
        private Button m_cancelButton;

        [SerializeField]
        private Button m_okButton;

        [SerializeField]
        private OutClickReaction m_outClickObj;
        #endregion

        #region Properties
        private OutClickReaction OutClickObject
        {
            get { return m_outClickObj; }
        }

        public bool ExitCheker 
        {
            private get { return m_exitCheker; }
            set { m_exitCheker = value; }
        }

        public bool ConfirmButtonEnabled
        {
            private get { return GetButtonEnabledStatus(m_confirmButton); }
            set { SetButtonEnabledStatus(m_confirmButton, value); }
        }

        public bool CancelButtonEnabled
        {
            private get { return GetButtonEnabledStatus(m_cancelButton); }
            set { SetButtonEnabledStatus(m_cancelButton, value); }
        }

        public bool OkButtonEnabled
        {
            private get { return GetButtonEnabledStatus(m_okButton); }
  
            set { SetButtonEnabledStatus(m_okButton, value); }
        }

        public string HeaderText
        {
            set {
                if (m_headerTextField == null)
                {
                    return;
                }
                m_headerTextField.text = value;
            }
        }

        public string DescriptionText
        {
            set {
                if (m_descriptionTextField == null)
                {
                    return;
                }
                m_descriptionTextField.text = value;
            }
        }

        public Action OnOkButtonClickCallback { get; set; }

        public Action OnCancelButtonClickCallback { get; set; }

        public Action OnConfirmButtonClickCallback { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Обрабатывает отключение компонента из иерархии игровых объектов в сцене.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
        }
 
        /// <summary>
        /// Обрабатывает включение игрового компонента.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        private void Start()
        {
            SubscribeButtons();
            if (OkButtonEnabled)
            {
                OutClickObject.OnClickOutRect += OnOkButtonClick;
            }
            else
            { OutClickObject.OnClickOutRect += OnCancelButtonClick; }
        }
        #endregion

        void IEscapeKeyReaction.React()
        {
            if (CancelButtonEnabled)
            {
                ExecuteCallbackAndClose(OnCancelButtonClickCallback);
            }
            else if (OkButtonEnabled)
            {
                ExecuteCallbackAndClose(OnOkButtonClickCallback);
            }
        }

        public void OnConfirmButtonClick()
        {
            ExecuteCallbackAndClose(OnConfirmButtonClickCallback);
        }

        public void OnCancelButtonClick()
        {
            OutClickObject.OnClickOutRect -= OnCancelButtonClick;
            ExecuteCallbackAndClose(OnCancelButtonClickCallback);
        }

        public void OnOkButtonClick()
        {
            OutClickObject.OnClickOutRect -= OnOkButtonClick;
            ExecuteCallbackAndClose(OnOkButtonClickCallback);
        }

        private void ExecuteCallbackAndClose(Action _callback)
        {
            if (_callback != null && _callback.Method.Name == "OnExitGameConfirm")
            {
                m_exitYes = true;
            }
            Close();
            if (_callback != null)
            {
                _callback();                            // Fire notification.
            }
        }

        private void SetButtonEnabledStatus(Button _button, bool _enabled)
        {
            if (_button == null)
            {
                return;
            }
            GameObject go = _button.gameObject;
            go.SetActive(_enabled);
        }

        private bool GetButtonEnabledStatus(Button _button)
        {
            GameObject go = _button.gameObject;
            return go.activeSelf;
        }

        private void SubcsribeButton(Button _button, Action _callback) // Callback без ()
        {
            if (_button == null)
            {
                Debug.LogError("Отсутствует указатель на кнопку.");
                return;
            }
            _button.onClick.AddListener(() => {
                ExecuteCallbackAndClose(_callback);
            });
        }

        private void SubscribeButtons()
        {
            SubcsribeButton(m_okButton, OnOkButtonClickCallback);                       // Subscribe button to close panel.
            SubcsribeButton(m_confirmButton, OnConfirmButtonClickCallback);             // Subscribe button to close panel.
            SubcsribeButton(m_cancelButton, OnCancelButtonClickCallback);               // Subscribe button to close panel.
        }

        /// <summary>
        /// Закрывает окно.
        /// </summary>
        private void Close()
        {
            GlobalSettings.CurentRectLayer--;
            if (!m_exitYes)
                UIServiceProvider.DoHidePanel<MessagePanel>(EHideAnimation.SlideToMiddleRight);
        }
    }
}
