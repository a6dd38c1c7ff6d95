namespace Game.Panels
{
    using Game.Assets;
    using Game.Audio;
    using Game.Editions;
    using Game.Events;
    using Types;
    using Game.Services;
    using Game.Settings;
    using Framework.Types;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Game.NEW.Data;
#if DOTWEEN
    using DG.Tweening;
#endif

    /// <summary>
    /// Карта игры.
    /// </summary>
    public sealed class MapPanel : Panel, ICoinsChangeHandler, ILivesChangeHandler
    {
        #region Fields
		[Header("Debug")]
		[SerializeField] private bool scroll;
		[SerializeField] private string targetLevel;
		[SerializeField] private float threshhold;
        [SerializeField]
        [Tooltip("Поле для отображения текущих жизней.")]
        private UnityEngine.UI.Text m_currentLivesField;

        [SerializeField]
        [Tooltip("Поле для отображения времени до новой жизни.")]
        private UnityEngine.UI.Text m_timeTillNewLifeField;

        [SerializeField]
        [Tooltip("Поле для отображения текущего числа монет.")]
        private UnityEngine.UI.Text m_currentCoinsField;

        [SerializeField]
        private UnityEngine.UI.Button m_addLifesButton;

        [SerializeField]
        private string m_timerPlaceholderKey;

        [SerializeField]
        private LivesManager m_livesManager;

        [SerializeField]
        private ScrollRect m_mapScroller;

        [SerializeField]
        private RoadList.RoadPointer m_roadPointer;

        [SerializeField]
        private GlobalSettings m_globalSettings;

        [SerializeField]
        private AudioClipInfo m_winAudioClipInfo;

        [SerializeField]
        private List<CanvasGroup> m_childCanvasGroups = new List<CanvasGroup>();
        #endregion

        #region Properties




        private MapUIPanel m_mapUI;

        private MapUIPanel MapUI
        {
            get
            {
                if (m_mapUI == null)
                {
                    m_mapUI = FindObjectOfType<MapUIPanel>();
                }
                return m_mapUI;
            }
        }

        private AudioClipInfo WinAudioClipInfo
        {
            get { return m_winAudioClipInfo; }
        }

        public RoadList.RoadPointer RoadPointer
        {
            get { return m_roadPointer; }
        }

        /// <summary>
        /// Устанавливает значение оставшихся жизней игрока.
        /// </summary>
        public int Lives
        {
            set
            {
                if (m_currentLivesField != null)
                {
                    m_currentLivesField.text = value.ToString();
                }
                if (AddLifesButton != null)
                {
                    AddLifesButton.interactable = value < 5;
                }
            }
        }

        /// <summary>
        /// Задаёт оставшееся время до следующей жизни.
        /// </summary>
        public float TimeTillNewLife
        {
            set
            {
                if (m_timeTillNewLifeField == null)
                {
                    return;
                }

                float time = Mathf.Round(value);
                int seconds = (int)(time % 60);
                int minutes = Mathf.CeilToInt((time - seconds) / 60);
                string secondsText = GetTimelikeString(seconds);
                string minutesText = GetTimelikeString(minutes);
                string result = string.Format("{0}:{1}", minutesText, secondsText);
                m_timeTillNewLifeField.text = result;
            }
        }

        /// <summary>
        /// Устанавливает значение текущего количества монет игрока.
        /// </summary>
        public int Coins
        {
            set
            {
                if (m_currentCoinsField != null)
                {
                    ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
                    IFormatProvider numberFormatProvider = localizationServiceProvider.NumberFormatProvider;
                    string text = value.ToString("N", numberFormatProvider);
                    m_currentCoinsField.text = text;
                }
            }
        }

        public LivesManager LivesManager
        {
            get { return m_livesManager; }
            set { m_livesManager = value; }
        }

        /// <summary>
        /// Возвращает ссылку на кнопку пополнения жизней.
        /// </summary>
        private Button AddLifesButton
        {
            get { return m_addLifesButton; }
        }

        /// <summary>
        /// Возвращает текст для для вывода в поле таймера, если числа жизней равно 5.
        /// </summary>
        private string TimerPlaceholderText
        {
            get { return LocalizationServiceProvider.GetString(m_timerPlaceholderKey); }
        }

        public List<CanvasGroup> ChildCanvasGroups
        {
            get { return m_childCanvasGroups; }
        }
        #endregion

        #region Methods

        private IEnumerator DoUpdateLivesTimerRoutine()
        {
            while (true)
            {
                if (ProfileServiceProvider.IsLivesMax)
                {
                    ShowTimerStopPlaceholder();
                }
                yield return new WaitWhile(() => ProfileServiceProvider.IsLivesMax); // Wait while live count is max.
                if (LivesManager != null)
                {
                    Timer cooldownTimer = LivesManager.CooldownTimer;
                    TimeTillNewLife = cooldownTimer.Remains;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Обрабатывает отключение компонента из иерархии игровых объектов в сцене.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            OnLockChanged -= ChangedLockStatus;
            ContentServiceProvider.Destroy(MapUI, false);

            // Отписываемся от событий.
            IEventServiceProvider eventService = EventServiceProvider;
            if (isUsingLivesAndCois)
            {
                eventService.RemoveListener<ICoinsChangeHandler>(this);
                eventService.RemoveListener<ILivesChangeHandler>(this);
            }
        }

        /// <summary>
        /// Обрабатывает включение игрового компонента.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            CreatePanel<MapUIPanel>();
            SetUIReference();
            OnLockChanged += ChangedLockStatus;
            ShowTimerStopPlaceholder();
            isUsingLivesAndCois = Edition.Data.IsUseLivesAndCoins;
            // Подписываемся на события.
            if (isUsingLivesAndCois)
            {
                IEventServiceProvider eventService = EventServiceProvider;
                eventService.AddListener<ICoinsChangeHandler>(this);
                eventService.AddListener<ILivesChangeHandler>(this);
                StartCoroutine(DoUpdateLivesTimerRoutine());
            }
        }

        private bool isUsingLivesAndCois;

        /// <summary>
        /// Вызывается перед первым обновлением.
        /// </summary>
        private void Start() // Not use Awake() for subscribe at event
        {
            if (isUsingLivesAndCois)
            {
                Coins = ProfileServiceProvider.Coins;
                Lives = ProfileServiceProvider.Lives;
            }
            GlobalSettings.CarDriving = true;
            SetCarAvatar();
            SetMapPositionToLevel();
        }

        private void OnCloseButtonClick()
        {
            IUIServiceProvider uiService = UIServiceProvider;   // Get Ui Service Provider.
            IAudioServiceProvider audioService = AudioServiceProvider;
            audioService.FadeOutMusic(2f);
            uiService.DoHidePanel<FinishPanel>(EHideAnimation.SlideToBottomCenter);

            // Очитска панелей при закрытии окна
            FadePanel fadePanel;
            if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
            {
                UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
            }
            AudioPlaylist audioPlaylist = Singleton<ServiceLocator>.Instance.GameServiceProvider.MapAudioPlaylist;
            audioService.PlayMusic(audioPlaylist);
            audioService.FadeInMusic(2f);
        }

        #region  ICoinsChangeHandler & ILivesChangeHandler

        void ICoinsChangeHandler.OnCoinsChange(int _value)
        {
            Coins = _value;
        }

        void ILivesChangeHandler.OnLivesChange(int _value)
        {
            Lives = _value;
        }
        #endregion
        /// <summary>
        /// Обработка измения статуса доступности панели пользователю.
        /// </summary>
        private void ChangedLockStatus()
        {
            CanvasGroup canvasGroup = CanvasGroup;
            var childs = ChildCanvasGroups;
            if (childs != null && canvasGroup != null)
            {
                bool isInteractable = IsInteractable;
                bool isLocked = IsLocked;
                for (int i = 0, Length = childs.Count; i < Length; i++)
                {
                    CanvasGroup child = childs[i];
                    if (child != null)
                    {
                        child.interactable = isInteractable;
                        child.blocksRaycasts = isLocked;
                    }
                }
            }
        }

        private void SetUIReference()
        {
            m_currentLivesField = MapUI.CurentLivesField;
            m_currentCoinsField = MapUI.CurentCoinsField;
            m_timeTillNewLifeField = MapUI.TimeTillNewLife;
            m_addLifesButton = MapUI.AddLifesButton;
        }


        private T CreatePanel<T>() where T : Panel
        {
            string assetName = AssetUtility.GetAssetId<T>();    // Получение имени ассета по типу панели.
            Entity entity = ContentServiceProvider.Create<Entity>(assetName, false); // Создание игрового объекта на основе опредлённого ассета.
            T panel = entity.GetComponent<T>();

            Canvas canvas = panel.Canvas;
            canvas.renderMode = RenderMode.ScreenSpaceCamera;

            MapUIPanel ui = panel as MapUIPanel;
            ui.uiLayer.SetActive(true);

            Transform tr = entity.transform;
            tr.SetParent(UIServiceProvider.PanelsTransform, false);
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay ||
                canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Camera.main;
            }
            return panel;
        }

        private void SetCarAvatar()
        {
            LevelButton[] lvlBtns = FindObjectsOfType<LevelButton>();

            if (m_globalSettings.FinishWindow)
            {
                m_roadPointer.SetAvatar(89);
                m_globalSettings.FinishWindow = false;
                FinishGame();
            }
            else
            {
                for (int i = 0; i < lvlBtns.Length; i++)
                {
                    LevelButton currentLvl = lvlBtns[i];
                    if (currentLvl.IsLastUnlockedLevel) // Если данный уровень последний доступный
                    {

                        if (i == 89) // И он самый последний в карте
                        {
                            m_roadPointer.SetAvatar(89 - i);
                            break;
                        }

                        LevelButton nextLvl = lvlBtns[i + 1];

                        if (nextLvl.IsLastCompletedLevel && m_globalSettings.FromGame && m_globalSettings.LastUnlocked != currentLvl.LevelNumber)
                        {
                            m_globalSettings.LastUnlocked = currentLvl.LevelNumber;
                            m_roadPointer.SetAvatar(89 - (i + 1));
                            _isNeedMove = true;
                            _targetMove = currentLvl;
                        }
                        else
                        {
                            m_globalSettings.LastUnlocked = currentLvl.LevelNumber;
                            m_roadPointer.SetAvatar(89 - i);
                        }
                    }
                }
            }
        }

        private bool _isNeedMove;
        private LevelButton _targetMove;

        public void MoveCar()
        {
            if (_isNeedMove)
                m_roadPointer.CarMoving(_targetMove);
            else
                GlobalSettings.CarDriving = false;
        }

        public void FinishGame()
        {
            ILocalizationServiceProvider localizationService = LocalizationServiceProvider; // Get localization service provider.
            IUIServiceProvider uiService = UIServiceProvider;   // Get Ui Service Provider.
            FinishPanel finishPanel;
            IAudioServiceProvider audioService = AudioServiceProvider; // Get Audio Service Provider reference.
            audioService.FadeOutMusic(2f);
            UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true); // Показываем панели исчезновения
            uiService.DoShowPanel<FinishPanel>(EShowAnimation.SlideFromTopCenter, false, out finishPanel);  // Show finish panel with animation "SlideFromTopCenter". Send reference to "finishPanel" to this method.
            finishPanel.OkButtonEnabled = true; // Make visible "OK" button.
            finishPanel.HeaderText = localizationService.GetString("final_txt_header"); // Set local text.
            finishPanel.DescriptionText = localizationService.GetString("final_txt_description");   // Set local text.
            finishPanel.OnOkButtonClickCallback += OnCloseButtonClick; // Set delegate.
        }

        public void OnCackeButtonClick()
        {
        }

        public void OnFacebookButtonClick()
        {
        }

        /// <summary>
        /// Переход к титульной панели из режима игры.
        /// </summary>
        public void OnReturnToTitleButtonClick()
        {
            GameServiceProvider.DoTransitionFromMapToTitle();
        }

        /// <summary>
        /// Обрабатывает нажатие на кнопку навастроек.
        /// </summary>
        public void OnOptionsButtonClick()
        {
            UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            UIServiceProvider.DoShowPanel<OptionsPanel>(EShowAnimation.SlideFromMiddleRight, false);
        }

        public void OnMailButtonClick()
        {
        }
        public void OnAddLivesButtonClick()
        {
            UIServiceProvider.DoShowLivesShopPanel(true);
        }

        public void OnAddCoinsButtonClick()
        {
            UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            UIServiceProvider.DoShowPanel<CoinsShopPanel>(EShowAnimation.SlideFromTopCenter, false);
        }

        /// <summary>
        /// Преобразует целочисленное значение в строковое для вывода на таймере.
        /// </summary>
        /// <param name="_value"> Входное целочисленное значение.</param>
        /// <returns> Строковое представление входного значения.</returns>
        private string GetTimelikeString(int _value)
        {
            if (_value < 10)
            {
                return string.Format("0{0}", _value);
            }

            return _value.ToString();
        }

        /// <summary>
        /// Отображает текст плейсхолдера, вместо остновки таймера.
        /// </summary>
        private void ShowTimerStopPlaceholder()
        {
            if (m_timeTillNewLifeField == null)
            {
                return;
            }
            
            m_timeTillNewLifeField.text = TimerPlaceholderText;
        }
        #endregion

        protected override void OnValidate()
        {
            base.OnValidate();
           	if (!scroll)
                return;
			// Scroll to target level.
			LevelButton[] lvlBtns = FindObjectsOfType<LevelButton>();

            // Scroll to target button.
			foreach (var lvl in lvlBtns)
            {
				if (lvl.LevelAssetId == targetLevel)
                {
					ScrollMapToLevelButton(lvl);
				    break;
                }
			}
        }

        private void SetMapPositionToLevel()
        {
            bool needCompleted = GameServiceProvider.IsFocusOnLastCompletedLevel;
            string assetName = needCompleted ? ProfileServiceProvider.LastCompletedLevelAssetId : ProfileServiceProvider.LastPlayedLevelAssetId;
			// Scroll to target level.
			LevelButton[] lvlBtns = FindObjectsOfType<LevelButton>();

            // Scroll to target button.
			foreach (LevelButton lvl in lvlBtns)
            {
				if (lvl.LevelAssetId == assetName)
                {
					ScrollMapToLevelButton(lvl);
				    break;
                }
			}
        }

        private void ScrollMapToLevelButton(LevelButton _target)
        {
            // Сдвиг скрола карты игры к выбранному уровню.
            if (m_mapScroller == null || m_mapScroller.content == null)
            {
                return;
            }
            RectTransform content = m_mapScroller.content;
            RectTransform contentTransform = content.transform as RectTransform;
			Vector2 delta = contentTransform.sizeDelta;
			Vector3 position = contentTransform.InverseTransformPoint(_target.transform.position);
			float add = _target.transform.localPosition.x / 20000f;
			float start = position.x / delta.x;
			float result = Mathf.Clamp01(start + add);
			m_mapScroller.horizontalNormalizedPosition = result;
        }

        protected override void CorrectCanvasScaler()
        { }
    }
}
