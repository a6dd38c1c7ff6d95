namespace Game.Panels
{
	using Data;
	using Services;
	using Game.Editions;
	using Framework.Types;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Панель загрузки стартовой сцены.
	/// </summary>
	public sealed class StartLoadingPanel : Panel
	{
		#region Fields inspector

		[SerializeField]
		private GameObject _playerBtn;

		[SerializeField]
		private GameObject _optionBtn;

		[SerializeField]
		private GameObject _exitBtn;

		/// <summary>
		/// Кнопка начала игры.
		/// </summary>
		[SerializeField]
		private Button _playButton;

		/// <summary>
		/// Готово.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		[Tooltip("Готово.")]
		private bool _isReady;

		[SerializeField]
		private GameObject _helloField;

		/// <summary>
		/// Текстовый компонент, отображающий имя текущего профиля.
		/// </summary>
		[SerializeField]
		private Text m_profileNameText;

		/// <summary>
		/// Ключ перевода для использования, когда имя профиля не определено.
		/// </summary>
		[SerializeField]
		private string m_profileNameKeyWithoutProfileName;

		/// <summary>
		/// Ключ перевода для использования, когда имя профиля определено.
		/// </summary>
		[SerializeField]
		private string m_profileNameKeyWithProfileName;

		[SerializeField]
		private Text m_copyrightText;

		#endregion

		#region Properties

		/// <summary>
		/// Готово ли?
		/// </summary>
		public bool IsReady
		{
			get
			{
				return _isReady;
			}

			private set
			{
				_isReady = value;
			}
		}

		/// <summary>
		/// Кнопка начала игровой сессии.
		/// </summary>
		private Button PlayButton
		{
			get
			{
				return _playButton;
			}
		}

		/// <summary>
		/// Кнопка начала игровой сессии включена?
		/// </summary>
		public bool PlayButtonVisible
		{
			get
			{
				if (PlayButton == null)
				{
					return false;
				}

				var go = PlayButton.gameObject;
				return go.activeInHierarchy;
			}

			set
			{
				if (PlayButton != null)
				{
					var go = PlayButton.gameObject;
					go.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Текст с именем профиля.
		/// </summary>
		private string ProfileNameText
		{
			set
			{
				if (m_profileNameText == null)
				{
					return;
				}

				var hasProfileName = !string.IsNullOrEmpty(value);
				var key = hasProfileName ? m_profileNameKeyWithProfileName : m_profileNameKeyWithoutProfileName;

				var localizationServiceProvider = LocalizationServiceProvider;
				m_profileNameText.text = localizationServiceProvider.GetString(key);
			}
		}

		private string CopyrightText
		{
			set
			{
				if (m_copyrightText == null)
				{
					return;
				}

				var hasName = !string.IsNullOrEmpty(value);
				m_copyrightText.enabled = hasName;
				m_copyrightText.text = value;
			}
		}

		#region Services

		/// <summary>
		/// Текущий профиль игрока создан?
		/// </summary>
		private bool IsPlayerCreated
		{
			get
			{
				var profileServiceProvider = ProfileServiceProvider;
				var profilesCount = profileServiceProvider.ProfilesCount;

				return profilesCount > 0;
			}
		}

		#endregion

		#endregion


		#region RectTransform panel

		protected override void OnEnable()
		{
			// Non-desktop editions hide options, profiles and greeting; the exit button follows
			// its own edition flag.
			if (Edition.HasData)
			{
				if (!Edition.Data.IsDesktop)
				{
					_optionBtn.SetActive(false);
					_playerBtn.SetActive(false);
					_helloField.SetActive(false);
				}
				if (!Edition.Data.IsExitBtnEnable)
				{
					_exitBtn.SetActive(false);
				}
			}
			var profileServiceProvider = ProfileServiceProvider;
			profileServiceProvider.OnPlayerProfileChanged += OnPlayerProfileChanged;
			// Called once right after subscribing, so the label is filled without waiting for a
			// change.
			OnPlayerProfileChanged(profileServiceProvider.ProfileName);
			if (Edition.HasData)
			{
				var curEdition = Edition.Data;
				CopyrightText = curEdition.CopyrightText;
			}
			else
			{
				CopyrightText = string.Empty;
			}

		}

		protected override void OnDisable()
		{
			var profileServiceProvider = ProfileServiceProvider;
			profileServiceProvider.OnPlayerProfileChanged -= OnPlayerProfileChanged;
		}

		#endregion

		/// <summary>
		/// Обработчик нажатия на кнопку закрыть.
		/// </summary>
		public void OnCloseButtonClick()
		{
			var localizationServiceProvider = LocalizationServiceProvider;

			var uiServiceProvider = UIServiceProvider;
			MessagePanel messagePanel = null;
			uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiServiceProvider.DoShowPanel<MessagePanel>(EShowAnimation.SlideFromTopCenter, false, out messagePanel);
			// The message panel is assumed to exist after showing; configuration follows the show
			// call.
			messagePanel.OkButtonEnabled = false;
			messagePanel.ConfirmButtonEnabled = true;
			messagePanel.CancelButtonEnabled = true;
			messagePanel.HeaderText = localizationServiceProvider.GetString("msg_txt_exit_header");
			messagePanel.DescriptionText = localizationServiceProvider.GetString("msg_txt_exit_description");
			messagePanel.ExitCheker = true;
			messagePanel.OnConfirmButtonClickCallback += OnExitGameConfirm;
			messagePanel.OnCancelButtonClickCallback += OnExitGameCancel;
		}

		/// <summary>
		/// Обработчик нажатия на кнопку настроек.
		/// </summary>
		public void OnOptionsButtonClick()
		{
			var uiServiceProvider = UIServiceProvider;
			uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiServiceProvider.DoShowPanel<OptionsPanel>(EShowAnimation.SlideFromMiddleRight, false);
		}

		/// <summary>
		/// Обработчик нажатия на кнопку профилей игроков.
		/// </summary>
		public void OnPlayersButtonClick()
		{
			var uiServiceProvider = UIServiceProvider;
			uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiServiceProvider.DoShowPanel<ProfilesPanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		/// <summary>
		/// Обработчик нажатия на кнопку начала игры.
		/// </summary>
		public void OnPlayButtonClick()
		{
			if (!IsPlayerCreated)
			{
				ShowNewPlayerPanel();
			}
			else
			{
				// Only sets the flag; other code polls IsReady to leave the start scene.
				IsReady = true;
			}
		}

		/// <summary>
		/// Показать панель нового профиля.
		/// </summary>
		private void ShowNewPlayerPanel()
		{
			var uiServiceProvider = UIServiceProvider;
			uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiServiceProvider.DoShowPanel<NewProfilePanel>(EShowAnimation.SlideFromTopCenter, false);
		}

		/// <summary>
		/// Обработчик изменения имени игрока.
		/// </summary>
		/// <param name="_profileName">Новое имя профиля.</param>
		private void OnPlayerProfileChanged(string _profileName)
		{
			var localizationServiceProvider = LocalizationServiceProvider;
			// The lambda returns the name from this call, replacing the previous provider on each
			// profile change.
			localizationServiceProvider.SetString("{current_profile_name}", () => _profileName);

			ProfileNameText = _profileName;
		}

		/// <summary>
		/// Обработчик подтверждения выхода из игры.
		/// </summary>
		private void OnExitGameConfirm()
		{
			// Hides the fade first, then quits; in the editor Quit does nothing, so the fade is
			// already gone.
			OnExitGameCancel();
			Application.Quit();
		}

		/// <summary>
		/// Обработчик закрытия окна подтверждения.
		/// </summary>
		private void OnExitGameCancel()
		{
			var uiServiceProvider = UIServiceProvider;
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				UIServiceProvider.DoHidePanel(EHideAnimation.FadeOut, fadePanel);
			}
		}

		protected override void CorrectCanvasScaler()
		{
		}
	}
}
