/*
 * Drives the in-game HUD: score and highscore, remaining moves with an alarm animation, timer text
 * and progress bar, booster buttons, level backgrounds and the pause entry. A points event only
 * sets a target (Score1) and a speed. Update then walks the shown value (Score0) toward that
 * target each frame, and the Score0 setter writes the rounded number to the score text. OnEnable
 * registers for points events and creates or resumes the update Operation; OnDisable unregisters
 * and pauses it. Start loads the level's highscore and sprites, then starts the Operation.
 */
using System.Collections;
using Game;
using Game.Gameplays;
using Game.Levels;
using Game.Panels;
using Game.Services;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    using Framework.Events;
    using Framework.Types;
    using Events;
    /// <summary>
    /// Представляет собой панель с отображением игрового процесса.
    /// </summary>
    public class GameplayPanel : Panel, IPointsChangeHandler, IEscapeKeyReaction, IEventHandler
    {
        #region Fields

        [SerializeField] private LevelSettings m_levelSettings = null;
        [SerializeField] private Button m_pauseButton = null;

        [Header("Moves Panel")]
        [SerializeField, Tooltip("Область, отображающая панель ходов.")]
        private GameObject m_remainingMovesPanel = null;
        [SerializeField, Tooltip("Поле для отображения числа оставшихся ходов.")]
        public Text m_remainingMovesTextField = null;
        [SerializeField]
        private Animator m_remainingMovesAnimator = null;
        /// <summary>
        /// OnValidate clamps this to zero or more. The alarm is on when remaining moves are at or
        /// below it: with 3 it shows at 3, 2, 1 and 0 moves, but not at 4.
        /// </summary>
        [SerializeField, Tooltip("Минимальное количество ходов, при котором сработает анимация 'Окончания ходов'.")]
        private int m_movesNumberTrigger = 3;

        [Header("Timer Panel")]
        [SerializeField, Tooltip("Поле для отображения оставшегося времени в секундах.")]
        private Text m_remainingTimeTextField = null;
        [SerializeField, Tooltip("Прогрессбар для отображения полоски времени.")]
        private Slider m_remainingTimeProgressBar = null;

        [Header("Score Panel")]
        [SerializeField] private float m_score0 = default(float);
        /// <summary>
        /// Target score taken from the last points event.
        /// </summary>
        [SerializeField] private float m_score1 = default(float);
        /// <summary>
        /// Points per second used by Update. A value of zero or less makes Update jump straight to
        /// the target.
        /// </summary>
        [SerializeField] private float m_scoreIterationVelocity = default(float);
        [SerializeField, Tooltip("Поле для отображения счёта.")]
        private Text m_currentScoreField = null;
        [SerializeField, Tooltip("Поле для отображения рекорда.")]
        private Text m_highscoreField = null;
        
        [Header("Others")]
        [SerializeField, Tooltip("Фон геймплея.")]
        private Image m_gameplayBackgroundImage = null;
        [SerializeField, Tooltip("Фон игрового поля.")]
        private Image m_fieldBackgroundImage = null;
        [SerializeField]
        private Image m_leftBorder = null;
        [SerializeField]
        private Image m_rightBorder = null;
        [SerializeField, Tooltip("Кнопка первого бустера.")]
        private Button m_firstBoosterButton = null;
        [SerializeField, Tooltip("Кнопка второго бустера.")]
        private Button m_secondBoosterButton = null;
        [SerializeField, Tooltip("Кнопка третьего бустера.")]
        private Button m_thirdBoosterButton = null;

        #endregion // Fields

        #region Properties

        private LevelSettings LevelSettings
        {
            get { return m_levelSettings; }
        }

        /// <summary>
        /// Значение, указывающее на актуальное количество оставшихся ходов.
        /// </summary>
        public int RemainingMoves
        {
            // Reads the count back by parsing the text field's current content; with no field
            // assigned it returns 0.
            get
            {
                if (m_remainingMovesTextField != null)
                {
                    return int.Parse(m_remainingMovesTextField.text);
                }
                return 0;
            }
            // The text field receives the localized "{gameplay_moves_remains}" string; the
            // assigned value itself only decides the alarm flag.
            set
            {
                if (m_remainingMovesTextField != null)
                {
                    var localizationServiceProvider = LocalizationServiceProvider;
                    var text = localizationServiceProvider.GetString("{gameplay_moves_remains}");
                    m_remainingMovesTextField.text = text;
                }

                var animator = RemainingMovesAnimator;
                // The alarm flag changes only on an animator that exists and is initialized; a
                // value set earlier leaves the animation as it was.
                if (animator != null && animator.isInitialized)
                {
                    var alarm = value <= this.MovesNumberTrigger;
                    animator.SetBool(AnimatorConstants.HASH_ALARM, alarm);
                }
            }
        }

        private Animator RemainingMovesAnimator
        {
            get { return m_remainingMovesAnimator; }
        }

        /// <summary>
        /// Количество оставшихся ходов, при котором срабатывает анимация 'Окончания ходов'.
        /// </summary>
        private int MovesNumberTrigger
        {
            get { return m_movesNumberTrigger; }
        }

        private Button PauseButton
        {
            get { return m_pauseButton; }
        }

        public bool PauseButtonInteractable
        {
            get
            {
                var pauseButton = this.PauseButton;
                // Reports false when no pause button is assigned.
                var result = pauseButton == null ? false : pauseButton.interactable;
                return result;
            }
            set
            {
                var pauseButton = this.PauseButton;
                if (pauseButton != null)
                    pauseButton.interactable = value;
            }
        }

        /// <summary>
        /// Значение, указывающее на актуальное количество очков, полученных игроком.
        /// </summary>
        public int Points
        {
            set
            {
                if (m_currentScoreField != null)
                {
                    var localizationServiceProvider = this.LocalizationServiceProvider;
                    var formatProvider = localizationServiceProvider.NumberFormatProvider;
                    // Format "N" applies the provider's group separator and its default number of
                    // decimal digits.
                    m_currentScoreField.text = value.ToString("N", formatProvider);
                }
            }
        }

        public int Higscore
        {
            set
            {
                if (m_highscoreField != null)
                {
                    var localizationServiceProvider = this.LocalizationServiceProvider;
                    var formatProvider = localizationServiceProvider.NumberFormatProvider;
                    m_highscoreField.text = value.ToString("N", formatProvider);
                }
            }
        }

        /// <summary>
        /// Shows or hides the whole moves panel, not just the number.
        /// </summary>
        public bool HasMoveLimit
        {
            set
            {
                if (m_remainingMovesPanel != null)
                {
                    m_remainingMovesPanel.SetActive(value);
                }
            }
        }

        public bool HasTimeLimit
        {
            set
            {
                // The text and the bar are toggled separately, so either one may be unassigned.
                if (m_remainingTimeTextField != null)
                {
                    m_remainingTimeTextField.gameObject.SetActive(value);
                }
                if (m_remainingTimeProgressBar == null)
                    return;
                m_remainingTimeProgressBar.gameObject.SetActive(value);
            }
        }

        public bool FirstBoosterButtonEnabled
        {
            get
            {
                // Uses activeInHierarchy, so it is false when a parent is inactive as well as when
                // no button is assigned.
                var holder = m_firstBoosterButton == null ? null : m_firstBoosterButton.gameObject;
                return holder == null ? false : holder.activeInHierarchy;
            }
            // Any assignment also sets interactable to false, so a shown booster stays unclickable
            // until other code makes it interactable again.
            set
            {
                if (m_firstBoosterButton != null)
                {
                    var holder = m_firstBoosterButton.gameObject;
                    holder.SetActive(value);
                    m_firstBoosterButton.interactable = false;
                }
            }
        }

        public bool SecondBoosterButtonEnabled
        {
            get
            {
                var holder = m_secondBoosterButton == null ? null : m_secondBoosterButton.gameObject;
                return holder == null ? false : holder.activeInHierarchy;
            }
            set
            {
                if (m_secondBoosterButton != null)
                {
                    var holder = m_secondBoosterButton.gameObject;
                    holder.SetActive(value);
                    m_secondBoosterButton.interactable = false;
                }
            }
        }

        public bool ThirdBoosterButtonEnabled
        {
            get
            {
                var holder = m_thirdBoosterButton == null ? null : m_thirdBoosterButton.gameObject;
                return holder == null ? false : holder.activeInHierarchy;
            }
            set
            {
                if (m_thirdBoosterButton != null)
                {
                    var holder = m_thirdBoosterButton.gameObject;
                    holder.SetActive(value);
                    m_thirdBoosterButton.interactable = false;
                }
            }
        }

        private Sprite GameplayBackground
        {
            set
            {
                if (m_gameplayBackgroundImage == null)
                    return;
                m_gameplayBackgroundImage.sprite = value;
            }
        }

        private Sprite FieldBackground
        {
            set
            {
                if (m_fieldBackgroundImage == null)
                    return;
                m_fieldBackgroundImage.sprite = value;
            }
        }
        
        private Sprite LeftBorderSprite
        {
            set
            {
                if (m_leftBorder == null)
                    return;
                m_leftBorder.sprite = value;
            }
        }
        
        private Sprite RightBorderSprite
        {
            set
            {
                if (m_rightBorder == null)
                    return;
                m_rightBorder.sprite = value;
            }
        }

        /// <summary>
        /// Created on the first enable; later enables and disables only resume and pause it, so the
        /// routine is not rebuilt.
        /// </summary>
        private Operation UpdateOperation { get; set; }

        /// <summary>
        /// Базовая скорость счёта.
        /// </summary>
        protected float Score0
        {
            get { return m_score0; }
            // The text is refreshed only when the value really changes, and it shows
            // Mathf.RoundToInt of it; for example, 109.6 is shown as 110.
            set
            {
                if (m_score0 != value)
                {
                    m_score0 = value;
                    this.Points = Mathf.RoundToInt(m_score0);
                }
            }
        }

        /// <summary>
        /// Скорость счёта, связанная с текущим количеством очков.
        /// </summary>
        protected float Score1
        {
            get { return m_score1; }
            set { m_score1 = value; }
        }

        protected float ScoreIterationVelocity
        {
            get { return m_scoreIterationVelocity; }
            set { m_scoreIterationVelocity = value; }
        }

        #endregion // Properties

        #region Methods: Unity

        /// <summary>
        /// The base routine only waits one frame; subclasses can override it to run their own logic
        /// inside UpdateOperation.
        /// </summary>
        protected virtual IEnumerator DoUpdateRoutine()
        {
            yield return null;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventServiceProvider.RemoveListener<IPointsChangeHandler>(this);

            if (UpdateOperation != null)
            {
                // Pausing instead of discarding keeps the same Operation for the next enable.
                UpdateOperation.Pause = true;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventServiceProvider.AddListener<IPointsChangeHandler>(this);

            // Unity calls OnEnable before Start, so the Operation exists by the time Start calls
            // UpdateOperation.Start().
            if (UpdateOperation == null)
            {
                UpdateOperation = new Operation(this, () => this.DoUpdateRoutine());
            }
            else
            {
                UpdateOperation.Pause = false;
            }
        }
        private void Start()
        {
            // The highscore comes from the profile for the current level id. Points = 0 resets
            // only the text; Score0 and Score1 keep their current values.
            var levelId = GameServiceProvider.CurrentLevelId;
            var highscore = this.ProfileServiceProvider.GetHighScore(levelId);
            this.Higscore = highscore;
            this.Points = 0;

            var infoList = this.GameServiceProvider.PackInfoList;
            
            var gameplaySpriteId = infoList.LevelGameplayBackgroundAssetId(levelId);
            var gameplaySprite = ContentServiceProvider.Create<Sprite>(gameplaySpriteId);
            this.GameplayBackground = gameplaySprite;

            var fieldSpriteId = infoList.LevelFieldBackgroundAssetId(levelId);
            var fieldSprite = ContentServiceProvider.Create<Sprite>(fieldSpriteId);
            // The border sprites come straight from the pack info, while both backgrounds are
            // created through ContentServiceProvider from asset ids.
            this.LeftBorderSprite  = infoList.GetLeftBorderSprite(levelId);
            this.RightBorderSprite = infoList.GetRightBorderSprite(levelId);
            this.FieldBackground = fieldSprite;            

            this.UpdateOperation.Start();
        }

        protected override void OnValidate()
        {
            base.OnValidate();

            m_movesNumberTrigger = Mathf.Clamp(m_movesNumberTrigger, 0, int.MaxValue);
        }

        private void Update()
        {
            // обновляем текущее значение счёта
            var score0 = this.Score0;
            var score1 = this.Score1;
            if (score0 != score1)
            {
                // Worked example: Score0 100, Score1 400, speed 600. With deltaTime 0.016 each
                // frame adds 9.6. Once the gap is under one step, Score0 is set to exactly 400, so
                // it never overshoots.
                var iterationVelocity = this.ScoreIterationVelocity;
                if (iterationVelocity > 0f)
                {
                    iterationVelocity *= Time.deltaTime;
                    if (score0 < score1)
                    {
                        float difference = score1 - score0;
                        if (difference < iterationVelocity)
                        {
                            this.Score0 = score1;
                        }
                        else
                        {
                            this.Score0 = this.Score0 + iterationVelocity;
                        }
                    }
                    else
                    {
                        // Mirror of the upward case: step down by one frame's amount, or snap when
                        // the gap is smaller than that.
                        float difference = score0 - score1;
                        if (difference < iterationVelocity)
                        {
                            this.Score0 = score1;
                        }
                        else
                        {
                            this.Score0 = this.Score0 - iterationVelocity;
                        }
                    }
                }
                else
                {
                    // OnPointsChange produces a negative speed when the new value is below the
                    // shown one, so drops are displayed at once.
                    this.Score0 = this.Score1;
                }
            }
        }

        #endregion // Methods: Unity

        #region Methods

        /// <summary>
        /// The speed is chosen so the gap from the current shown value closes in
        /// ScoreIterationDuration seconds. For example, Score0 100, new value 400 and duration 0.5
        /// give (400 - 100) / 0.5 = 600 per second. With a duration of 0 or less the raw gap is
        /// used as the per-second speed, so a 300-point gap takes about one second.
        /// </summary>
        void IPointsChangeHandler.OnPointsChange(int _value)
        {
            this.Score1 = _value;

            var score0 = this.Score0;
            var score1 = this.Score1;
            var deltaScore = score1 - score0;

            var levelSettings = this.LevelSettings;
            var scoreIterationDuration = levelSettings.ScoreIterationDuration;

            if (scoreIterationDuration > 0f)
            {
                deltaScore /= scoreIterationDuration;
            }

            this.ScoreIterationVelocity = deltaScore;
        }

        #endregion // Methods

        #region Methods: IEscapeKeyReaction

        void IEscapeKeyReaction.React()
        {
            // Escape opens the pause only while the pause button is interactable, so making the
            // button non-interactable blocks both routes into the pause.
            if (this.PauseButton.interactable)
            {
                this.ShowPausePanel();
            }
        }

        #endregion // Methods: IEscapeKeyReaction

        #region Methods: Life-Cycle

        public void OnPauseButtonClick()
        {
            this.ShowPausePanel();
        }

        #endregion // Methods: Life-Cycle

        #region Methods: Base

        /// <summary>
        /// Обновляет текстовое поле, отвечающее за отображение оставшегося количества времени в секундах.
        /// </summary>
        /// <param name="_remaining">Оставшееся время, секунды.</param>
        /// <param name="_total">Общее время, секунды.</param>
        public void SetRemainingTime(float _remaining, float _total)
        {
            // The text field gets a fixed localized string; the seconds only drive the bar.
            if (m_remainingTimeTextField != null)
            {
                var localizationServiceProvider = this.LocalizationServiceProvider;
                var text = localizationServiceProvider.GetString("{gameplay_time_remains}");
                m_remainingTimeTextField.text = text;
            }
            // A total of 0 skips the bar, since dividing by it would give Infinity or NaN.
            // Otherwise, 15 of 60 seconds sets the bar to 0.25.
            if (m_remainingTimeProgressBar == null || _total == 0)
                return;
            m_remainingTimeProgressBar.value = _remaining / _total;
        }

        private void ShowPausePanel()
        {
            var uiServiceProvider = this.UIServiceProvider;
            // The fade panel is shown first with FadeIn, then the pause panel slides in from the
            // top center.
            uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            uiServiceProvider.DoShowPanel<PausePanel>(EShowAnimation.SlideFromTopCenter, false);
        }

        #endregion // Methods: Base
    }
}
