/*
 * Base for level modes. It holds the move and time limits, the counters that track them and the
 * owning Level, and exposes the counters to localized text. Initialize finds the Level in the
 * parent hierarchy. Load reads the limits from a bundle and, when a limit is off, sets that
 * counter's maximum to its type's MaxValue, putting the limit out of reach in practice. Moves
 * count up on every swap and on every combine except LEVEL_WIN, and subclasses decide completion
 * through IsCompleted.
 */
using Framework.Types;

using Game.Chips;
using Game.Levels;
using Game.Services;
using Game.Slots;
using Game.Types;

using System;

using UnityEngine;

namespace Game.Gameplays
{
    [DisallowMultipleComponent]
    public abstract class Gameplay : Entity
    {
        /// <summary>
        /// Имеет ограничение по ходам.
        /// </summary>
        [SerializeField, Tooltip("Имеет ограничение по ходам.")]
        private Boolean m_hasMoveLimit;
        /// <summary>
        /// Имеет ограничение по времени.
        /// </summary>
        [SerializeField, Tooltip("Имеет ограничение по времени.")]
        private Boolean m_hasTimeLimit;
        /// <summary>
        /// Первый бустер активен.
        /// </summary>
        [SerializeField, Tooltip("Первый бустер активен.")]
        private Boolean m_firstBoosterEnabled;
        /// <summary>
        /// Второй бустер активен.
        /// </summary>
        [SerializeField, Tooltip("Второй бустер активен.")]
        private Boolean m_secondBoosterEnabled;
        /// <summary>
        /// Третий бустер активен.
        /// </summary>
        [SerializeField, Tooltip("Третий бустер активен.")]
        private Boolean m_thirdBoosterEnabled;
        /// <summary>
        /// Счетчик ходов.
        /// </summary>
        [SerializeField, Tooltip("Счетчик ходов.")]
        private Int32Counter m_movesCounter;
        /// <summary>
        /// Счетчик времени.
        /// </summary>
        [SerializeField, Tooltip("Счетчик времени.")]
        private Timer m_timeCounter;
        /// <summary>
        /// Assigned in Initialize via GetComponentInParent, which returns null when no parent Level
        /// exists; the booster properties read it on every access.
        /// </summary>
        [SerializeField]
        private Level m_level;

        /// <summary>
        /// In CustomersGameplay, polled every frame by the update routine; when true, the
        /// goal-complete event is raised.
        /// </summary>
        public abstract Boolean IsCompleted
        {
            get;
        }

        public Boolean HasMoveLimit
        {
            get
            {
                return m_hasMoveLimit;
            }
            protected set
            {
                m_hasMoveLimit = value;
            }
        }
        public Boolean HasTimeLimit
        {
            get
            {
                return m_hasTimeLimit;
            }
            protected set
            {
                m_hasTimeLimit = value;
            }
        }

        public Boolean FirstBoosterEnabled
        {
            get
            {
                // Availability is asked of the Level by string key on every read, so Initialize
                // must have set Level first.
                return Level.IsBoosterAvailable("firstBooster");
            }
        }
        public Boolean SecondBoosterEnabled
        {
            get
            {
                return Level.IsBoosterAvailable("secondBooster");
            }
        }
        public Boolean ThirdBoosterEnabled
        {
            get
            {
                return Level.IsBoosterAvailable("thirdBooster");
            }
        }

        /// <summary>
        /// A negative value means the text shows the live counter; a non-negative value overrides
        /// it, e.g. 5 shows 5 regardless of MovesCounter.Remains.
        /// </summary>
        public Int32 MovesRemainsDisplay
        {
            get;
            set;
        }
        public Single TimeRemainsDisplay
        {
            get;
            set;
        }

        /// <summary>
        /// Количество оставшихся ходов.
        /// </summary>
        public Int32Counter MovesCounter
        {
            get
            {
                if (m_movesCounter == null)
                {
                    m_movesCounter = new Int32Counter();
                }
                return m_movesCounter;
            }
        }
        /// <summary>
        /// Количество оставшегося времени.
        /// </summary>
        public Timer TimeCounter
        {
            get
            {
                if (m_timeCounter == null)
                {
                    m_timeCounter = new Timer();
                }
                return m_timeCounter;
            }
        }

        protected Level Level
        {
            get
            {
                return m_level;
            }
            private set
            {
                m_level = value;
            }
        }

        /// <summary>
        /// Set by subclasses when they start their update routine; CustomersGameplay's event
        /// handlers check IsComplete on it.
        /// </summary>
        public Operation UpdateOperation
        {
            get;
            protected set;
        }

        private Boolean _wasAddTurn;

        public Boolean WasAddTurn
        {
            get
            {
                return _wasAddTurn;
            }
            set
            {
                _wasAddTurn = value;
            }
        }

        protected virtual void OnDisable()
        {
            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            localizationServiceProvider.SetString("{gameplay_moves_elapsed}", null);
            localizationServiceProvider.SetString("{gameplay_moves_remains}", null);
            localizationServiceProvider.SetString("{gameplay_moves_max}", null);
            localizationServiceProvider.SetString("{gameplay_time_elapsed}", null);
            localizationServiceProvider.SetString("{gameplay_time_remains}", null);
            localizationServiceProvider.SetString("{gameplay_time_max}", null);
        }

