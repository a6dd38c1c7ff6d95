/*
 * Runs one match-three level as a Unity component that turns field and gameplay events into score,
 * booster tallies, sounds, panels and the end-of-level sequence. Load reads the level's ids, seed,
 * starting coins and bonus boosters from a bundle, Initialize finds the child Field and Gameplay,
 * and Start grants one-time bonuses, shows the goal panel and snapshots booster counts. While
 * enabled it listens on the event service, and a points multiplier rises with each match,
 * transform or special-chip kill and resets when the field settles. Goal completion or a move or
 * time limit starts a game-over coroutine that may run a bonus phase turning leftover moves or
 * seconds into bombs, then raises the win or lose event. This class also handles those events to
 * store stars and show the result panel.
 */
using Framework;
using Framework.Events;
using Framework.Types;
using Game.Chips;
using Game.Data;
using Game.Editions;
using Game.Effects;
using Game.Events;
using Game.Fields;
using Game.Gameplays;
using Game.NEW.Data;
using Game.Panels;
using Game.Services;
using Game.Settings;
using Game.Slots;
using Game.Substrates;
using Game.Tutorials;
using Game.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AudioClipInfo = Game.NEW.Data.AudioClipInfo;

namespace Game.Levels
{
    /// <summary>
    /// Unity lets only one of these sit on a game object. Every handler interface here is
    /// registered in OnEnable and removed in OnDisable, so events reach this object only while it
    /// is enabled.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class Level : Entity,
        IChipDestroyHandler,
        IChipReplaceHandler,
        ISubstrateDestroyHandler,
        IChipsMatchHandler,
        IChipsTransformHandler,
        IFieldUpdateEndHandler,
        ILevelGoalCompleteHandler,
        ILevelLoseHandler,
        ILevelMoveLimitReachedHandler,
        ILevelTimeLimitReachedHandler,
        ILevelWinHandler,
        IBoosterRemainingUsesChangeHandler,
        IPauseHandler
    {
        /// <summary>
        /// Serialized data for one combo message, picked by how many multiplier steps have been
        /// reached: a localization key, a sound, and localized sprites.
        /// </summary>
        [Serializable]
        private class MultiplierMesssageData
        {
            [SerializeField]
            private string m_messageKey;
            [SerializeField]
            private AudioClipInfo m_audioClip;
            [SerializeField]
            private LocalizableSpritesContainer m_localizedSprites;

            public string MessageKey
            {
                get { return m_messageKey; }
            }
            public AudioClipInfo AudioClip
            {
                get { return m_audioClip; }
            }
            public LocalizableSpritesContainer LocalizedSprites
            {
                get { return m_localizedSprites; }
            }
        }

        /// <summary>
        /// Inspector settings for chip flight animations, party-up iterations and game-over delays.
        /// </summary>
        [SerializeField] private LevelSettings m_levelSettings;
        /// <summary>
        /// Settings shared beyond this level; this class writes its GoalCompleate and FinishWindow
        /// flags.
        /// </summary>
        [SerializeField] private GlobalSettings m_globalSettings;
        [SerializeField, Tooltip("Идентификатор ассета поля.")]
        private string m_fieldAssetId;
        [SerializeField, Tooltip("Идентификатор ассета игрового процесса.")]
        private string m_gameplayAssetId;
        /// <summary>
        /// Running score for the level, held between SCORE_COUNTER_MIN and SCORE_COUNTER_MAX by
        /// OnValidate and Reset.
        /// </summary>
        [SerializeField] private Int32Counter m_scoreCounter;
        /// <summary>
        /// Multiplier applied to chip and substrate points; raised during a cascade and reset by
        /// OnFieldUpdateEnd.
        /// </summary>
        [SerializeField] private PointsMultiplier m_scoreMultiplier;
        [SerializeField, ReadOnly, Tooltip("Версия.")]
        private int m_version;
        [SerializeField] private bool m_hints = true;
        [SerializeField] private AudioClipInfo m_loseAudioClipInfo;
        [SerializeField] private AudioClipInfo m_winAudioClipInfo;
        /// <summary>
        /// Indexed by multiplier step minus one in OnMultiplierValueChanged; a step beyond the
        /// array's end shows no effect.
        /// </summary>
        [SerializeField] private MultiplierMesssageData[] m_multiplierChangedData;
        [SerializeField] private Field m_field;
        [SerializeField] private Gameplay m_gameplay;
        /// <summary>
        /// Filled lazily by the GameplayPanel property from a scene search.
        /// </summary>
        private GameplayPanel m_gameplayPanel;
        private Dictionary<string, Action> m_tutorialDictionary;
        
        /// <summary>
        /// Cached star result; zero means it has not been worked out yet.
        /// </summary>
        private int _starCount = 0;

        private const int SCORE_COUNTER_MIN = 0;
        private const int SCORE_COUNTER_MAX = 999999999;

        private int m_pauseCounter; // Счётчик паузы.
        /// <summary>
        /// Set in Load from the bundle and exposed through SeedRandomValue.
        /// </summary>
        private int _seedRandomValue;    // с этим значением будет сгенерировано начальное и перемешанное состояние поля
        private const int MOVES_TO_BOMB_CHIPS_COUNT = 3;   // кол-во бомб на N ходов
        private const int MOVES_TO_BOMB_CHIPS_RATE = 1;    // за 1 бомбу будет вычтено статочков столько
        private const int TIME_TO_BOMB_CHIPS_COUNT = 3;    // кол-во бомб на N секунд
        /// <summary>
        /// Seconds of remaining time paid for each bomb in DoConvertTimeToChipRoutine; the moves
        /// rate above does the same for moves.
        /// </summary>
        private const int TIME_TO_BOMB_CHIPS_RATE = 10;    // за 1 бомбу будет вычтено секунд столько

        /// <summary>
        /// True while DoPartyHardRoutine is converting leftovers into bombs.
        /// </summary>
        private bool m_isPartyUp;

        private LevelSettings LevelSettings
        {
            get { return m_levelSettings; }
        }
        private GlobalSettings GlobalSettings
        {
            get { return m_globalSettings; }
        }

        /// <summary>
        /// Coins granted once per level by ReceiveBonuses; read from the bundle in Load.
        /// </summary>
        private int StartingBonusCoins { get; set; }
        /// <summary>
        /// Bonus boosters for this level from the bundle; Start, ReceiveBonuses and
        /// IsBoosterAvailable expect Load to have filled it.
        /// </summary>
        private LevelBoosterData[] BoostersDataArray { get; set; }
        private LevelInfo LevelInfo { get; set; }

        /// <summary>
        /// One record per entry of BoostersDataArray, in the same order, built in Start and updated
        /// by OnBoosterRemainingUsesChange.
        /// </summary>
        private BoosterRecord[] BoosterRecordsArray { get; set; }

        /// <summary>
        /// Turned on by the first chip destroy or replace and cleared in OnDestroy.
        /// </summary>
        public bool IsStarted { get; set; }

        public Field Field
        {
            get { return m_field; }
            private set { m_field = value; }
        }
        public string FieldAssetId
        {
            get { return m_fieldAssetId; }
            private set { m_fieldAssetId = value; }
        }

        public Gameplay Gameplay
        {
            get { return m_gameplay; }
            private set { m_gameplay = value; }
        }
        /// <summary>
        /// Searches the scene on first use and caches the result; a failed search returns null and
        /// is retried on the next read.
        /// </summary>
        public GameplayPanel GameplayPanel
        {
            get
            {
                if (m_gameplayPanel == null)
                {
                    m_gameplayPanel = FindObjectOfType<GameplayPanel>();
                }
                return m_gameplayPanel;
            }
        }
        public string GameplayAssetId
        {
            get { return m_gameplayAssetId; }
            private set { m_gameplayAssetId = value; }
        }
        /// <summary>
        /// Creates an empty counter on demand so callers never get null; a new counter made here
        /// has no min or max set until OnValidate or Reset runs.
        /// </summary>
        public Int32Counter ScoreCounter
        {
            get
            {
                if (m_scoreCounter == null)
                {
                    m_scoreCounter = new Int32Counter();
                }
                return m_scoreCounter;
            }
        }
        /// <summary>
        /// Created on demand like ScoreCounter. OnEnable subscribes to its value changes, so the
        /// instance created here is the one that raises combo effects.
        /// </summary>
        public PointsMultiplier ScoreMultiplier
        {
            get
            {
                if (m_scoreMultiplier == null)
                {
                    m_scoreMultiplier = new PointsMultiplier();
                }
                return m_scoreMultiplier;
            }
        }
        public int Version
        {
            get { return m_version; }
            private set { m_version = value; }
        }

        private AudioClipInfo LoseAudioClipInfo
        {
            get { return m_loseAudioClipInfo; }
        }
        private AudioClipInfo WinAudioClipInfo
        {
            get { return m_winAudioClipInfo; }
        }
        private MultiplierMesssageData[] MultiplierChangedData
        {
            get { return m_multiplierChangedData; }
        }

        /// <summary>
        /// Works the stars out on first read and caches them. A result of zero is not cached, so
        /// each later read calls CalculateStarsResult again.
        /// </summary>
        public int CurentStarCount
        {
            get
            {
                if(_starCount == 0)
                {
                    _starCount = CalculateStarsResult();
                }
                return _starCount;
            }
        }

        /// <summary>
        /// Gives the task tag "Clients" only when the gameplay asset id is exactly the customers
        /// gameplay path; every other gameplay gives null.
        /// </summary>
        private string LevelTask
        {
            get
            {
                if (GameplayAssetId == "Prefabs/Gameplays/CustomersGameplay")
                {
                    return "Clients";
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Looks up the number of the current level id in the pack list on each read; nothing is
        /// cached.
        /// </summary>
        public int LevelId
        {
            get
            {
                string levelId = GameServiceProvider.CurrentLevelId;
                PackInfoList packInfoList = GameServiceProvider.PackInfoList;
                int result = packInfoList.GetLevelNumber(levelId);
                return result;
            }
        }

        /// <summary>
        /// Searches the scene for a Gameplay on each read instead of using the Gameplay property,
        /// and returns the moves counter's current value.
        /// </summary>
        private int MovesSpend
        {
            get
            {
                Gameplay gameplay = FindObjectOfType<Gameplay>();
                Int32Counter counter = gameplay.MovesCounter;
                int result = counter.CurrentValue;
                return result;
            }
        }
        /// <summary>
        /// Like MovesSpend, but returns the current value of the gameplay's time counter.
        /// </summary>
        private float TimeSpend
        {
            get
            {
                Gameplay gameplay = FindObjectOfType<Gameplay>();
                Timer counter = gameplay.TimeCounter;
                float result = counter.CurrentValue;
                return result;
            }
        }
        
        public bool Hints
        {
            get
            {
                return m_hints;
            }
            set
            {
                m_hints = value;
            }
        }

        /// <summary>
        /// The setter clamps at zero, so more unpause calls than pause calls leave the counter at 0
        /// and never negative.
        /// </summary>
        public int PauseCounter
        {
            get { return m_pauseCounter; }
            private set
            {
                m_pauseCounter = value;
                if (m_pauseCounter < 0)
                {
                    m_pauseCounter = 0;
                }
            }
        }
        public int SeedRandomValue { get{ return _seedRandomValue; } set{ _seedRandomValue = value; } }

        /// <summary>
        /// Clears IsStarted when the level object goes away.
        /// </summary>
        private void OnDestroy()
        {
            if (IsStarted)
            {
                IsStarted = false;
            }
        }
        /// <summary>
        /// Reverses OnEnable: removes every listener, drops both score placeholders and
        /// unsubscribes from the multiplier so a disabled level neither scores nor shows combos.
        /// </summary>
        private void OnDisable()
        {
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            eventServiceProvider.RemoveListener<ISubstrateDestroyHandler>(this);
            eventServiceProvider.RemoveListener<IChipDestroyHandler>(this);
            eventServiceProvider.RemoveListener<IChipReplaceHandler>(this);
            eventServiceProvider.RemoveListener<IChipsMatchHandler>(this);
            eventServiceProvider.RemoveListener<IChipsTransformHandler>(this);
            eventServiceProvider.RemoveListener<IFieldUpdateEndHandler>(this);
            eventServiceProvider.RemoveListener<ILevelGoalCompleteHandler>(this);
            eventServiceProvider.RemoveListener<ILevelLoseHandler>(this);
            eventServiceProvider.RemoveListener<ILevelMoveLimitReachedHandler>(this);
            eventServiceProvider.RemoveListener<ILevelTimeLimitReachedHandler>(this);
            eventServiceProvider.RemoveListener<ILevelWinHandler>(this);
            eventServiceProvider.RemoveListener<IBoosterRemainingUsesChangeHandler>(this);
            eventServiceProvider.RemoveListener<IPauseHandler>(this);

            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            // Passing null removes the text source for the placeholder that OnEnable set.
            localizationServiceProvider.SetString("{level_best_score}", null);
            localizationServiceProvider.SetString("{level_current_score}", null);

            var PointMult = this.ScoreMultiplier;
            PointMult.OnValueChanged -= OnMultiplierValueChanged;
        }
        /// <summary>
        /// Subscribes to all handled events and sets up the two score placeholders as callbacks, so
        /// localized text shows the current values whenever it is resolved and not when enabled.
        /// </summary>
        private void OnEnable()
        {
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            eventServiceProvider.AddListener<ISubstrateDestroyHandler>(this);
            eventServiceProvider.AddListener<IChipDestroyHandler>(this);
            eventServiceProvider.AddListener<IChipReplaceHandler>(this);
            eventServiceProvider.AddListener<IChipsMatchHandler>(this);
            eventServiceProvider.AddListener<IChipsTransformHandler>(this);
            eventServiceProvider.AddListener<IFieldUpdateEndHandler>(this);
            eventServiceProvider.AddListener<ILevelGoalCompleteHandler>(this);
            eventServiceProvider.AddListener<ILevelLoseHandler>(this);
            eventServiceProvider.AddListener<ILevelMoveLimitReachedHandler>(this);
            eventServiceProvider.AddListener<ILevelTimeLimitReachedHandler>(this);
            eventServiceProvider.AddListener<ILevelWinHandler>(this);
            eventServiceProvider.AddListener<IBoosterRemainingUsesChangeHandler>(this);
            eventServiceProvider.AddListener<IPauseHandler>(this);

            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            // Reads the saved high score for the current level id each time the placeholder is
            // resolved.
            localizationServiceProvider.SetString("{level_best_score}", () =>
            {
                string levelId = GameServiceProvider.CurrentLevelId;
                int highScore = ProfileServiceProvider.GetHighScore(levelId);
                string result = highScore.ToString();
                return result;
            });
            localizationServiceProvider.SetString("{level_current_score}", () =>
            {
                int currentValue = ScoreCounter.CurrentValue;
                string result = currentValue.ToString();
                return result;
            });

            var PointMult = this.ScoreMultiplier;
            // Every multiplier change goes to OnMultiplierValueChanged, which shows a combo effect
            // at each full step.
            PointMult.OnValueChanged += OnMultiplierValueChanged;
        }

        /// <summary>
        /// Runs in the editor on inspector changes: sets the score bounds, clamps the stored score
        /// into them and clamps the version through LevelUtility.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            Int32Counter scoreCounter = ScoreCounter;
            scoreCounter.MinValue = SCORE_COUNTER_MIN;
            scoreCounter.MaxValue = SCORE_COUNTER_MAX;
            scoreCounter.Clamp();

            Version = LevelUtility.ClampVersion(Version);
        }
        /// <summary>
        /// Editor reset to defaults: score bounds and a reset counter, and default field asset id,
        /// gameplay asset id and version from LevelUtility.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            Int32Counter scoreCounter = ScoreCounter;
            scoreCounter.MinValue = SCORE_COUNTER_MIN;
            scoreCounter.MaxValue = SCORE_COUNTER_MAX;
            scoreCounter.Reset();

            FieldAssetId = LevelUtility.FIELD_ASSET_ID_VALUE_DEFAULT;
            GameplayAssetId = LevelUtility.GAMEPLAY_ASSET_ID_VALUE_DEFAULT;
            Version = LevelUtility.VERSION_VALUE_DEFAULT;
        }
        /// <summary>
        /// Relies on Load having set BoostersDataArray. Bonuses are granted before booster records
        /// are built, so CurrentAmount already includes any free uses just given.
        /// </summary>
        private void Start()
        {
            string levelId = GameServiceProvider.CurrentLevelId;
            PackInfoList packInfoList = GameServiceProvider.PackInfoList;
            LevelInfo = packInfoList.GetLevelInfo(levelId);

            // Grants coins and free boosters only the first time this profile starts this level.
            ReceiveBonuses(levelId);

            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            eventServiceProvider.OnSendAnalyticsData(
                "LevelStarted",
                ETypeAnalyticsData.CurentLevelNum
                );
            // Starts a coroutine; Start goes on to build the booster records without waiting for
            // the panel.
            DoShowGoalPanel();

            // Records start with the profile's remaining uses so later change events can be turned
            // into used, bought or free differences.
            BoosterRecordsArray = new BoosterRecord[BoostersDataArray.Length];
            for (int i = 0; i < BoostersDataArray.Length; ++i)
            {
                LevelBoosterData data = BoostersDataArray[i];
                string boosterId = data.BoosterId;

                BoosterRecord record = new BoosterRecord();
                record.BoosterId = boosterId;
                record.CurrentAmount = ProfileServiceProvider.GetRemainingBoosterUses(boosterId);

                BoosterRecordsArray[i] = record;
            }
        }

        /// <summary>
        /// Takes the first Field and Gameplay found among this object's children. It also clears
        /// the shared goal flag, which OnLevelGoalComplete sets again.
        /// </summary>
        public override void Initialize()
        {
            Field field = GetComponentInChildren<Field>();
            Gameplay gameplay = GetComponentInChildren<Gameplay>();

            Field = field;
            Gameplay = gameplay;
            m_globalSettings.GoalCompleate = false;
        }
        /// <summary>
        /// Copies the level's stored data out of the bundle; Start needs BoostersDataArray, so this
        /// must run first.
        /// </summary>
        public override void Load(Bundle _bundle)
        {
            base.Load(_bundle);

            SeedRandomValue = LevelUtility.GetSeedRandomValue(_bundle);
            FieldAssetId = LevelUtility.GetFieldAssetId(_bundle);
            GameplayAssetId = LevelUtility.GetGameplayAssetId(_bundle);
            Version = LevelUtility.GetVersion(_bundle);
            StartingBonusCoins = LevelUtility.GetStartingBonusCoins(_bundle);
            BoostersDataArray = LevelUtility.GetLevelBonusBoostersData(_bundle);
        }

        /// <summary>
        /// Substrate points use the multiplier as it stands now, so a substrate broken late in a
        /// cascade scores more. Example: 100 points at multiplier 2 add 200, then the new total is
        /// sent as a points change event.
        /// </summary>
        void ISubstrateDestroyHandler.OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType)
        {
            Int32Value value = _substrate.Points;
            int points = value.Value;
            Int32Counter scoreCounter = ScoreCounter;
            PointsMultiplier multiplier = ScoreMultiplier;
            int modifier = multiplier.Value;
            int totalPoints = points * modifier;
            scoreCounter.CurrentValue += totalPoints;
            IEventServiceProvider eventService = EventServiceProvider;
            eventService.OnPointsChange(scoreCounter.CurrentValue);
            // Пример: камень ценой в 100 очков разбит в ходу, в котором был получен множитель 1x2, поэтому за него получено 200 очков.
        }
        /// <summary>
        /// The multiplier value is read before a special chip raises it, so the special chip scores
        /// at the old value and only later destructions get the raise. Example: at multiplier 2 a
        /// 50-point special chip adds 100 and then lifts the multiplier.
        /// </summary>
        void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            IsStarted = true;

            Int32Counter pointCounter = ScoreCounter;
            PointsMultiplier pointMultiplier = ScoreMultiplier;
            int pointMultiplierValue = pointMultiplier.Value;

            if (IsSpecialChip(_chip))
            {
                pointMultiplier.Increase();
            }
            Int32Value value = _chip.Points;
            int points = value.Value;
            int totalPoints = points * pointMultiplierValue;
            pointCounter.CurrentValue += totalPoints;
            IEventServiceProvider eventService = EventServiceProvider;
            eventService.OnPointsChange(pointCounter.CurrentValue);
            // Пример: камень ценой в 100 очков разбит в ходу, в котором был получен множитель 1x2, поэтому за него получено 200 очков.
        }
        /// <summary>
        /// A chip replacement counts as the level having started, same as a destruction.
        /// </summary>
        void IChipReplaceHandler.OnChipReplace(Slot _slot, Chip _chipBegin, Chip _chipEnd, EChipReplaceType _chipReplaceType)
        {
            IsStarted = true;
        }
        /// <summary>
        /// Plays one of three match sounds chosen at random and raises the multiplier, so
        /// successive matches in one cascade score more until OnFieldUpdateEnd resets it.
        /// </summary>
        void IChipsMatchHandler.OnChipsMatch()
        {

            // AutoList comes from a pool and goes back to it when the using block ends.
            using (AutoList<string> list = AutoList<string>.Create())
            {
                list.Add("Chips/ChipsMatch0");
                list.Add("Chips/ChipsMatch1");
                list.Add("Chips/ChipsMatch2");
                IAudioServiceProvider audioService = AudioServiceProvider;
                string clipId = list.GetRandomElement();
                audioService.PlayEffect(clipId);
            }


            PointsMultiplier pointMultiplier = ScoreMultiplier;
            pointMultiplier.Increase();
        }