        protected virtual void OnEnable()
        {
            // MovesRemainsDisplay
            MovesRemainsDisplay = -1;
            // TimeRemainsDisplay
            TimeRemainsDisplay = -1f;
            // The display overrides are reset to -1 above, so the remaining-moves and
            // remaining-time texts start from the live counters.
            ILocalizationServiceProvider localizationServiceProvider = LocalizationServiceProvider;
            localizationServiceProvider.SetString("{gameplay_moves_elapsed}", () =>
            {
                Int32 currentValue = MovesCounter.CurrentValue;
                Int32 floorValue = Mathf.FloorToInt(currentValue);
                return floorValue.ToString();
            });
            localizationServiceProvider.SetString("{gameplay_moves_remains}", () =>
            {
                Int32 movesRemainsDisplay = (MovesRemainsDisplay < 0) ? MovesCounter.Remains : MovesRemainsDisplay;
                Int32 floorValue = Mathf.FloorToInt(movesRemainsDisplay);
                return floorValue.ToString();
            });
            localizationServiceProvider.SetString("{gameplay_moves_max}", () =>
            {
                Int32 maxValue = MovesCounter.MaxValue;
                return maxValue.ToString();
            });
            localizationServiceProvider.SetString("{gameplay_time_elapsed}", () =>
            {
                Single currentValue = TimeCounter.CurrentValue;
                Int32 floorValue = Mathf.FloorToInt(currentValue);
                return floorValue.ToString();
            });
            localizationServiceProvider.SetString("{gameplay_time_remains}", () =>
            {
                // Time texts are floored to whole seconds, e.g. 12.9 remaining shows 12.
                Single timeRemainsDisplay = (TimeRemainsDisplay < 0) ? TimeCounter.Remains : TimeRemainsDisplay;
                Int32 floorValue = Mathf.FloorToInt(timeRemainsDisplay);
                return floorValue.ToString();
            });
            localizationServiceProvider.SetString("{gameplay_time_max}", () =>
            {
                Single maxValue = TimeCounter.MaxValue;
                Int32 floorValue = Mathf.FloorToInt(maxValue);
                return floorValue.ToString();
            });
        }

        protected override void OnValidate()
        {
            base.OnValidate();
            // MovesCounter
            MovesCounter.MaxValue = GameplayUtility.ClampMoveLimit(MovesCounter.MaxValue);
            MovesCounter.Clamp();
            // TimeCounter
            TimeCounter.MaxValue = GameplayUtility.ClampTimeLimit(TimeCounter.MaxValue);
            TimeCounter.Clamp();
        }

        protected override void Reset()
        {
            // Without a limit, a counter's maximum is its type's MaxValue, e.g. Int32.MaxValue
            // moves, so the counter does not fill in normal play.
            base.Reset();
            // HasMoveLimit
            HasMoveLimit = GameplayUtility.HAS_MOVE_LIMIT_VALUE_DEFAULT;
            // HasTimeLimit
            HasTimeLimit = GameplayUtility.HAS_TIME_LIMIT_VALUE_DEFAULT;
            // MovesCounter
            MovesCounter.MaxValue = HasMoveLimit ? GameplayUtility.MOVE_LIMIT_VALUE_DEFAULT : Int32.MaxValue;
            MovesCounter.Clamp();
            MovesCounter.Reset();
            // TimeCounter
            TimeCounter.MaxValue = HasTimeLimit ? GameplayUtility.TIME_LIMIT_VALUE_DEFAULT : Single.MaxValue;
            TimeCounter.Clamp();
            TimeCounter.Reset();
            // MovesRemainsDisplay
            MovesRemainsDisplay = -1;
            // TimeRemainsDisplay
            TimeRemainsDisplay = -1f;
        }

        public override void Initialize()
        {
            // The gameplay component must sit under a Level in the hierarchy.
            Level level = GetComponentInParent<Level>();
            Level = level;
        }

        public override void Load(Bundle _bundle)
        {
            // The flags are read first because each counter's maximum depends on them; when a flag
            // is false, the bundle's limit is not read.
            base.Load(_bundle);
            // HasMoveLimit
            HasMoveLimit = GameplayUtility.GetHasMoveLimit(_bundle);
            // HasTimeLimit
            HasTimeLimit = GameplayUtility.GetHasTimeLimit(_bundle);
            // MovesCounter
            MovesCounter.MaxValue = HasMoveLimit ? GameplayUtility.GetMoveLimit(_bundle) : Int32.MaxValue;
            MovesCounter.Clamp();
            // TimeCounter
            TimeCounter.MaxValue = HasTimeLimit ? GameplayUtility.GetTimeLimit(_bundle) : Single.MaxValue;
            TimeCounter.Clamp();
        }

        /// <summary>
        /// Every combine except LEVEL_WIN counts as one move.
        /// </summary>
        protected virtual void OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType)
        {
            // Moves
            if (_chipsCombineType != EChipsCombineType.LEVEL_WIN)
            {
                // MovesCounter
                MovesCounter.CurrentValue++;
            }
        }

        /// <summary>
        /// Every swap counts one move, independently of combine counting.
        /// </summary>
        protected virtual void OnChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
        {
            // MovesCounter
            MovesCounter.CurrentValue++;
        }
    }
}