        /// <summary>
        /// Sets the shared goal flag, then runs the game-over sequence, which decides win or lose
        /// from gameplay.IsCompleted.
        /// </summary>
        void ILevelGoalCompleteHandler.OnLevelGoalComplete()
        {
            Debug.Log("OnLevelGoalComplete()");
            m_globalSettings.GoalCompleate = true;
            DoGameOver();
        }

        /// <summary>
        /// Raised at the end of DoGameOverRoutine when the level is not completed.
        /// </summary>
        void ILevelLoseHandler.OnLevelLose()
        {
            Debug.Log("OnLevelLose()");
            ShowLosePanel();
        }
        /// <summary>
        /// Raised at the end of DoGameOverRoutine on completion. Stars are stored and the profile
        /// saved before the win panel opens.
        /// </summary>
        void ILevelWinHandler.OnLevelWin()
        {
            Debug.Log("OnLevelWin()");
            IGameServiceProvider gameServiceProvider = GameServiceProvider;
            IProfileServiceProvider profileServiceProvider = ProfileServiceProvider;
            string levelId = gameServiceProvider.CurrentLevelId;
            // Reading this property works the stars out from the remaining moves or time at the
            // moment of the win.
            int starsCount = CurentStarCount; 
            profileServiceProvider.SetStarsCount(levelId, starsCount);
            profileServiceProvider.Save();

            ShowWinPanel();
            // For this one level number the shared settings get their FinishWindow flag set.
            if(LevelId == 90)
            {
                GlobalSettings.FinishWindow = true;
            }
        }

        /// <summary>
        /// Running out of moves does not decide the result here; the game-over routine checks
        /// completion after the field settles.
        /// </summary>
        void ILevelMoveLimitReachedHandler.OnLevelMoveLimitReached()
        {
            Debug.Log("OnLevelMoveLimitReached()");
            DoGameOver();
        }

        /// <summary>
        /// Same as the move limit: only starts the game-over sequence.
        /// </summary>
        void ILevelTimeLimitReachedHandler.OnLevelTimeLimitReached()
        {
            Debug.Log("OnLevelTimeLimitReached()");
            DoGameOver();
        }

        /// <summary>
        /// Turns a new absolute remaining count into a change against the last seen count and files
        /// it by change type. Example: CurrentAmount 5 and remaining 3 on DECREASE give diff -2, so
        /// Used goes up by 2. Boosters not in this level's records are skipped, and other change
        /// types only update CurrentAmount.
        /// </summary>
        void IBoosterRemainingUsesChangeHandler.OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType)
        {
            BoosterRecord boosterRecord = GetBoosterRecord(_boosterId);
            if(boosterRecord == null)
            {
                return;
            }
            int diff = _remainingUses - boosterRecord.CurrentAmount;
            switch(_changeType)
            {
                case EBoosterRemainingUsesChangeType.DECREASE:
                    {
                        boosterRecord.Used -= diff;
                        break;
                    }
                case EBoosterRemainingUsesChangeType.BUY:
                    {
                        boosterRecord.Bought += diff;
                        break;
                    }
                case EBoosterRemainingUsesChangeType.GET_FREE:
                    {
                        boosterRecord.GotFree += diff;
                        break;
                    }
            }
            // Stored after filing so the next event measures its difference from this count.
            boosterRecord.CurrentAmount = _remainingUses;
        }

        /// <summary>
        /// A transform plays its own sound and raises the multiplier like a match does.
        /// </summary>
        void IChipsTransformHandler.OnChipsTransform()
        {
            IAudioServiceProvider audioService = AudioServiceProvider;
            audioService.PlayEffect("Chips/ChipsTransform");

            PointsMultiplier pointMultiplier = ScoreMultiplier;
            pointMultiplier.Increase();
        }

        /// <summary>
        /// The multiplier only lasts for one field update; when the field finishes updating it goes
        /// back to its start value.
        /// </summary>
        void IFieldUpdateEndHandler.OnFieldUpdateEnd()
        {
            PointsMultiplier pointMultiplier = ScoreMultiplier;
            pointMultiplier.Reset();
        }

        /// <summary>
        /// Pause events from outside go through UpdatePause, so they change PauseCounter and both
        /// update operations.
        /// </summary>
        void IPauseHandler.OnPause(bool _value)
        {
            UpdatePause(_value);
        }
        /// <summary>
        /// Waits one second, shows the fade and the goal panel, and starts the level's tutorial
        /// when that panel hides.
        /// </summary>
        private IEnumerator DoShowGoalPanelRoutine()
        {
            yield return new WaitForSeconds(1f);

            UIServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);

            GoalPanel goalPanel = null;
            UIServiceProvider.DoShowPanel<GoalPanel>(EShowAnimation.SlideFromMiddleLeft, true, out goalPanel);
            // The tutorial id is read now, so the hide callback uses the value the level had when
            // the panel opened.
            string tutorialId = LevelInfo.TutorialId;
            goalPanel.OnHideAction = delegate 
            {
                ShowTutorial(tutorialId);
            };
            yield return null;
        }


        /// <summary>
        /// Maps the three booster ids to readable type names; any other id gives null.
        /// </summary>
        private string GetBoosterType(string _boosterId)
        {
            switch(_boosterId)
            {
                case "firstBooster":
                    return "Cross";
                case "secondBooster":
                    return "Magnet";
                case "thirdBooster":
                    return "Ultra-bomb";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Linear search of this level's bonus boosters by id; true only if the id appears in
        /// BoostersDataArray.
        /// </summary>
        public bool IsBoosterAvailable(string _boosterId)
        {
            for(int i = 0; i < BoostersDataArray.Length; ++i)
            {
                LevelBoosterData params1 = BoostersDataArray[i];
                if(params1.BoosterId == _boosterId)
                {
                    return true;
                }
            }
            return false;
        }

        

        /// <summary>
        /// Any chip that is not one of the four listed plain kinds counts as special, including
        /// bombs, rainbow and magnet chips.
        /// </summary>
        private bool IsSpecialChip(Chip _chip)
        {
            return !((_chip is SimpleChip ||
                      _chip is VesselChip ||
                      _chip is NeighborChip ||
                      _chip is SplashChip));
        }

        /// <summary>
        /// Starts the goal panel routine on this MonoBehaviour; the coroutine stops if the object
        /// is disabled or destroyed.
        /// </summary>
        private YieldInstruction DoShowGoalPanel()
        {
            return StartCoroutine(DoShowGoalPanelRoutine());
        }

        /// <summary>
        /// Pauses field and gameplay before showing the lose panel, so nothing moves behind it.
        /// </summary>
        private void ShowLosePanel()
        {
            UpdatePause(true);

            IAudioServiceProvider audioService = AudioServiceProvider;
            IUIServiceProvider uiProvider = UIServiceProvider;

            AudioClipInfo clipInfo = LoseAudioClipInfo;
            audioService.PlayEffect(clipInfo);

            LosePanel losePanel = null;
            uiProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            uiProvider.DoShowPanel<LosePanel>(EShowAnimation.SlideFromTopCenter, false, out losePanel);

            // The panel gets the gameplay so it can change its state when the player continues.
            losePanel.Gameplay = Gameplay;
            // On continue the gameplay operation is unpaused directly, and UpdatePause(false) then
            // undoes the pause taken above, bringing PauseCounter back down.
            losePanel.OnContinueButtonClickEvent += delegate 
            {
                Gameplay gameplay = Gameplay;
                Operation operation = gameplay.UpdateOperation;
                operation.Pause = false;
                UpdatePause(false);
            };
        }
        /// <summary>
        /// A null or empty id means the level has no tutorial; otherwise a TutorialSystem is added
        /// to this object and given the id.
        /// </summary>
        private void ShowTutorial(string _tutorialId)
        {
            if (!string.IsNullOrEmpty(_tutorialId))
            {
                TutorialSystem tutorial = gameObject.AddComponent<TutorialSystem>();
                tutorial.TutorialName = _tutorialId;
            }
        }
        /// <summary>
        /// Stops the field and gameplay operations instead of pausing them, since play does not go
        /// on after a win. The panel gets this level so it can read its results.
        /// </summary>
        private void ShowWinPanel()
        {
            UpdateStop();

            IAudioServiceProvider audioService = AudioServiceProvider;
            AudioClipInfo clipInfo = WinAudioClipInfo;
            audioService.PlayEffect(clipInfo);

            IUIServiceProvider uiServiceProvider = UIServiceProvider;
            uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);

            WinPanel winPanel;
            uiServiceProvider.DoShowPanel<WinPanel>(EShowAnimation.SlideFromTopCenter, false, out winPanel);
            winPanel.Level = this;
        }

        /// <summary>
        /// Stars come from whichever limit leaves the better result: with moves giving 3 and time
        /// giving 2 the result is 3. A level without a limit adds 0 for it. If WasAddTurn is set
        /// the result is forced to 1, whatever the remainders gave.
        /// </summary>
        private int CalculateStarsResult()
        {
            Gameplay gameplay = Gameplay;
            IGameServiceProvider gameServiceProvider = GameServiceProvider;
            StarsSettings starSettings = gameServiceProvider.StarsSettings;
            bool firstMore = gameplay.WasAddTurn;
            int stars = 0;
            int stars1 = 0;
            int stars2 = 0;

            if (gameplay.HasMoveLimit)
            { 
                int MovesRemains = gameplay.MovesCounter.Remains;
                stars1 = starSettings.GetMovesStars(MovesRemains);
            }

            if (gameplay.HasTimeLimit)
            { 
                float TimeRemains = gameplay.TimeCounter.Remains;
                stars2 = starSettings.GetTimeStars(TimeRemains);
            }

            stars = stars2 > stars1 ? stars2 : stars1;
            stars = firstMore == true ? 1 : stars;

            return stars;
        }

        /// <summary>
        /// Grants the level's starting coins and free booster uses once per profile per level.
        /// Example: 2 free uses and 3 already owned sets the booster to 5 with change type RECEIVE.
        /// The level is marked as received only when something was given, so a level with no
        /// bonuses is checked again on every start.
        /// </summary>
        private void ReceiveBonuses(string _levelAssetId)
        {
            bool gotBonusesAlready = ProfileServiceProvider.CheckIfUserGotLevelStartBonuses(_levelAssetId);
            if (gotBonusesAlready)
            {
                return;
            }

            if (StartingBonusCoins > 0)
            {
                ProfileServiceProvider.Coins += StartingBonusCoins;
            }

            int totalNumOfBoostersGiven = 0;
            for (int i = 0; i < BoostersDataArray.Length; ++i)
            {
                LevelBoosterData data = BoostersDataArray[i];
                string boosterId = data.BoosterId;
                int freeUsesAtStart = data.FreeUsesAtStart;
                if (freeUsesAtStart > 0)
                {
                    totalNumOfBoostersGiven += freeUsesAtStart;
                    freeUsesAtStart += ProfileServiceProvider.GetRemainingBoosterUses(boosterId);
                    ProfileServiceProvider.SetRemainingBoosterUses(boosterId, freeUsesAtStart, EBoosterRemainingUsesChangeType.RECEIVE);
                }
            }
            if (totalNumOfBoostersGiven > 0 || StartingBonusCoins > 0)
            {
                ProfileServiceProvider.SetLevelStartBonusAsReceived(_levelAssetId);
            }
        }

        /// <summary>
        /// Takes as much as possible of the subtractor out of the value and returns the amount
        /// taken. Example: value 3 and subtractor 5 return 3 and leave value 0 and subtractor 2;
        /// value 7 and subtractor 5 return 5 and leave value 2 and subtractor 0.
        /// </summary>
        private int SubstractValue(ref int _value, ref int _subtractor)
        {
            int result = 0;
            if (_value < _subtractor)
            {
                result = _value;
                _subtractor -= _value;
                _value = 0;
            }
            else
            {
                result = _subtractor;
                _value -= _subtractor;
                _subtractor = 0;
            }
            return result;
        }

        /// <summary>
        /// Returns null before Start has built the records, and also for an id not in them; the
        /// first matching record wins.
        /// </summary>
        private BoosterRecord GetBoosterRecord(string _id)
        {
            BoosterRecord[] records = BoosterRecordsArray;
            if (records == null)
            {
                return null;
            }
            return Array.Find(BoosterRecordsArray, delegate (BoosterRecord item)
            {
                return item.BoosterId == _id;
            });
        }

        /// <summary>
        /// Reacts only when the multiplier lands on a whole multiple of MULTIPLIER_STEP. Example:
        /// at 2 × MULTIPLIER_STEP the index is 1, so the second entry of MultiplierChangedData is
        /// shown. The division is done in integers before the cast, so Mathf.Ceil has nothing to
        /// round.
        /// </summary>
        private void OnMultiplierValueChanged(int _value)
        {
            if (_value % PointsMultiplier.MULTIPLIER_STEP != 0)
            {
                return;
            }

            int msgIndex =(int)Mathf.Ceil((float)(_value / PointsMultiplier.MULTIPLIER_STEP)) - 1;

            // A missing array or a step past its end shows no combo message.
            if (MultiplierChangedData == null ||
                msgIndex >=  MultiplierChangedData.Length)
            {
                return;
            }
            PlayImageEffect(msgIndex);
        }

        /// <summary>
        /// Shows the message as localized text from the entry's key, plays its sound and starts the
        /// field's text combo effect.
        /// </summary>
        private void PlayTextEffect(int _messageIndex)
        {
            AudioClipInfo clip = MultiplierChangedData[_messageIndex].AudioClip;
            string textKey = MultiplierChangedData[_messageIndex].MessageKey;
            string text = LocalizationServiceProvider.GetString(textKey);
            Field field = Field;
            TextAnimatorEffect comboAnimatorEffect = field.CreateComboEffect(text);

            IAudioServiceProvider audioService = AudioServiceProvider;
            audioService.PlayEffect(clip);
            comboAnimatorEffect.Play();

        }
        /// <summary>
        /// Same as PlayTextEffect but uses the entry's localized sprite; this is the version
        /// OnMultiplierValueChanged calls.
        /// </summary>
        private void PlayImageEffect(int _messageIndex)
        {
            AudioClipInfo clip =  MultiplierChangedData[_messageIndex].AudioClip;
            LocalizableSpritesContainer sprites = MultiplierChangedData[_messageIndex].LocalizedSprites;
            Sprite sprite = LocalizationServiceProvider.GetSprite(sprites);
            Field field = Field;
            ImageAnimatorEffect comboAnimatorEffect = field.CreateComboEffect(sprite);

            IAudioServiceProvider audioService =  AudioServiceProvider;
            audioService.PlayEffect(clip);
            comboAnimatorEffect.Play(); 
        }


        /// <summary>
        /// Поставить поле и игровой процесс на паузу.
        /// </summary>
        public void UpdatePause(bool _value)
        {
            // The counter follows the number of pause and unpause calls, but the pause flags below
            // are set straight from the argument. One unpause therefore resumes play even if other
            // pauses are still counted.
            PauseCounter += _value ? +1 : -1;
            Field field = Field;
            Operation fieldUpdateOperation = field.UpdateOperation;
            fieldUpdateOperation.Pause = _value;
            Gameplay gameplay = Gameplay;
            Operation gameplayUpdateOperation = gameplay.UpdateOperation;
            gameplayUpdateOperation.Pause = _value;
        }
        /// <summary>
        /// Остановить поле и игровой процесс.
        /// </summary>
        public void UpdateStop()
        {
            // Stop is used on a win instead of Pause, and UpdatePause does not touch
            // PauseCounter's partner here: this method leaves the counter as it is.
            Field field = Field;
            Operation fieldUpdateOperation = field.UpdateOperation;
            fieldUpdateOperation.Stop();
            Gameplay gameplay = Gameplay;
            Operation gameplayUpdateOperation = gameplay.UpdateOperation;
            gameplayUpdateOperation.Stop();
        }

        /// <summary>
        /// Read by other code to tell when the end-of-level bomb phase is running.
        /// </summary>
        public bool IsPartyUp
        {
            get { return m_isPartyUp; }
            private set { m_isPartyUp = value; }
        }

        /// <summary>
        /// Flies the new bomb chip from the moves counter on screen to its slot; if no MovesCounter
        /// is found it starts from the world origin. Both ends are set to z 0 so depth does not
        /// lengthen the path.
        /// </summary>
        private IEnumerator DoAnimationChipReplace0Routine(Slot _slot, Chip _chip0, Chip _chip1)
        {
            Vector3 counterPosition = Vector3.zero;
            MovesCounter counter = FindObjectOfType<MovesCounter>();
            if (counter != null)
            {
                Transform transform = counter.transform;
                counterPosition = transform.position;
            }

            Chip chip1 = _chip1;
            Transform chip1Transform = chip1.Transform;
            Vector3 chip1TransformPosition = chip1Transform.position;

            LevelSettings levelSettings = LevelSettings;
            float velocity = levelSettings.ChipReplaceVelocity;
            float ratio0 = levelSettings.ChipReplaceRatio0;
            float ratio1 = levelSettings.ChipReplaceRatio1;

            Vector3 position0 = counterPosition;
            Vector3 position1 = chip1TransformPosition;

            position0.z = 0;
            position1.z = 0;

            Vector3 movement = position1 - position0;
            float movementMagnitude = movement.magnitude;

            // Duration comes from distance and the configured speed, so far chips take longer at
            // the same speed.
            float duration = Utility.GetDuration(movementMagnitude, velocity);
            // Raises the chip's sorting order by 1024 during the flight so it draws above the
            // board; the offset is removed when the using block ends.
            using (AutoSortingOrderOffset.Create(chip1, 1024))
            {
                YieldInstruction instruction = chip1.DoAnimationMoveSkew(position0,
                                                                          position1,
                                                                          ratio0,
                                                                          ratio1,
                                                                          duration,
                                                                          0f
                                                                          );
                yield return instruction;
            }
        }
        /// <summary>
        /// Same flight as the moves version but starts from the TimeCounter, used when leftover
        /// seconds are converted.
        /// </summary>
        private IEnumerator DoAnimationChipReplace1Routine(Slot _slot, Chip _chip0, Chip _chip1)
        {
            Vector3 counterPosition = Vector3.zero;
            TimeCounter counter = FindObjectOfType<TimeCounter>();
            if (counter != null)
            {
                Transform transform = counter.transform;                                 
                counterPosition = transform.position;
            }

            Chip chip1 = _chip1;
            Transform chip1Transform = chip1.Transform;
            Vector3 chip1TransformPosition = chip1Transform.position;

            LevelSettings levelSettings = LevelSettings;
            float velocity = levelSettings.ChipReplaceVelocity;
            float ratio0 = levelSettings.ChipReplaceRatio0;
            float ratio1 = levelSettings.ChipReplaceRatio1;

            Vector3 position0 = counterPosition;
            Vector3 position1 = chip1TransformPosition;

            position0.z = 0;
            position1.z = 0;

            Vector3 movement = position1 - position0;
            float movementMagnitude = movement.magnitude;

            float duration = Utility.GetDuration(movementMagnitude, velocity);
            using (AutoSortingOrderOffset.Create(chip1, 1024))
            {
                YieldInstruction instruction = chip1.DoAnimationMoveSkew(position0,
                                                                          position1,
                                                                          ratio0,
                                                                          ratio1,
                                                                          duration,
                                                                          0f
                                                                          );

                yield return instruction;
            }
        }

        /// <summary>
        /// Swaps a random SimpleChip on the field for one of the line, square or diagonal bomb
        /// kinds, using the given flight animation and delay. The lock on this level is held until
        /// the replacement finishes.
        /// </summary>
        private IEnumerator DoChipReplaceRandomRoutine(AnimationChipReplaceDelegate _animationDelegate,
                                                        float _delay)
        {
            using (AutoLocker lck = AutoLocker.Create(this))
            {
                YieldInstruction instruction = null;
                Field field = Field;
                // The random value chooses the bomb kind; a value that matches no case leaves
                // instruction null and the routine ends without waiting.
                int random = Utility.GetRandomInt32(0, 3);
                switch (random)
                {
                    case 0:
                        instruction = field.DoChipReplaceRandom<SimpleChip, DiagonalCrossBombChip>(EChipReplaceType.LEVEL_WIN, _animationDelegate, _delay);
                        break;
                    case 1:
                        instruction = field.DoChipReplaceRandom<SimpleChip, HorizontalLineBombChip>(EChipReplaceType.LEVEL_WIN, _animationDelegate, _delay);
                        break;
                    case 2:
                        instruction = field.DoChipReplaceRandom<SimpleChip, SquareBombChip>(EChipReplaceType.LEVEL_WIN, _animationDelegate, _delay);
                        break;
                    case 3:
                        instruction = field.DoChipReplaceRandom<SimpleChip, VerticalLineBombChip>(EChipReplaceType.LEVEL_WIN, _animationDelegate, _delay);
                        break;
                }
                if (instruction != null)
                    yield return instruction;
            }
        }
        /// <summary>
        /// Sets off every bomb chip of the four kinds placed by the conversion routines; other chip
        /// kinds are left in place.
        /// </summary>
        private IEnumerator DoChipsBlastRoutine()
        {
            Field field = Field;
            YieldInstruction instruction = field.DoChipsDestroy(EChipDestroyType.LEVEL_WIN,
                                                                 delegate (Chip x)
                                                                 {
                                                                     return (x is DiagonalCrossBombChip ||
                                                                      x is HorizontalLineBombChip ||
                                                                      x is SquareBombChip ||
                                                                      x is VerticalLineBombChip);
                                                                 },
                                                                 null, 0f);
            if (instruction != null)
                yield return instruction;
        }
        /// <summary>
        /// Tries one rainbow combine with a simple chip first, and a magnet combine only if that
        /// gave nothing; it waits for at most one combine per call.
        /// </summary>
        private IEnumerator DoChipsCombineOnceRoutine()
        {
            YieldInstruction instruction = null;
            Field field = Field;
            instruction = field.DoChipsCombineRandom<RainbowChip, SimpleChip>(EChipsCombineType.LEVEL_WIN, null, 0f);
            if (instruction != null)
            {
                yield return instruction;
                yield break;
            }
            instruction = field.DoChipsCombineRandom<MagnetChip, SimpleChip>(EChipsCombineType.LEVEL_WIN, null, 0f);
            if (instruction != null)
            {
                yield return instruction;
                yield break;
            }
        }
        /// <summary>
        /// Turns leftover moves into bombs over PartyUpIterationCount rounds: each round flies its
        /// bombs in, blasts them and waits for the field to settle. PartyUpIterationCount divides
        /// the bomb count, so it has to be positive.
        /// </summary>
        private IEnumerator DoConvertMovesToChipRoutine()
        {
            Gameplay gameplay = Gameplay;
            Int32Counter movesCounter = gameplay.MovesCounter;
            int movesCounterRemains = movesCounter.Remains;
            // The displayed remainder may already have been counted down; a negative value means
            // it is not set yet, and the real remainder is used.
            int movesCounterRemainsDisplay = gameplay.MovesRemainsDisplay;
            if (movesCounterRemainsDisplay < 0)
            {
                movesCounterRemainsDisplay = movesCounterRemains;
            }
            if (movesCounterRemainsDisplay > 0)
            {
                LevelSettings levelSettings = LevelSettings;
                int levelSettingsPartyUpIterationCount = levelSettings.PartyUpIterationCount;
                // With a rate of one move per bomb the remainder check adds nothing. Example: 7
                // moves give 7 bombs.
                int bombCount0 = movesCounterRemainsDisplay + (movesCounterRemainsDisplay % MOVES_TO_BOMB_CHIPS_RATE > 0 ? +1 : 0);
                //  остаток ходов + дополнительная бомба если остаток не кратен 1 ходу
               
                
                int bombCount1 = bombCount0 / levelSettingsPartyUpIterationCount;
                // Bombs that do not divide evenly go to the last round. Example: 7 bombs over 3
                // rounds give 2, 2 and 3.
                int bombCount2 = bombCount0 % levelSettingsPartyUpIterationCount;
                Field field = Field;
                for (int i = 0; i < levelSettingsPartyUpIterationCount; ++i)
                {
                    // Every round but the last gets the even share; the last also takes the
                    // remainder.
                    int count = i + 1 < levelSettingsPartyUpIterationCount ? bombCount1 : bombCount1 + bombCount2;
                    using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
                    {
                        for (int j = 0; j < count; ++j)
                        {
                            if (movesCounterRemainsDisplay < MOVES_TO_BOMB_CHIPS_RATE) // Разница между шагами при конвертации остатка в бомбы.
                                 movesCounterRemainsDisplay = 0;
                            else
                                movesCounterRemainsDisplay -= MOVES_TO_BOMB_CHIPS_RATE; // Вычитается из оставшихся ходов остаток чтоб не остаться в результате с уже нужным числом ходов.

                            // The moves shown go down one per bomb as it launches, reaching 0 with
                            // the last bomb.
                            gameplay.MovesRemainsDisplay = movesCounterRemainsDisplay;  // На каждую бомбу будет вычтен 1 ход.
                            // Bombs within a round start 0.2 s apart: the third waits 0.4 s.
                            float delay = 0.2f * j;
                            //  Каждая последующяя бомба будет запускаться с дополнительной задеркой , даже если первая от нее еще не успела отскочить
                            YieldInstruction instruction = DoChipReplaceRandom(DoAnimationChipReplace0, delay);
                            //  Запуск Полета 1 бомбы , в данном случае
                            if (instruction != null)
                            {
                                instructionList.Add(instruction);
                            }
                        }
                        // Waits until every bomb in this round has landed before any of them is
                        // blasted.
                        yield return this.DoWait(instructionList);

                        yield return DoChipsBlast();

                        // After the blast the field must unlock and finish updating before the
                        // next round starts.
                        yield return field.DoWaitUnlock(0.2f);

                        yield return new WaitWhile(delegate ()
                        {
                            return field.NeedUpdate;
                        });
                        
                    }
                }
            }
        }
        /// <summary>
        /// Turns leftover seconds into bombs, one per started TIME_TO_BOMB_CHIPS_RATE seconds, in
        /// the same rounds as the moves version. PartyUpIterationCount divides the count here too.
        /// </summary>
        private IEnumerator DoConvertTimeToChipRoutine()
        {
            Gameplay gameplay = Gameplay;
            Timer timeCounter = gameplay.TimeCounter;
            float timeCounterRemains = timeCounter.Remains;
            float timeCounterRemainsDisplay = gameplay.TimeRemainsDisplay;
            if (timeCounterRemainsDisplay < 0f)
            {
                timeCounterRemainsDisplay = timeCounterRemains;
            }
            if (timeCounterRemainsDisplay > 0f)
            {
                LevelSettings levelSettings = LevelSettings;
                int levelSettingsPartyUpIterationCount = levelSettings.PartyUpIterationCount;
                // Rounds the seconds up before counting bombs. Example: 25.3 s becomes 26, giving
                // 2 full tens plus 1 for the part left over, so 3 bombs.
                int counterValue = Mathf.CeilToInt(timeCounterRemainsDisplay);
                int bombCount0 = (counterValue / TIME_TO_BOMB_CHIPS_RATE) + (counterValue % TIME_TO_BOMB_CHIPS_RATE > 0 ? +1 : 0);
                // Example: 3 bombs over 2 rounds give 1 in the first and 2 in the last.
                int bombCount1 = bombCount0 / levelSettingsPartyUpIterationCount;
                int bombCount2 = bombCount0 % levelSettingsPartyUpIterationCount;
                Field field = Field;
                for (int i = 0; i < levelSettingsPartyUpIterationCount; ++i)
                {
                    int count = i + 1 < levelSettingsPartyUpIterationCount ? bombCount1 : bombCount1 + bombCount2;
                    using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
                    {
                        for (int j = 0; j < count; ++j)
                        {
                            if (timeCounterRemainsDisplay < TIME_TO_BOMB_CHIPS_RATE) // Разница между шагами при конвертации остатка в бомбы.
                                timeCounterRemainsDisplay = 0f;
                            else
                                timeCounterRemainsDisplay -= TIME_TO_BOMB_CHIPS_RATE; // Вычитается из оставшегося времени остаток чтоб не остаться в результате с уже нужным временем.

                            // The display drops by ten seconds per bomb, then to 0 once less than
                            // ten is left. Example: 25.3 goes to 15.3, then 5.3, then 0.
                            gameplay.TimeRemainsDisplay = timeCounterRemainsDisplay; // На каждую бомбу будет вычтено секунд.
                            float delay = 0.2f * j;
                            YieldInstruction instruction = DoChipReplaceRandom(DoAnimationChipReplace1, delay);
                            if (instruction != null)
                            {
                                instructionList.Add(instruction);
                            }
                        }
                        yield return this.DoWait(instructionList);

                        yield return DoChipsBlast();

                        yield return field.DoWaitUnlock(0.2f);

                        yield return new WaitWhile(delegate ()
                        {
                            return field.NeedUpdate;
                        });

                    }
                }
            }
        }

        /// <summary>
        /// Ends the level. It locks input, waits the configured delay and for the field to settle,
        /// runs the bomb phase if allowed, waits again, then raises win or lose for this class's
        /// own handlers to show the result.
        /// </summary>
        private IEnumerator DoGameOverRoutine()
        {
            IEventServiceProvider eventServiceProvider = EventServiceProvider;
            IGameServiceProvider gameService = GameServiceProvider;
            Gameplay gameplay = Gameplay;
            GameplayPanel gameplayPanel = GameplayPanel;
            LevelSettings levelSettings = LevelSettings;
            float levelSettingsGameOverDelayAfter = levelSettings.GameOverDelayAfter;
            float levelSettingsGameOverDelayBefore = levelSettings.GameOverDelayBefore;
            // Input stays off for the whole sequence and is given back only at the end.
            gameplayPanel.IsInteractable = false;
            gameService.UserInput = false;
            if (levelSettingsGameOverDelayBefore > 0f)
            {
                yield return new WaitForSeconds(levelSettingsGameOverDelayBefore);
            }
           
            if (!Field.IsFieldStable)
            {
                // Also stops waiting once the gameplay reports completion, even if the field is
                // still moving.
                yield return new WaitUntil(delegate ()
                {
                    return Field.IsFieldStable || gameplay.IsCompleted;
                });
            }
            
            bool isCompleted = gameplay.IsCompleted;
            if (isCompleted)
            {
                // On a win the bomb phase runs only if PartyUpOnWin is set in the level settings.
                if (levelSettings.PartyUpOnWin)
                {
                    yield return DoPartyHard();
                }
            }
            else if (Edition.HasData && Edition.Data.IsPartyUpOnLose)
            {
                // Only when the edition has data and asks for it does a losing level get the bomb
                // phase. Completion is read again afterwards, because the bombs can finish the
                // goal and turn the loss into a win.
                yield return DoPartyHard();
                isCompleted = gameplay.IsCompleted;
            }

            if (isCompleted)
            {
                if (levelSettingsGameOverDelayAfter > 0f)
                {
                    yield return new WaitForSeconds(levelSettingsGameOverDelayAfter);
                }
                // Handled by OnLevelWin, which saves stars and shows the win panel.
                eventServiceProvider.OnLevelWin();
            }
            else
            {
                if (levelSettingsGameOverDelayAfter > 0f)
                {
                    yield return new WaitForSeconds(levelSettingsGameOverDelayAfter);
                }
                // Handled by OnLevelLose, which pauses play and shows the lose panel.
                eventServiceProvider.OnLevelLose();
            }
            gameplayPanel.IsInteractable = true;
            gameService.UserInput = true;
        }

        /// <summary>
        /// Repeats the bonus steps until none is left, waiting for the field to unlock and settle
        /// before each pass. A pass runs the first step that gives an instruction, in this order: a
        /// rainbow or magnet combine, converting moves, converting time, then blasting bombs. The
        /// loop ends only when none of them gives an instruction. Input is off and IsPartyUp is
        /// true the whole time.
        /// </summary>
        private IEnumerator DoPartyHardRoutine()
        {
            IGameServiceProvider gameService = GameServiceProvider;
            gameService.UserInput = false;
            IsPartyUp = true;
            YieldInstruction instruction = null;
            Field field = Field;
            Gameplay gameplay = Gameplay;
            bool hasMoveLimit = gameplay.HasMoveLimit;
            bool hasTimeLimit = gameplay.HasTimeLimit;
            // Delay passed to DoWaitUnlock before each pass, taken from a shared static setting.
            float delay = GameSettingsTEMP.LevelExtraBombDelay;
            while (true)
            {
                yield return field.DoWaitUnlock(delay);
                yield return new WaitWhile(delegate ()
                {
                    return field.NeedUpdate;
                });
                instruction = DoChipsCombineOnce();
                if (instruction != null)
                {
                    yield return instruction;
                    continue;
                }
                // Move conversion is tried only on levels with a move limit, and time conversion
                // below only on levels with a time limit.
                if (hasMoveLimit)
                {
                    instruction = DoConvertMovesToChip();
                    if (instruction != null)
                    {
                        yield return instruction;
                        continue;
                    }
                }
                if (hasTimeLimit)
                {
                    instruction = DoConvertTimeToChip();
                    if (instruction != null)
                    {
                        yield return instruction;
                        continue;
                    }
                }
                instruction = DoChipsBlast();
                if (instruction != null)
                {
                    yield return instruction;
                    continue;
                }
                break;
            }
            gameService.UserInput = true;
            IsPartyUp = false;
        }

        /// <summary>
        /// Wraps the moves-counter flight in a coroutine so it can be passed as the animation
        /// delegate to the field.
        /// </summary>
        private YieldInstruction DoAnimationChipReplace0(Slot _slot, Chip _chip0, Chip _chip1)
        {
            return StartCoroutine(DoAnimationChipReplace0Routine(_slot, _chip0, _chip1));
        }
        /// <summary>
        /// Wraps the time-counter flight the same way.
        /// </summary>
        private YieldInstruction DoAnimationChipReplace1(Slot _slot, Chip _chip0, Chip _chip1)
        {
            return StartCoroutine(DoAnimationChipReplace1Routine(_slot, _chip0, _chip1));
        }
        /// <summary>
        /// Each wrapper below starts its routine on this MonoBehaviour and returns the Coroutine,
        /// so callers can wait on it with yield return.
        /// </summary>
        private YieldInstruction DoChipReplaceRandom(AnimationChipReplaceDelegate _animationDelegate, float _delay = 0f)
        {
            return StartCoroutine(DoChipReplaceRandomRoutine(_animationDelegate, _delay));
        }
        private YieldInstruction DoChipsBlast()
        {
            return StartCoroutine(DoChipsBlastRoutine());
        }
        private YieldInstruction DoChipsCombineOnce()
        {
            return StartCoroutine(DoChipsCombineOnceRoutine());
        }
        private YieldInstruction DoConvertMovesToChip()
        {
            return StartCoroutine(DoConvertMovesToChipRoutine());
        }
        private YieldInstruction DoConvertTimeToChip()
        {
            return StartCoroutine(DoConvertTimeToChipRoutine());
        }
        /// <summary>
        /// Started by goal completion and by move or time limit events.
        /// </summary>
        private YieldInstruction DoGameOver()
        {
            return StartCoroutine(DoGameOverRoutine());
        }
        private YieldInstruction DoPartyHard()
        {
            return StartCoroutine(DoPartyHardRoutine());
        }

        #region INCAPSULATION
        /// <summary>
        /// Booster use during this level run: how many the profile has now, and how many were got
        /// free, bought or used since Start.
        /// </summary>
        private class BoosterRecord
        {
            public string BoosterId;
            public int CurrentAmount;
            public int GotFree;
            public int Bought;
            public int Used;
        }
        #endregion
    }
}
