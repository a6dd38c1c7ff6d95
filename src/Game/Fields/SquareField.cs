/*
 * Runs a square-grid match-three board. Click and slide input becomes a booster use, a combine, a
 * swap or a collide, and type-keyed delegate tables turn destroyed bombs, vessels and combined
 * pairs into blast patterns. One endless coroutine started in Start fills empty slots, shuffles
 * when no move is left, and loops gravity, match search and slot late updates until nothing
 * changes, then looks for hint moves. Chips are read through the inherited Cache, and long actions
 * hold an AutoLocker that input handlers and the update loop respect. Background art is laid out
 * once, rendered into a texture by a temporary camera, and then the field is positioned and scaled
 * to a UI rect.
 */
using Framework.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sequence = DG.Tweening.Sequence;

using Framework.Types;
using Game.Audio;
using Game.Boosters;
using Game.Chips;
using Game.Data;
using Game.Effects;
using Game.Gameplays;
using Game.Levels;
using Game.Services;
using Game.Slots;
using Game.Substrates;
using Game.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

namespace Game.Fields
{
    using Game.Events;
    using Settings;

    /// <summary>
    /// The attribute makes Unity add a SpriteRenderer wherever this component is added. The
    /// interfaces listed here are the ones registered with the event service in OnEnable, and each
    /// is implemented explicitly further down so the calls forward into the protected template
    /// methods.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public sealed class SquareField : Field, IBlastInSlot, IChipCreateHandler, IChipDestroyHandler, IInputClickHandler, IInputSlideHandler, ISubstrateDestroyHandler, IChipReplaceHandler
    {
        private const int ULTRA_BLAST_RADIUS = 2;

        [SerializeField]
        private List<CellInfo> m_validCellInfoList;

        /// <summary>
        /// Grid width in cells. Reset sets it from the SquareFieldUtility default and Load sets it
        /// from the bundle. Initialize reads it to size the cache, so it must hold its final value
        /// before Initialize runs.
        /// </summary>
        [SerializeField]
        [Tooltip("Количество столбцов.")]
        private int m_columnCount;

        /// <summary>
        /// Grid height in cells, with the same rules as the column count. Row 0 is the bottom row:
        /// screen picking and gravity both count rows upward.
        /// </summary>
        [SerializeField]
        [Tooltip("Количество строк.")]
        private int m_rowCount;

        /// <summary>
        /// Unity layer index given to every generated cell and border object. It is also the only
        /// layer in the temporary background camera's culling mask, so with the default 9 the mask
        /// is 1 &lt;&lt; 9 = 512.
        /// </summary>
        [SerializeField]
        private int m_backgroundRenderingLayer = 9;

        /// <summary>
        /// Templates whose hits turn a group of chips into a new chip through DoTransform. They are
        /// searched before the match templates and, unlike those, are also tried rotated.
        /// </summary>
        [SerializeField]
        [Tooltip("Список шаблонов фигур.")]
        private SquareFieldMatchTemplateList m_figureInfoList;

        /// <summary>
        /// Templates whose hits are handed to DoMatch as plain matches. IsMatchTemplate tests
        /// membership in this list to turn rotation off, and FindMatches searches these templates
        /// with overlay allowed.
        /// </summary>
        [SerializeField]
        [Tooltip("Список шаблонов матчей.")]
        private SquareFieldMatchTemplateList m_matchInfoList;

        /// <summary>
        /// Sprites are addressed by index through GetSprite. Indices 0 and 1 alternate on cells in
        /// checkerboard order, 3 is the corner piece, and SetBorder picks 2, 4, 5, 6 or 7 from the
        /// neighbour layout. An index past the end yields a null sprite.
        /// </summary>
        [SerializeField]
        [Tooltip("Массив спрайтов.")]
        private Sprite[] m_spriteArray = new Sprite[0];

        /// <summary>
        /// Built on first read by SidesArray and then reused.
        /// </summary>
        private Side[] m_sidesArray;
        /// <summary>
        /// This table and the next two are built on first access by their properties. Their
        /// delegates capture the audio service that exists at that moment.
        /// </summary>
        private Dictionary<Type, ChipDestroyDelegate> m_onChipDestroyFuncDictionary;
        /// <summary>
        /// Keyed by ordered pairs of exact runtime chip types. HasChipsCombine and
        /// DoApplyChipsCombineRoutine both look pairs up here, so a pair missing from the table is
        /// neither a legal combine nor a solution.
        /// </summary>
        private Dictionary<KeyValuePair<Type, Type>, ChipsCombineDelegate> m_onChipsCombineFuncDictionary;
        private Dictionary<Type, SubstrateDestroyDelegate> m_onSubstrateDestroyFuncDictionary;
        /// <summary>
        /// For each slot, the asset id it generated last. DoChipCreateRandom uses it to avoid
        /// repeating the same chip in one slot when unique generation is on.
        /// </summary>
        private Dictionary<Slot, string> m_lastGeneratedChipDictionary;
        /// <summary>
        /// Spiral paths for the shuffle-in tween, cached per cell. The array is rebuilt only when
        /// the grid size changes.
        /// </summary>
        private Vector3[,][] shuffleInPatch;
        /// <summary>
        /// Spiral paths for the shuffle-out tween, cached per cell under the same rule as the in
        /// paths.
        /// </summary>
        private Vector3[,][] shuffleOutPatch;

        /// <summary>
        /// Random swap attempts per shuffle pass. Attempts that pick the same column, the same row,
        /// an empty cell or a chip that cannot reposition are skipped, so fewer real swaps happen.
        /// </summary>
        private const int COUNT_OF_SWAPS = 200;
        private const int COUNT_OF_SOLUTION_FIND_ATTEMPTS = 3;
        /// <summary>
        /// How many RemoveAllMatch rounds a shuffle pass may run before it is judged by its
        /// remaining matches.
        /// </summary>
        private const int COUNT_OF_REMOVE_ATTEMPTS = 3;
        private const bool CHECK_HAS_SOLUTION = true;
        /// <summary>
        /// Points in each shuffle spiral. The last point is set directly, so the loop spreads 14
        /// points along the turn at t = 1/15 up to 14/15.
        /// </summary>
        private const int SHUFFLE_PATH_POINTS_NUMBER = 15;
        private const float SHUFFLE_ROTATION_NUMBER = 1f;

        /// <summary>
        /// Asks the cache for the chip grid on every read. Indexing is always [column, row].
        /// </summary>
        private Chip[,] ChipArray
        {
            get
            {
                var _cache = Cache;
                var _chipArray = _cache.GetChips();
                return _chipArray;
            }
        }

        public int ColumnCount
        {
            get
            {
                return m_columnCount;
            }

            private set
            {
                m_columnCount = value;
            }
        }

        public int RowCount
        {
            get
            {
                return m_rowCount;
            }

            private set
            {
                m_rowCount = value;
            }
        }

        private Sprite[] SpriteArray
        {
            get
            {
                return m_spriteArray;
            }
        }

        private SquareFieldMatchTemplateList FigureInfoList
        {
            get
            {
                return m_figureInfoList;
            }
        }

        private SquareFieldMatchTemplateList MatchInfoList
        {
            get
            {
                return m_matchInfoList;
            }
        }
        #region MonoBehaviour
        /// <summary>
        /// Removes the same seven handler interfaces that OnEnable adds, so a disabled field gets
        /// no input, chip, substrate or blast events.
        /// </summary>
        private void OnDisable()
        {
            var _eventProvider = EventServiceProvider;
            _eventProvider.RemoveListener<IChipCreateHandler>(this);
            _eventProvider.RemoveListener<IChipDestroyHandler>(this);
            _eventProvider.RemoveListener<IInputClickHandler>(this);
            _eventProvider.RemoveListener<IInputSlideHandler>(this);
            _eventProvider.RemoveListener<ISubstrateDestroyHandler>(this);
            _eventProvider.RemoveListener<IChipReplaceHandler>(this);
            _eventProvider.RemoveListener<IBlastInSlot>(this);
        }

        /// <summary>
        /// Registers on every enable and pairs with OnDisable. The event service then calls the
        /// explicit interface methods further down.
        /// </summary>
        private void OnEnable()
        {
            var _eventProvider = EventServiceProvider;
            _eventProvider.AddListener<IChipCreateHandler>(this);
            _eventProvider.AddListener<IChipDestroyHandler>(this);
            _eventProvider.AddListener<IInputClickHandler>(this);
            _eventProvider.AddListener<IInputSlideHandler>(this);
            _eventProvider.AddListener<ISubstrateDestroyHandler>(this);
            _eventProvider.AddListener<IChipReplaceHandler>(this);
            _eventProvider.AddListener<IBlastInSlot>(this);
        }

        /// <summary>
        /// Editor reset: restores the base defaults and takes the grid size from the default
        /// constants in SquareFieldUtility.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            ColumnCount = SquareFieldUtility.COLUMN_COUNT_VALUE_DEFAULT;
            RowCount = SquareFieldUtility.ROW_COUNT_VALUE_DEFAULT;
        }

        /// <summary>
        /// Starts the one-time background build as a plain coroutine. The endless DoUpdateRoutine
        /// is started through an Operation, which is kept in UpdateOperation.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            StartCoroutine(DoGenerateBackgroundRoutine());
            var _updateOperation = new Operation(this, () => DoUpdateRoutine());
            _updateOperation.Start();
            UpdateOperation = _updateOperation;
        }
        #endregion

        #region Template methods
        /// <summary>
        /// Sizes the cache from the current ColumnCount and RowCount, then registers each child
        /// Cell at the column and row that cell reports. Each cell is initialised before it is
        /// stored. Later loops call GetCell(...).Slot without a null check, so every grid position
        /// is expected to have a cell.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            var _columnCount = ColumnCount;
            var _rowCount = RowCount;
            var _cache = Cache;
            _cache.Initialize(_columnCount, _rowCount);
            var _cellList = GetComponentsInChildren<Cell>();
            var _cellCount = _cellList.Length;
            if (_cellCount > 0)
            {
                for (var _index = 0; _index < _cellCount; _index++)
                {
                    var _cell = _cellList[_index];
                    var _column = _cell.Column;
                    var _row = _cell.Row;
                    _cell.Initialize();
                    // Placement depends on each cell's own Column and Row, not on its order in the
                    // hierarchy.
                    _cache.SetCell(_column, _row, _cell);
                }
            }
        }

        /// <summary>
        /// Reads only the grid size from the bundle. Initialize sizes the cache from these values,
        /// so loading must come before initialisation.
        /// </summary>
        public override void Load(Bundle _bundle)
        {
            base.Load(_bundle);
            ColumnCount = SquareFieldUtility.GetColumnCount(_bundle);
            RowCount = SquareFieldUtility.GetRowCount(_bundle);
        }

        /// <summary>
        /// True only for orthogonal neighbours: the same column with rows one apart, or the same
        /// row with columns one apart. For example (2,3)-(2,4) is near, (2,3)-(3,4) is not, and a
        /// cell is never near itself.
        /// </summary>
        public bool IsNear(Cell _cell0, Cell _cell1)
        {
            var _column0 = _cell0.Column;
            var _row0 = _cell0.Row;
            var _column1 = _cell1.Column;
            var _row1 = _cell1.Row;
            var _offsetX = Mathf.Abs(_column0 - _column1);
            var _offsetY = Mathf.Abs(_row0 - _row1);
            return _column0 == _column1 && _offsetY == 1 || _row0 == _row1 && _offsetX == 1;
        }

        /// <summary>
        /// A slot without a cell is never near anything.
        /// </summary>
        public override bool IsNear(Slot _slot0, Slot _slot1)
        {
            var _cell0 = _slot0.Cell;
            if (_cell0 == null)
            {
                return false;
            }
            var _cell1 = _slot1.Cell;
            if (_cell1 == null)
            {
                return false;
            }
            return IsNear(_cell0, _cell1);
        }

        /// <summary>
        /// After the base handling, only the destroy types listed below run the chip's own effect.
        /// The effect is looked up by exact runtime type in OnChipDestroyFuncDictionary, so
        /// subclasses are not matched and types without an entry do nothing. The instruction the
        /// delegate returns is not waited on here.
        /// </summary>
        protected override void OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            base.OnChipDestroy(_slot, _chip, _chipDestroyType);
            switch (_chipDestroyType)
            {
                case EChipDestroyType.BLAST:
                case EChipDestroyType.MATCH:
                case EChipDestroyType.MATCH_NEAR:
                case EChipDestroyType.TRANSFORM:
                case EChipDestroyType.RAINBOW_CHIP:
                case EChipDestroyType.LEVEL_WIN:
                case EChipDestroyType.SPECIAL_CHIPS:
                    var _chipType = _chip.GetType();
                    var _onChipDestroyFuncDictionary = OnChipDestroyFuncDictionary;
                    if (_onChipDestroyFuncDictionary.TryGetValue(_chipType, out ChipDestroyDelegate _onChipDestroyFuncValue))
                    {
                        _onChipDestroyFuncValue.Invoke(_slot, _chip);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes straight to the base implementation.
        /// </summary>
        protected override void OnBlastInSlot(Slot _slot, EChipDestroyType _chipDestroyType)
        {
            base.OnBlastInSlot(_slot, _chipDestroyType);
        }

        /// <summary>
        /// Passes straight to the base implementation. The replace type is kept, but the event's
        /// end chip never reaches this method.
        /// </summary>
        protected override void OnChipsReplace(Slot _slot, Chip _chip, EChipReplaceType _chipReplaceType)
        {
            base.OnChipsReplace(_slot, _chip, _chipReplaceType);
        }
        #endregion

        #region Event Handling

        #region IChipCreateHandler
        /// <summary>
        /// The explicit interface methods below turn event-service callbacks into calls to the
        /// protected template methods.
        /// </summary>
        void IChipCreateHandler.OnChipCreate(Slot _slot, Chip _chip, EChipCreateType _chipCreateType)
        {
            OnChipCreate(_slot, _chip, _chipCreateType);
        }
        #endregion

        #region IChipDestroyHandler
        void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            OnChipDestroy(_slot, _chip, _chipDestroyType);
        }
        #endregion

        #region IChipDestroyInSlotHandler
        /// <summary>
        /// Passes blast events on slots to the OnBlastInSlot template method.
        /// </summary>
        void IBlastInSlot.OnBlastInSlot(Slot _slot, EChipDestroyType _chipDestroyType)
        {
            OnBlastInSlot(_slot, _chipDestroyType);
        }
        #endregion

        #region IInputClickHandler
        /// <summary>
        /// A click only activates a booster. It needs no pause, unlocked gameplay and field, a
        /// current booster button, and an unlocked, swappable chip in an unlocked cell under the
        /// pointer. Only EBoosterMode.Manual acts; any other mode returns without effect.
        /// </summary>
        void IInputClickHandler.OnInputClick(Vector3 _position)
        {
            var _level = Level;
            var _pauseCounter = _level.PauseCounter;
            // A pause counter above zero blocks input. Each check after this returns at the first
            // locked or missing piece.
            if (_pauseCounter > 0)
            {
                return;
            }
            var _gameplay = _level.Gameplay;
            var _isGameplayLocked = ((ILockable)_gameplay).IsLocked;
            if (_isGameplayLocked)
            {
                return;
            }
            var _isFieldLocked = ((ILockable)this).IsLocked;
            if (_isFieldLocked)
            {
                return;
            }
            var _boosterButton = BoosterButton.Current;
            if (_boosterButton == null)
            {
                return;
            }
            // The Vector3 is passed on as a Vector2, which drops z before the screen-to-world
            // conversion.
            var _chip = GetChipAtScreenPosition(_position);
            if (_chip == null)
            {
                return;
            }
            var _isChipLocked = ((ILockable)_chip).IsLocked;
            if (_isChipLocked)
            {
                return;
            }
            var _canMove = _chip.CanSwap;
            if (!_canMove)
            {
                return;
            }
            var _cell = _chip.Cell;
            if (_cell == null)
            {
                return;
            }
            var _isCellLocked = _cell.Locked;
            if (_isCellLocked)
            {
                return;
            }
            var _boosterMode = _boosterButton.BoosterMode;
            switch (_boosterMode)
            {
                case EBoosterMode.Manual:
                    _boosterButton.ActivateBooster(_chip);
                    break;
            }
        }
        #endregion

        #region IInputSlideHandler

        /// <summary>
        /// A slide is a move only when no booster button is selected and the field has no pending
        /// update. The drag is reduced to one of four orthogonal sides, and the chip one cell away
        /// on that side becomes the partner.
        /// </summary>
        void IInputSlideHandler.OnInputSlide(Vector3 _position0, Vector3 _position1)
        {
            var _level = Level;
            var _pauseCounter = _level.PauseCounter;
            if (_pauseCounter > 0)
            {
                return;
            }
            var _gameplay = _level.Gameplay;
            var _isGameplayLocked = ((ILockable)_gameplay).IsLocked;
            if (_isGameplayLocked)
            {
                return;
            }
            var _isFieldLocked = ((ILockable)this).IsLocked;
            // A pending NeedUpdate blocks slides, so no move starts while the board is still
            // settling.
            if (_isFieldLocked || NeedUpdate)
            {
                return;
            }
            var _boosterButton = BoosterButton.Current;
            // Slides are ignored while a booster is selected; the click handler deals with that
            // case.
            if (_boosterButton != null)
            {
                return;
            }
            var _chip0 = GetChipAtScreenPosition(_position0);
            if (_chip0 == null)
            {
                return;
            }
            var _chip0Locked = ((ILockable)_chip0).IsLocked;
            if (_chip0Locked)
            {
                return;
            }
            var _deltaPosition = _position1 - _position0;
            // ConvertToCrossSide maps the drag vector to a Side. Any result other than the four
            // orthogonal sides ends the handler.
            Side _deltaSide = _deltaPosition.ConvertToCrossSide();
            switch (_deltaSide)
            {
                case Side.TopCenter:
                case Side.MiddleLeft:
                case Side.MiddleRight:
                case Side.BottomCenter:
                    break;
                default:
                    return;
            }
            // No chip one cell away in that direction ends the handler, for example a slide off
            // the grid edge.
            var _chip1 = GetChip(_chip0, _deltaSide, 1);
            if (_chip1 == null)
            {
                return;
            }
            var _chip1Locked = ((ILockable)_chip1).IsLocked;
            if (_chip1Locked)
            {
                return;
            }
            var _cell0 = _chip0.Cell;
            if (_cell0 == null)
            {
                return;
            }
            var _cell0Locked = _cell0.Locked;
            if (_cell0Locked)
            {
                return;
            }
            var _cell1 = _chip1.Cell;
            if (_cell1 == null)
            {
                return;
            }
            var _cell1Locked = _cell1.Locked;
            if (_cell1Locked)
            {
                return;
            }
            // Combine comes first, then a swap that makes a match, then a collide. HasChipsCollide
            // only asks CanSwap, so collide is the fallback for every swappable pair that neither
            // combines nor makes a match.
            var _hasChipsCombine = HasChipsCombine(_chip0, _chip1);
            if (_hasChipsCombine)
            {
                DoChipsCombine(_chip0, _chip1, EChipsCombineType.INPUT_SLIDE, DoAnimationChipsCombine);
            }
            else
            {
                var _hasChipsSwap = HasChipsSwap(_chip0, _chip1);
                if (_hasChipsSwap)
                {
                    DoChipsSwap(_chip0, _chip1, DoAnimationChipsSwap);
                }
                else
                {
                    var _hasChipsCollide = HasChipsCollide(_chip0, _chip1);
                    if (_hasChipsCollide)
                    {
                        DoChipsCollide(_chip0, _chip1, DoAnimationChipsCollide);
                    }
                }
            }
        }
        #endregion

        #region ISubstrateDestroyHandler
        /// <summary>
        /// Runs the reaction for the substrate's exact runtime type. The only entry,
        /// FluidSubstrate, just plays a sound; other substrate types do nothing here.
        /// </summary>
        void ISubstrateDestroyHandler.OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType)
        {
            var _substrateType = _substrate.GetType();
            var _onSubstrateDestroyFuncDictionary = OnSubstrateDestroyFuncDictionary;
            if (_onSubstrateDestroyFuncDictionary.TryGetValue(_substrateType, out SubstrateDestroyDelegate _onSubstrateDestroyFuncValue))
            {
                _onSubstrateDestroyFuncValue.Invoke(_slot, _substrate);
            }
        }
        #endregion

        #region IChipReplaceHandler
        /// <summary>
        /// Only the begin chip of the replace event is passed on; _chipEnd is dropped.
        /// </summary>
        void IChipReplaceHandler.OnChipReplace(Slot _slot, Chip _chipBegin, Chip _chipEnd, EChipReplaceType _chipReplaceType)
        {
            OnChipsReplace(_slot, _chipBegin, _chipReplaceType);
        }
        #endregion

        #endregion

        #region Cell API
        #region Check
        /// <summary>
        /// Walks down the column from the given row and tells whether nothing below can still be
        /// filled. It returns false at the first empty chip-keeping slot. It returns true when the
        /// walk passes row 0 or meets a missing slot, a slot that cannot keep chips, or a chip that
        /// cannot move. Movable chips are walked past. DoCellsUpdateRoutine calls this on the slot
        /// below a chip before allowing a diagonal slip.
        /// </summary>
        private bool CheckCellBottomCenterRay(int _column, int _row)
        {
            if (_row >= 0)
            {
                var _cache = Cache;
                for (; _row >= 0; _row--)
                {
                    var _slot = _cache.GetSlot(_column, _row);
                    if (_slot == null)
                    {
                        break;
                    }
                    var _canKeepChip = _slot.CanKeepChip;
                    if (_canKeepChip)
                    {
                        var _chip = _slot.Chip;
                        if (_chip == null)
                        {
                            return false;
                        }
                        var _canMove = _chip.CanMove;
                        if (!_canMove)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks up the column from the given row and tells whether the column will not be fed from
        /// above. It returns false on an empty generator slot or a movable chip met before any
        /// blocker. It returns true when the top edge, a missing slot, a slot that cannot keep
        /// chips or an immovable chip ends the walk. Empty slots that cannot generate are passed
        /// over.
        /// </summary>
        private bool CheckCellTopCenterRay(int _column, int _row)
        {
            var _rowCount = RowCount;
            if (_row < _rowCount)
            {
                var _cache = Cache;
                for (; _row < _rowCount; _row++)
                {
                    var _slot = _cache.GetSlot(_column, _row);
                    if (_slot == null)
                    {
                        break;
                    }
                    var _canKeepChip = _slot.CanKeepChip;
                    if (_canKeepChip)
                    {
                        var _chip = _slot.Chip;
                        if (_chip == null)
                        {
                            var _canGenerateChip = _slot.CanGenerateChip;
                            if (_canGenerateChip)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            var _canMove = _chip.CanMove;
                            if (_canMove)
                            {
                                return false;
                            }
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return true;
        }
        #endregion
        #region Get
        /// <summary>
        /// Thin wrappers over the cache lookups. The offset overloads step from a given cell,
        /// either by column and row deltas or by a Side and a distance.
        /// </summary>
        public Cell GetCell(int _column, int _row)
        {
            var _cache = Cache;
            var _cell = _cache.GetCell(_column, _row);
            return _cell;
        }

        public Cell GetCell(Cell _cell, int _columnOffset, int _rowOffset)
        {
            var _cache = Cache;
            var _singleCell = _cache.GetCell(_cell, _columnOffset, _rowOffset);
            return _singleCell;
        }

        public Cell GetCell(Cell _cell, Side _side, int _offset)
        {
            var _cache = Cache;
            var _singleCell = _cache.GetCell(_cell, _side, _offset);
            return _singleCell;
        }
        #endregion
        #endregion

        #region Chip API
        #region Check
        /// <summary>
        /// Two chips may collide whenever both can swap; no match is needed.
        /// </summary>
        public bool HasChipsCollide(Chip _chip0, Chip _chip1)
        {
            return _chip0.CanSwap && _chip1.CanSwap;
        }

        /// <summary>
        /// Adds one condition to the collide rule: exchanging the two chips in the cache grid must
        /// make a match at either of the two positions.
        /// </summary>
        public bool HasChipsSwap(Chip _chip0, Chip _chip1)
        {
            return _chip0.CanSwap && _chip1.CanSwap && HasSwapCreatesMatch(_chip0, _chip1);
        }

        /// <summary>
        /// Order matters. The key is (first chip type, second chip type) using exact runtime types,
        /// and only pairs listed in OnChipsCombineFuncDictionary count. For example (MagnetChip,
        /// SimpleChip) is present, but (SimpleChip, SimpleChip) is not.
        /// </summary>
        public bool HasChipsCombine(Chip _chip0, Chip _chip1)
        {
            var _chip0Type = _chip0.GetType();
            var _chip1Type = _chip1.GetType();
            var _onChipsCombineKey = new KeyValuePair<Type, Type>(_chip0Type, _chip1Type);
            ChipsCombineDelegate _onChipsCombineValue = null;
            var _onChipsCombineFuncDictionary = OnChipsCombineFuncDictionary;
            return _onChipsCombineFuncDictionary.TryGetValue(_onChipsCombineKey, out _onChipsCombineValue);
        }
        #endregion

        #region Create
        /// <summary>
        /// Clears the list, then adds chips column by column, row 0 first in each column. An empty
        /// type array keeps every chip. Otherwise a chip is kept when any listed type is assignable
        /// from its type, so base types also catch subclasses. The break keeps a chip from being
        /// added twice. Returns the final count.
        /// </summary>
        public int FillChipList(List<Chip> _chipList, params Type[] _typeArray)
        {
            var _columnCount = ColumnCount;
            var _rowCount = RowCount;

            _chipList.Clear();

            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _chip = GetChip(_column, _row);
                    if (_chip != null)
                    {
                        if (_typeArray.Length == 0)
                        {
                            _chipList.Add(_chip);
                        }
                        else
                        {
                            for (var _index = 0; _index < _typeArray.Length; _index++)
                            {
                                var _type = _typeArray[_index];
                                var _chipType = _chip.GetType();
                                var _isAssignable = _type.IsAssignableFrom(_chipType);
                                if (_isAssignable)
                                {
                                    _chipList.Add(_chip);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return _chipList.Count;
        }
        #endregion
        #region Destroy
        /// <summary>
        /// The eight neighbour directions, clockwise from top-left. The array is created on first
        /// read and then shared.
        /// </summary>
        private Side[] SidesArray
        {
            get
            {
                if (m_sidesArray == null)
                {
                    m_sidesArray = new[]
                    {
                    Side.TopLeft,  Side.TopCenter,    Side.TopRight,
                    Side.MiddleRight,   Side.BottomRight, Side.BottomCenter,  Side.BottomLeft, Side.MiddleLeft
                };
                }

                return m_sidesArray;
            }
        }
        #endregion
        #region Get
        public Chip GetChip(int _column, int _row)
        {
            var _cache = Cache;
            var _chip = _cache.GetChip(_column, _row);
            return _chip;
        }

        public Chip GetChip(Chip _chip, Side _side, int _offset)
        {
            var _cache = Cache;
            var _singleChip = _cache.GetChip(_chip, _side, _offset);
            return _singleChip;
        }

        public Slot GetSlot(int _column, int _row)
        {
            var _cache = Cache;
            var _slot = _cache.GetSlot(_column, _row);
            return _slot;
        }

        /// <summary>
        /// Builds the prefab path from the colour name followed by the type name. SquareBombChip in
        /// Red gives Prefabs/Chips/RedSquareBombChip, and EColor.None gives
        /// Prefabs/Chips/SquareBombChip.
        /// </summary>
        public string GetChipAssetId(Type _type, EColor _color = EColor.None)
        {
            var _typeName = _type.Name;
            var _colorName = (_color == EColor.None) ? string.Empty : _color.ToString();
            var _path = string.Format("Prefabs/Chips/{0}{1}", _colorName, _typeName);
            return _path;
        }

        /// <summary>
        /// Here the type name itself is the format string, and the colour name fills its {0}. For
        /// example {0}SquareBombChip with Red gives Prefabs/Chips/RedSquareBombChip. A name with no
        /// placeholder produces a path without a colour, whatever colour is passed.
        /// </summary>
        public string GetChipAssetId(string _typeName, EColor _color = EColor.None)
        {
            var _colorName = (_color == EColor.None) ? string.Empty : _color.ToString();
            var _path = string.Format("Prefabs/Chips/" + _typeName, _colorName);
            return _path;
        }
        #endregion
        #region Misc
        /// <summary>
        /// An index past the end of the array gives null rather than throwing.
        /// </summary>
        private Sprite GetSprite(int _index)
        {
            var _spriteArray = SpriteArray;
            var _spriteCount = _spriteArray.Length;
            var _sprite = (_index < _spriteCount) ? _spriteArray[_index] : null;
            return _sprite;
        }

        /// <summary>
        /// Converts the screen point to world space and makes it relative to the field centre. It
        /// then adds half the field's world size so the bottom-left corner becomes zero, and
        /// divides by one cell's world scale. Example: 9 by 9 grid, unit scale, field at the
        /// origin, world point (0.3, -4.2) shifts to (4.8, 0.3), which is column 4, row 0. Points
        /// outside the grid give null, and so does an empty cell.
        /// </summary>
        private Chip GetChipAtScreenPosition(Vector2 _screenPosition)
        {
            var _transform = Transform;
            var _cellScale = _transform.lossyScale;
            var _fieldOffset = _transform.position;
            var _camera = Camera.main;
            var _fieldPosition = _camera.ScreenToWorldPoint(_screenPosition) - _fieldOffset;
            var _fieldSize = new Vector3(ColumnCount, RowCount);
            var _fieldSizeInWorld = Vector3.Scale(_fieldSize, _cellScale);
            var _fieldOrigin = _fieldPosition + _fieldSizeInWorld * 0.5f;
            var _column = Mathf.FloorToInt(_fieldOrigin.x / _cellScale.x);
            if (_column < 0 || _column >= ColumnCount)
            {
                return null;
            }
            var _row = Mathf.FloorToInt(_fieldOrigin.y / _cellScale.y);
            if (_row < 0 || _row >= RowCount)
            {
                return null;
            }
            var _chip = GetChip(_column, _row);

            return _chip;
        }
        #endregion
        #region Apply
        /// <summary>
        /// Plays a boom effect and a wave tinted with the chip's colour at its position. It then
        /// replaces the chip with the MagnetChip prefab as a BOOSTER replace, animated over the
        /// configured duration. The coroutine ends when the replace instruction completes.
        /// </summary>
        private IEnumerator ChangeToMagnet(Chip _chip)
        {
            var _chipTransform = _chip.Transform;
            var _chipTransformPosition = _chipTransform.position;
            var _chipColor = _chip.Color;
            var _color = _chipColor.ConvertToColor();

            var _effect0 = CreateBoomEffect(_chipTransformPosition);
            var _effect1 = CreateWaveEffect(_chipTransformPosition, _color);
            _effect0.Play();
            _effect1.Play();
            var duration = GameSettingsTEMP.AnimationChipReplaceDuration;
            yield return DoChipReplace(_chip, "Prefabs/Chips/MagnetChip", EChipReplaceType.BOOSTER, DoAnimationChipReplace, duration);
        }

        /// <summary>
        /// Runs two single conversions side by side under a field lock and waits for both. The
        /// solution search is requested only after the lock is released.
        /// </summary>
        private IEnumerator ChangeToMagnet(Chip _chip0, Chip _chip1)
        {
            using (AutoLocker.Create(this))
            {
                var _do0 = StartCoroutine(ChangeToMagnet(_chip0));
                var _do1 = StartCoroutine(ChangeToMagnet(_chip1));
                yield return _do0;
                yield return _do1;
            }
            NeedFindSolutions = true;
        }

        /// <summary>
        /// Blasts the full row and column through the chip's cell, then marks the field for update
        /// without waiting for the blast.
        /// </summary>
        public override void ApplyCrossBlastBooster(Chip _chip)
        {
            var _cell = _chip.Cell;
            DoCrossLineBlast(_cell.Column, _cell.Row);
            MarkForUpdate();
        }

        /// <summary>
        /// Blasts only the chip's own cell, through DoBlast.
        /// </summary>
        public override void ApplyUltraBlastBooster(Chip _chip, int _radius)
        {
            DoBlast(_chip.Cell);
            MarkForUpdate();
        }

        /// <summary>
        /// The conversion coroutine is started and the update is requested in the same frame,
        /// before the replace has finished.
        /// </summary>
        public override void ApplyChangeChipOnMagnet(Chip _chip)
        {
            StartCoroutine(ChangeToMagnet(_chip));
            MarkForUpdate();
        }
        #endregion
        #region Do
        #region Events
        /// <summary>
        /// Built once, on first use. Each entry reacts to a destroyed special chip at its slot. The
        /// diagonal cross bomb and square bomb play BombChip1, the line bombs play BombChip0, and a
        /// vessel leaves a FluidSubstrate in its own slot.
        /// </summary>
        private Dictionary<Type, ChipDestroyDelegate> OnChipDestroyFuncDictionary
        {
            get
            {
                if (m_onChipDestroyFuncDictionary == null)
                {
                    var _audioServiceProvider = AudioServiceProvider;
                    m_onChipDestroyFuncDictionary = new Dictionary<Type, ChipDestroyDelegate>
                    {
                        { typeof(DiagonalCrossBombChip), (_slot, _chip) =>
                            {
                                // The blast is centred on the slot's cell, which is where the
                                // destroyed chip sat.
                                var _cell = _slot.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip1");
                                return DoDiagonalCrossLineBlast(_column, _row);
                            }
                        },

                        { typeof(HorizontalLineBombChip), (_slot, _chip) =>
                            {
                                // A horizontal bomb clears its whole row: two rays, left and
                                // right, from its cell.
                                var _cell = _slot.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip0");
                                return DoHorizontalLineBlast(_column, _row);
                            }
                        },

                        { typeof(SquareBombChip), (_slot, _chip) =>
                            {
                                // Radius 1 clears the 3 by 3 block around the cell, clamped to the
                                // grid.
                                var _cell = _slot.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip1");
                                return DoAreaBlast(_column, _row, 1);
                            }
                        },

                        { typeof(VerticalLineBombChip), (_slot, _chip) =>
                            {
                                // A vertical bomb clears its whole column: two rays, up and down,
                                // from its cell.
                                var _cell = _slot.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip0");
                                return DoVerticalLineBlast(_column, _row);
                            }
                        },

                        { typeof(VesselChip), (_slot, _chip) =>
                            {
                                // The instruction returned is whatever DoSubstrateCreate yields
                                // for the new fluid substrate.
                                _audioServiceProvider.PlayEffect("Chips/VesselChip");
                                return DoSubstrateCreate(_slot, "Prefabs/Substrates/FluidSubstrate");
                            }
                        }
                    };
                }
                return m_onChipDestroyFuncDictionary;
            }
        }

        /// <summary>
        /// Built once, on first use. Keys are (dragged chip type, target chip type), and most bomb
        /// effects are centred on the target slot's cell. Some mixed bomb pairs give different
        /// patterns depending on which chip was dragged. Magnet or rainbow with a coloured chip
        /// spreads that chip's colour and kind, and any pairing of magnets and rainbows blasts the
        /// whole board.
        /// </summary>
        private Dictionary<KeyValuePair<Type, Type>, ChipsCombineDelegate> OnChipsCombineFuncDictionary
        {
            get
            {
                if (m_onChipsCombineFuncDictionary == null)
                {
                    var _audioServiceProvider = AudioServiceProvider;
                    m_onChipsCombineFuncDictionary = new Dictionary<KeyValuePair<Type, Type>, ChipsCombineDelegate>
                    {
                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Diagonal cross on diagonal cross: three full rows and three full
                                // columns through the target cell.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTripleCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Diagonal cross dragged onto a horizontal bomb: the target row
                                // and the rows directly above and below it.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleHorizontalLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Magnet entries always pass the magnet first and the other chip
                                // second, whichever of the two was dragged.
                                var _chip = _chip0;
                                var _magnetChip = _chip1;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Rainbow entries also normalise the order, passing the rainbow
                                // first and the coloured chip second.
                                var _chip = _chip0;
                                var _rainbowChip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                        {
                            // Diagonal cross with a square bomb uses the same three-row,
                            // three-column band as two diagonal crosses.
                            var _cell = _slot1.Cell;
                            var _column = _cell.Column;
                            var _row = _cell.Row;
                            _audioServiceProvider.PlayEffect("Chips/BombChip2");
                            return DoTripleCrossLineBlast(_column, _row);
                        }
                        },

                        { new KeyValuePair<Type, Type>(typeof(DiagonalCrossBombChip), typeof(VerticalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Diagonal cross dragged onto a vertical bomb: the target column
                                // and the columns on either side.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleVerticalLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // With the line bomb dragged first, this calls
                                // DoTrippleCrossLineBlast, three crosses stepped along a diagonal.
                                // It is not the three-row, three-column DoTripleCrossLineBlast
                                // used when the diagonal cross is dragged.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Two horizontal bombs make a full row-and-column cross at the
                                // target cell.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip0;
                                var _magnetChip = _chip1;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip0;
                                var _rainbowChip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Horizontal bomb with a square bomb, in either order, makes three
                                // neighbouring rows.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleHorizontalLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(HorizontalLineBombChip), typeof(VerticalLineBombChip)),
                            (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // A horizontal and a vertical bomb also make a plain cross, in
                                // either order.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoCrossLineBlast(_column, _row);
                            }
                        },


                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Magnet dragged first: the magnet is the first chip and its
                                // partner the second.
                                var _magnetChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip1;
                                var _magnetChip = _chip0;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Two magnets clear the whole board, and so does every other
                                // pairing of magnets and rainbows.
                                _audioServiceProvider.PlayEffect("Chips/MagnetChip");
                                return DoFullBlast();
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                _audioServiceProvider.PlayEffect("Chips/MagnetChip");
                                return DoFullBlast();
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                _audioServiceProvider.PlayEffect("Chips/MagnetChip");
                                return DoFullBlast();
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(SimpleChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip1;
                                var _magnetChip = _chip0;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip1;
                                var _magnetChip = _chip0;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(MagnetChip), typeof(VerticalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip1;
                                var _magnetChip = _chip0;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Two rainbows also clear the board, but with the BombChip2 sound
                                // instead of the magnet sound.
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoFullBlast();
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(SimpleChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(RainbowChip), typeof(VerticalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip0;
                                var _chip = _chip1;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SimpleChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _magnetChip = _chip1;
                                var _chip = _chip0;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SimpleChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip1;
                                var _chip = _chip0;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Square bomb dragged onto a diagonal cross gives the three-row,
                                // three-column band, matching the opposite order.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTripleCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleHorizontalLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip0;
                                var _magnetChip = _chip1;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip1;
                                var _chip = _chip0;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                // Two square bombs widen the area to radius 2, the 5 by 5 block
                                // around the target cell, clamped to the grid.
                                return DoAreaBlast(_column, _row, 2);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(SquareBombChip), typeof(VerticalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Square bomb with a vertical bomb, in either order, makes three
                                // neighbouring columns.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleVerticalLineBlast(_column, _row);
                            }
                        },


                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(DiagonalCrossBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // Vertical bomb dragged first onto a diagonal cross gives the
                                // diagonally stepped crosses, as when a horizontal bomb is dragged
                                // first.
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(HorizontalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoCrossLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(MagnetChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _chip = _chip0;
                                var _magnetChip = _chip1;
                                return DoCombineMagnetChipWithColorChip(_magnetChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(RainbowChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _rainbowChip = _chip1;
                                var _chip = _chip0;
                                return DoCombineRainbowChipWithColorChip(_rainbowChip, _chip);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(SquareBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                var _cell = _slot1.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoTrippleVerticalLineBlast(_column, _row);
                            }
                        },

                        { new KeyValuePair<Type, Type>(typeof(VerticalLineBombChip), typeof(VerticalLineBombChip)), (_slot0, _chip0, _slot1, _chip1) =>
                            {
                                // This entry takes its centre from the target chip's Cell rather
                                // than the target slot's Cell, unlike the other entries.
                                var _chip = _chip1;
                                var _cell = _chip.Cell;
                                var _column = _cell.Column;
                                var _row = _cell.Row;
                                _audioServiceProvider.PlayEffect("Chips/BombChip2");
                                return DoCrossLineBlast(_column, _row);
                            }
                        }
                    };
                }

                return m_onChipsCombineFuncDictionary;
            }
        }

        /// <summary>
        /// Built once. A destroyed FluidSubstrate only plays the vessel sound and returns null, so
        /// there is nothing to wait for.
        /// </summary>
        private Dictionary<Type, SubstrateDestroyDelegate> OnSubstrateDestroyFuncDictionary
        {
            get
            {
                if (m_onSubstrateDestroyFuncDictionary == null)
                {
                    var _audioServiceProvider = AudioServiceProvider;
                    m_onSubstrateDestroyFuncDictionary = new Dictionary<Type, SubstrateDestroyDelegate>
                    {
                        { typeof(FluidSubstrate), (_slot, _substrate) =>
                            {
                                _audioServiceProvider.PlayEffect("Chips/VesselChip");
                                return null;
                            }
                        }
                    };
                }
                return m_onSubstrateDestroyFuncDictionary;
            }
        }

        /// <summary>
        /// Looks up the pair's delegate by ordered runtime types, the same lookup HasChipsCombine
        /// uses. It sends the Alchemy analytics event, waits for the delegate's instruction, then
        /// calls MarkForUpdate(true). An unlisted pair does nothing, and the coroutine ends at
        /// once.
        /// </summary>
        private IEnumerator DoApplyChipsCombineRoutine(Chip _chip0, Chip _chip1)
        {
            // Slots are read before the delegate runs, and the delegate receives them alongside
            // the chips.
            var _slot0 = _chip0.Slot;
            var _slot1 = _chip1.Slot;
            var _chip0Type = _chip0.GetType();
            var _chip1Type = _chip1.GetType();
            var _onChipsCombineKey = new KeyValuePair<Type, Type>(_chip0Type, _chip1Type);
            ChipsCombineDelegate _onChipsCombineValue = null;
            var _onChipsCombineFuncDictionary = OnChipsCombineFuncDictionary;

            if (_onChipsCombineFuncDictionary.TryGetValue(_onChipsCombineKey, out _onChipsCombineValue))
            {
                var _eventProvider = EventServiceProvider;
                _eventProvider.OnSendAnalyticsData("Alchemy", ETypeAnalyticsData.CurentLevelNum);
                yield return _onChipsCombineValue.Invoke(_slot0, _chip0, _slot1, _chip1);
                MarkForUpdate(true);
            }
        }

        /// <summary>
        /// Starts the routine so the base class can wait on the returned Coroutine.
        /// </summary>
        protected override YieldInstruction DoApplyChipsCombine(Chip _chip0, Chip _chip1)
        {
            return StartCoroutine(DoApplyChipsCombineRoutine(_chip0, _chip1));
        }
        #endregion

        #region Destroy
        /// <summary>
        /// The area blast and the cross blast start together from the same cell and delay; the
        /// returned instruction waits for both.
        /// </summary>
        public YieldInstruction DoAreaAndCrossBlast(int _column, int _row, int _radius, float _delay = 0f)
        {
            var _instruction0 = DoAreaBlast(_column, _row, _radius, _delay);
            var _instruction1 = DoCrossLineBlast(_column, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        public YieldInstruction DoAreaBlast(int _column, int _row, int _radius, float _delay = 0f)
        {
            return StartCoroutine(DoAreaBlastRoutine(_column, _row, _radius, _delay));
        }

        public YieldInstruction DoBlast(Cell _cell, float _delay = 0f)
        {
            return StartCoroutine(DoBlastRoutine(_cell, _delay));
        }

        /// <summary>
        /// A horizontal and a vertical line blast. Each of their four directed rays includes the
        /// starting cell, so that cell is passed to DoBlast four times.
        /// </summary>
        public YieldInstruction DoCrossLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoHorizontalLineBlast(_column, _row, _delay);
            var _instruction1 = DoVerticalLineBlast(_column, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        /// <summary>
        /// Four rays along the diagonals, each starting with the given cell itself.
        /// </summary>
        public YieldInstruction DoDiagonalCrossLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoDirectedBlast(_column, _row, Side.TopLeft, _delay);
            var _instruction1 = DoDirectedBlast(_column, _row, Side.TopRight, _delay);
            var _instruction2 = DoDirectedBlast(_column, _row, Side.BottomLeft, _delay);
            var _instruction3 = DoDirectedBlast(_column, _row, Side.BottomRight, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1, _instruction2, _instruction3 });
        }

        public YieldInstruction DoDirectedBlast(int _column, int _row, Side _side, float _delay = 0f)
        {
            return StartCoroutine(DoDirectedBlastRoutine(_column, _row, _side, _delay));
        }

        /// <summary>
        /// Blasts every cell in a left-to-right sweep; see DoFullBlastRoutine.
        /// </summary>
        public YieldInstruction DoFullBlast(float _delay = 0f)
        {
            return StartCoroutine(DoFullBlastRoutine(_delay));
        }

        /// <summary>
        /// Two rays, left and right, from the given cell, so the whole row is covered.
        /// </summary>
        public YieldInstruction DoHorizontalLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoDirectedBlast(_column, _row, Side.MiddleLeft, _delay);
            var _instruction1 = DoDirectedBlast(_column, _row, Side.MiddleRight, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        /// <summary>
        /// The four diagonal rays plus the orthogonal cross, eight rays in all from one cell.
        /// </summary>
        public YieldInstruction DoOctoBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoDiagonalCrossLineBlast(_column, _row, _delay);
            var _instruction1 = DoCrossLineBlast(_column, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        /// <summary>
        /// Three full crosses, centred on the cell and on its down-left and up-right diagonal
        /// neighbours. For (4,4) they are at (3,3), (4,4) and (5,5). The offset coordinates are
        /// passed on without a range check.
        /// </summary>
        public YieldInstruction DoTrippleCrossLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoCrossLineBlast(_column - 1, _row - 1, _delay);
            var _instruction1 = DoCrossLineBlast(_column, _row, _delay);
            var _instruction2 = DoCrossLineBlast(_column + 1, _row + 1, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1, _instruction2 });
        }

        /// <summary>
        /// Diagonal crosses at the cell and at the cells directly left and right of it.
        /// </summary>
        public YieldInstruction DoTrippleDiagonalCrossLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoDiagonalCrossLineBlast(_column - 1, _row, _delay);
            var _instruction1 = DoDiagonalCrossLineBlast(_column, _row, _delay);
            var _instruction2 = DoDiagonalCrossLineBlast(_column + 1, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1, _instruction2 });
        }

        /// <summary>
        /// Rows r - 1, r and r + 1, each blasted across its full width.
        /// </summary>
        public YieldInstruction DoTrippleHorizontalLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoHorizontalLineBlast(_column, _row - 1, _delay);
            var _instruction1 = DoHorizontalLineBlast(_column, _row, _delay);
            var _instruction2 = DoHorizontalLineBlast(_column, _row + 1, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1, _instruction2 });
        }

        /// <summary>
        /// Columns c - 1, c and c + 1, each blasted along its full height.
        /// </summary>
        public YieldInstruction DoTrippleVerticalLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoVerticalLineBlast(_column - 1, _row, _delay);
            var _instruction1 = DoVerticalLineBlast(_column, _row, _delay);
            var _instruction2 = DoVerticalLineBlast(_column + 1, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1, _instruction2 });
        }

        /// <summary>
        /// Three rows plus three columns through the cell: a band three cells wide in both
        /// directions.
        /// </summary>
        public YieldInstruction DoTripleCrossLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoTrippleHorizontalLineBlast(_column, _row, _delay);
            var _instruction1 = DoTrippleVerticalLineBlast(_column, _row, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        /// <summary>
        /// Two rays, up and down, from the given cell, so the whole column is covered.
        /// </summary>
        public YieldInstruction DoVerticalLineBlast(int _column, int _row, float _delay = 0f)
        {
            var _instruction0 = DoDirectedBlast(_column, _row, Side.TopCenter, _delay);
            var _instruction1 = DoDirectedBlast(_column, _row, Side.BottomCenter, _delay);
            return this.DoWait(new[] { _instruction0, _instruction1 });
        }

        /// <summary>
        /// Blasts growing squares around the cell, from radius 0 up to the given radius, clamped to
        /// the grid. Iteration i covers the square 2i + 1 cells wide, starting i iteration delays
        /// after the base delay, so the effect spreads outward. Each square contains the smaller
        /// ones, so inner cells go to DoBlast again on later iterations. The routine waits for
        /// every started blast.
        /// </summary>
        private IEnumerator DoAreaBlastRoutine(int _column, int _row, int _radius, float _delay)
        {
            using (var _instructionList = AutoList<YieldInstruction>.Create())
            {
                var _columnCount = ColumnCount;
                var _rowCount = RowCount;
                var _iterationDelay = ChipsDestroyIterationDelay;

                for (var _iteration = 0; _iteration <= _radius; _iteration++)
                {
                    // Clamping keeps the square inside the grid. Example: cell (0,3), radius 1 on
                    // 9 by 9 gives iteration 0 at (0,3) only, and iteration 1 at columns 0 to 1
                    // and rows 2 to 4.
                    var _iterationMinColumn = Mathf.Clamp(_column - _iteration, 0, _columnCount - 1);
                    var _iterationMaxColumn = Mathf.Clamp(_column + _iteration, 0, _columnCount - 1);
                    var _iterationMinRow = Mathf.Clamp(_row - _iteration, 0, _rowCount - 1);
                    var _iterationMaxRow = Mathf.Clamp(_row + _iteration, 0, _rowCount - 1);

                    for (var _iterationColumn = _iterationMinColumn; _iterationColumn <= _iterationMaxColumn; _iterationColumn++)
                    {
                        for (var _iterationRow = _iterationMinRow; _iterationRow <= _iterationMaxRow; _iterationRow++)
                        {
                            var _iterateCell = GetCell(_iterationColumn, _iterationRow);
                            if (_iterateCell != null)
                            {
                                // With an iteration delay d, every cell touched in iteration 2
                                // starts at _delay + 2d.
                                var _cellDelay = _delay + _iterationDelay * _iteration;
                                var _instruction = DoBlast(_iterateCell, _cellDelay);
                                if (_instruction != null)
                                {
                                    _instructionList.Add(_instruction);
                                }
                            }
                        }
                    }
                }

                var _instructionListCount = _instructionList.Count;
                if (_instructionListCount > 0)
                {
                    yield return this.DoWait(_instructionList);
                }
            }
        }

        /// <summary>
        /// Blasts one slot under a field lock. An unlocked substrate is destroyed as BLAST. An
        /// unlocked chip that can blast is destroyed as SPECIAL_CHIPS, while one that cannot but
        /// implements IBlastReaction reacts instead. A slot with no chip goes to DoBlastInSlot.
        /// Locked substrates and chips are skipped, and a cell with no slot does nothing.
        /// </summary>
        private IEnumerator DoBlastRoutine(Cell _cell, float _delay)
        {
            var _slot = _cell.Slot;
            if (_slot != null)
            {
                var _do = this;
                using (AutoLocker.Create(_do))
                {
                    YieldInstruction _instructionSubstrate = null;
                    YieldInstruction _instructionChip = null;
                    var _substrate = _slot.Substrate;
                    // Substrate and chip are handled independently, so one blast can hit both in
                    // the same cell.
                    if (_substrate != null && !((ILockable)_substrate).IsLocked)
                    {
                        _instructionSubstrate = DoSubstrateDestroy(_substrate, ESubstrateDestroyType.BLAST, null, _delay);
                    }
                    var _chip = _slot.Chip;
                    if (_chip != null)
                    {
                        if (!((ILockable)_chip).IsLocked)
                        {
                            var _chipSpecial = _chip.CanBlast;
                            if (_chipSpecial)
                            {
                                _instructionChip = DoChipDestroy(_chip, EChipDestroyType.SPECIAL_CHIPS, null, _delay);
                            }
                            else
                            {
                                var _chipBlastReaction = _chip as IBlastReaction;
                                if (_chipBlastReaction != null)
                                {
                                    _instructionChip = _chipBlastReaction.DoReact();
                                }
                            }
                        }
                    }
                    else
                    {
                        _instructionChip = DoBlastInSlot(_slot, EChipDestroyType.SPECIAL_CHIPS);
                    }
                    // Waits on the substrate instruction first, then the chip instruction; a null
                    // instruction just yields a frame.
                    yield return _instructionSubstrate;
                    yield return _instructionChip;
                }
            }
        }
        #endregion

        #region Ckecks
        private YieldInstruction DoCellsUpdate()
        {
            return StartCoroutine(DoCellsUpdateRoutine());
        }

        /// <summary>
        /// Applies gravity under a field lock until the board stops changing. Slots are gathered
        /// once, row 0 first, into three lists: chip-keeping slots above row 0 that may fall,
        /// chip-keeping generator slots, and every slot for lock checks. Each pass starts moves and
        /// creations. It then waits for those if any started, otherwise for impact animations,
        /// otherwise for locked slots. The loop ends on a pass where nothing started, no impact was
        /// pending and no slot was locked.
        /// </summary>
        private IEnumerator DoCellsUpdateRoutine()
        {
            var _do = this;
            using (AutoLocker.Create(_do))
            {
                var _columnCount = ColumnCount;
                var _rowCount = RowCount;
                using (var _slotDeltaListDefault = AutoList<Slot>.Create())
                {
                    using (var _slotListForCreate = AutoList<Slot>.Create())
                    {
                        using (var _slotListForAny = AutoList<Slot>.Create())
                        {
                            for (var _row = 0; _row < _rowCount; _row++)
                            {
                                for (var _column = 0; _column < _columnCount; _column++)
                                {
                                    var _cell = GetCell(_column, _row);
                                    var _slot = _cell.Slot;
                                    if (_slot != null)
                                    {
                                        var _isSlotCanKeepChip = _slot.CanKeepChip;
                                        if (_isSlotCanKeepChip)
                                        {
                                            // The test is row > 0: row 0 has no cell below it, so
                                            // only rows above it can fall.
                                            var _isSlotRowLessZero = _row > 0;
                                            if (_isSlotRowLessZero)
                                            {
                                                _slotDeltaListDefault.Add(_slot);
                                            }
                                            var _isSlotCanGenerateChip = _slot.CanGenerateChip;
                                            if (_isSlotCanGenerateChip)
                                            {
                                                _slotListForCreate.Add(_slot);
                                            }
                                        }
                                        _slotListForAny.Add(_slot);
                                    }
                                }
                            }

                            var _slotArrayDeltaDefaultLength = _slotDeltaListDefault.Count;
                            var _slotListForCreateCount = _slotListForCreate.Count;
                            var _slotCount = _slotListForAny.Count;
                            using (var _chipImpactList = AutoList<Chip>.Create())
                            {
                                using (var _instructionListForDelta = AutoList<YieldInstruction>.Create())
                                {
                                    using (var _instructionListForImpact = AutoList<YieldInstruction>.Create())
                                    {
                                        // Each pass walks the fall candidates from the lowest row
                                        // upward.
                                        do
                                        {
                                            for (var _index = 0; _index < _slotArrayDeltaDefaultLength; _index++)
                                            {
                                                var _slotDelta0 = _slotDeltaListDefault[_index];
                                                var _isSlotLocked = ((ILockable)_slotDelta0).IsLocked;
                                                if (!_isSlotLocked)
                                                {
                                                    var _chip0 = _slotDelta0.Chip;
                                                    if (_chip0 != null)
                                                    {
                                                        var _chip0CanMove = _chip0.CanMove;
                                                        if (_chip0CanMove)
                                                        {
                                                            var _chip0NotLocked = !((ILockable)_chip0).IsLocked;
                                                            if (_chip0NotLocked)
                                                            {
                                                                var _chip0Cell = _slotDelta0.Cell;
                                                                var _column0 = _chip0Cell.Column;
                                                                var _row0 = _chip0Cell.Row;
                                                                // Straight fall first: an unlocked, movable chip
                                                                // moves into an empty chip-keeping slot directly
                                                                // below it.
                                                                var _cell1 = GetCell(_column0, _row0 - 1);
                                                                var _slot1 = _cell1.Slot;
                                                                if (_slot1 != null)
                                                                {
                                                                    var _slot1CanKeepSlot = _slot1.CanKeepChip;
                                                                    if (_slot1CanKeepSlot)
                                                                    {
                                                                        var _slot0IsNotLocked = !((ILockable)_slotDelta0).IsLocked;
                                                                        if (_slot0IsNotLocked)
                                                                        {
                                                                            var _chip1 = _slot1.Chip;
                                                                            if (_chip1 == null)
                                                                            {
                                                                                // Each moved chip is remembered once, so it gets a
                                                                                // single impact animation after it settles.
                                                                                if (!_chipImpactList.Contains(_chip0))
                                                                                {
                                                                                    _chipImpactList.Add(_chip0);
                                                                                }
                                                                                // The move is animated through DoAnimationChipMove.
                                                                                // The continue skips the slip checks for this slot
                                                                                // in this pass.
                                                                                var _instructionMove = DoChipMove(_chip0, _slot1, EChipMoveType.GRAVITY, DoAnimationChipMove);
                                                                                _instructionListForDelta.Add(_instructionMove);
                                                                                continue;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                // Only when the straight path is full or blocked
                                                                // does the chip try a diagonal slip, first
                                                                // down-left, then down-right. A side is used only if
                                                                // CheckCellTopCenterRay says nothing above will feed
                                                                // that column. Example: the chip at (3,5) sits over
                                                                // an immovable chip at (3,4), (2,4) is empty, and
                                                                // column 2 is blocked at row 5, so the chip slips to
                                                                // (2,4).
                                                                var _check = CheckCellBottomCenterRay(_column0, _row0 - 1);
                                                                if (_check)
                                                                {
                                                                    if (_column0 > 0)
                                                                    {
                                                                        var _checkCellTopCenterRayOffsetPosition = CheckCellTopCenterRay(_column0 - 1, _row0);
                                                                        if (_checkCellTopCenterRayOffsetPosition)
                                                                        {
                                                                            var _cell2 = GetCell(_column0 - 1, _row0 - 1);
                                                                            var _slot2 = _cell2.Slot;
                                                                            if (_slot2 != null)
                                                                            {
                                                                                var _slot2CanKeepChip = _slot2.CanKeepChip;
                                                                                if (_slot2CanKeepChip)
                                                                                {
                                                                                    var _slot0IsNotLocked = !((ILockable)_slotDelta0).IsLocked;
                                                                                    if (_slot0IsNotLocked)
                                                                                    {
                                                                                        var _chip2 = _slot2.Chip;
                                                                                        if (_chip2 == null)
                                                                                        {
                                                                                            if (!_chipImpactList.Contains(_chip0))
                                                                                            {
                                                                                                _chipImpactList.Add(_chip0);
                                                                                            }
                                                                                            // SLIP marks the diagonal move, while GRAVITY marks
                                                                                            // the straight one.
                                                                                            var _instructionMove = DoChipMove(_chip0, _slot2, EChipMoveType.SLIP, DoAnimationChipMove);
                                                                                            _instructionListForDelta.Add(_instructionMove);
                                                                                            continue;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }

                                                                    // The right side is tried only when no left slip
                                                                    // happened and a column exists to the right.
                                                                    if (_column0 < _columnCount - 1)
                                                                    {
                                                                        var _checkCellTopCenterRayOffsetPosition = CheckCellTopCenterRay(_column0 + 1, _row0);
                                                                        if (_checkCellTopCenterRayOffsetPosition)
                                                                        {
                                                                            var _cell2 = GetCell(_column0 + 1, _row0 - 1);
                                                                            var _slot2 = _cell2.Slot;
                                                                            if (_slot2 != null)
                                                                            {
                                                                                var _slot2CanKeepChip = _slot2.CanKeepChip;
                                                                                if (_slot2CanKeepChip)
                                                                                {
                                                                                    var _slot0IsNotLocked = !((ILockable)_slotDelta0).IsLocked;
                                                                                    if (_slot0IsNotLocked)
                                                                                    {
                                                                                        var _chip2 = _slot2.Chip;
                                                                                        if (_chip2 == null)
                                                                                        {
                                                                                            if (!_chipImpactList.Contains(_chip0))
                                                                                            {
                                                                                                _chipImpactList.Add(_chip0);
                                                                                            }
                                                                                            var _instructionMove = DoChipMove(_chip0, _slot2, EChipMoveType.SLIP, DoAnimationChipMove);
                                                                                            _instructionListForDelta.Add(_instructionMove);
                                                                                            continue;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Every unlocked, empty generator slot gets a new
                                            // random chip each pass. These instructions are waited
                                            // on together with the moves.
                                            for (var _index = 0; _index < _slotListForCreateCount; _index++)
                                            {
                                                var _slotCreateChip = _slotListForCreate[_index];
                                                var _isSlotLocked = ((ILockable)_slotCreateChip).IsLocked;
                                                if (!_isSlotLocked)
                                                {
                                                    var _chip = _slotCreateChip.Chip;
                                                    if (_chip == null)
                                                    {
                                                        // DoChipCreateRandom picks the id by seed, by
                                                        // uniqueness with weights, or uniformly.
                                                        var _instructionMove = DoChipCreateRandom(_slotCreateChip, DoAnimationChipCreate0);
                                                        _instructionListForDelta.Add(_instructionMove);
                                                        continue;
                                                    }
                                                }
                                            }
                                            // Impacts play for remembered chips that are no longer
                                            // locked. The walk goes backwards so RemoveAt keeps
                                            // the lower indices valid, and still-locked chips wait
                                            // for a later pass.
                                            var _chipImpactListCount = _chipImpactList.Count;
                                            if (_chipImpactListCount > 0)
                                            {
                                                for (var _impactChipIndex = _chipImpactListCount - 1; _impactChipIndex >= 0; _impactChipIndex--)
                                                {
                                                    var _chipImpact = _chipImpactList[_impactChipIndex];
                                                    if (!((ILockable)_chipImpact).IsLocked)
                                                    {
                                                        _chipImpactList.RemoveAt(_impactChipIndex);
                                                        var _instruction = DoAnimationChipImpact(_chipImpact);
                                                        _instructionListForImpact.Add(_instruction);
                                                    }
                                                }
                                            }
                                            // Moves and creations come first. Impacts are waited
                                            // on only in a pass that started no moves, and lock
                                            // waits only when neither is pending.
                                            var _instructionListForDeltaCount = _instructionListForDelta.Count;
                                            if (_instructionListForDeltaCount > 0)
                                            {
                                                for (var index = 0; index < _instructionListForDeltaCount; index++)
                                                {
                                                    var _instruction = _instructionListForDelta[index];
                                                    yield return _instruction;
                                                }
                                                // Cleared after waiting, so the next pass collects a
                                                // fresh set.
                                                _instructionListForDelta.Clear();
                                            }
                                            else
                                            {
                                                var _instructionListForImpactCount = _instructionListForImpact.Count;
                                                if (_instructionListForImpactCount > 0)
                                                {
                                                    for (var index = 0; index < _instructionListForImpactCount; index++)
                                                    {
                                                        var _instruction = _instructionListForImpact[index];
                                                        yield return _instruction;
                                                    }
                                                    _instructionListForImpact.Clear();
                                                }
                                                else
                                                {
                                                    // Waits on each locked slot until it unlocks. If any
                                                    // slot was locked, another pass follows; otherwise
                                                    // the loop ends.
                                                    var _needContinue = false;
                                                    for (var _index = 0; _index < _slotCount; _index++)
                                                    {
                                                        var _slot = _slotListForAny[_index];
                                                        var _lockable = _slot as ILockable;
                                                        var _isLocked = _lockable.IsLocked;
                                                        if (_isLocked)
                                                        {
                                                            _needContinue = true;
                                                            yield return new WaitWhile(() => _lockable.IsLocked);
                                                        }
                                                    }
                                                    if (!_needContinue)
                                                    {
                                                        break;
                                                    }
                                                }
                                            };
                                        } while (true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blasts along one direction. It starts with the given cell and steps with GetCell(cell,
        /// side, 1) until that returns null, and the nth cell starts n iteration delays late.
        /// Example: MiddleRight from column 6 of a 9-wide row blasts columns 6, 7 and 8 at 0, 1 and
        /// 2 delays.
        /// </summary>
        private IEnumerator DoDirectedBlastRoutine(int _column, int _row, Side _side, float _delay)
        {
            using (var _instructionList = AutoList<YieldInstruction>.Create())
            {
                var _iterationDelay = ChipsDestroyIterationDelay;
                var _iterationIndex = 0;
                for (var _cell = GetCell(_column, _row); _cell != null; _cell = GetCell(_cell, _side, 1))
                {
                    if (_cell != null)
                    {
                        var _cellDelay = _delay + _iterationDelay * _iterationIndex;
                        var _instruction = DoBlast(_cell, _cellDelay);
                        if (_instruction != null)
                        {
                            _instructionList.Add(_instruction);
                        }
                    }
                    _iterationIndex++;
                }
                var _instructionListCount = _instructionList.Count;
                if (_instructionListCount > 0)
                {
                    yield return this.DoWait(_instructionList);
                }
            }
        }

        /// <summary>
        /// Blasts every existing cell. The delay grows per column only, so the board clears in a
        /// sweep from left to right.
        /// </summary>
        private IEnumerator DoFullBlastRoutine(float _delay)
        {
            using (var _instructionList = AutoList<YieldInstruction>.Create())
            {
                var _columnCount = ColumnCount;
                var _rowCount = RowCount;
                var _iterationDelay = ChipsDestroyIterationDelay;
                for (var _iterateColumn = 0; _iterateColumn < _columnCount; _iterateColumn++)
                {
                    for (var _iterateRow = 0; _iterateRow < _rowCount; _iterateRow++)
                    {
                        var _cell = GetCell(_iterateColumn, _iterateRow);
                        if (_cell != null)
                        {
                            // Every row of column 3 starts at _delay + 3 times the iteration
                            // delay.
                            var _cellDelay = _delay + _iterationDelay * _iterateColumn;
                            var _instruction = DoBlast(_cell, _cellDelay);
                            if (_instruction != null)
                            {
                                _instructionList.Add(_instruction);
                            }
                        }
                    }
                }
                var _instructionListCount = _instructionList.Count;
                if (_instructionListCount > 0)
                {
                    yield return this.DoWait(_instructionList);
                }
            }
        }
        #endregion

        #region Create
        /// <summary>
        /// Maps the six colours to their horizontal line bomb prefab. Any other colour falls
        /// through to an empty id.
        /// </summary>
        private string GetAssetIdForHorizontalLineBombChip(EColor _color)
        {
            switch (_color)
            {
                case EColor.Blue:
                    return "Prefabs/Chips/BlueHorizontalLineBombChip";
                case EColor.Green:
                    return "Prefabs/Chips/GreenHorizontalLineBombChip";
                case EColor.Orange:
                    return "Prefabs/Chips/OrangeHorizontalLineBombChip";
                case EColor.Purple:
                    return "Prefabs/Chips/PurpleHorizontalLineBombChip";
                case EColor.Red:
                    return "Prefabs/Chips/RedHorizontalLineBombChip";
                case EColor.Yellow:
                    return "Prefabs/Chips/YellowHorizontalLineBombChip";
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the six colours to their vertical line bomb prefab. Any other colour falls through
        /// to an empty id.
        /// </summary>
        private string GetAssetIdForVerticalLineBombChip(EColor _color)
        {
            switch (_color)
            {
                case EColor.Blue:
                    return "Prefabs/Chips/BlueVerticalLineBombChip";
                case EColor.Green:
                    return "Prefabs/Chips/GreenVerticalLineBombChip";
                case EColor.Orange:
                    return "Prefabs/Chips/OrangeVerticalLineBombChip";
                case EColor.Purple:
                    return "Prefabs/Chips/PurpleVerticalLineBombChip";
                case EColor.Red:
                    return "Prefabs/Chips/RedVerticalLineBombChip";
                case EColor.Yellow:
                    return "Prefabs/Chips/YellowVerticalLineBombChip";
            }
            return string.Empty;
        }
        #endregion

        #region Update
        /// <summary>
        /// Visits the square ring at the given radius around the cell: top edge left to right,
        /// right edge downward, bottom edge right to left, left edge upward. Each segment stops
        /// before its end point, where the next one starts, so every ring cell is visited once.
        /// Radius 1 around (4,4) visits the eight cells clockwise from (3,5).
        /// </summary>
        private void CheckForNearest(int _column, int _row, int _radius, List<Chip> _movingChipsList, List<Chip> _nearestChipList)
        {
            var _leftColumn = _column - _radius;
            var _topRow = _row + _radius;
            var _rightColumn = _column + _radius;
            CheckForNearest(_leftColumn, _topRow, _rightColumn, _topRow, _movingChipsList, _nearestChipList);
            var _bottomRow = _row - _radius;
            CheckForNearest(_rightColumn, _topRow, _rightColumn, _bottomRow, _movingChipsList, _nearestChipList);
            CheckForNearest(_rightColumn, _bottomRow, _leftColumn, _bottomRow, _movingChipsList, _nearestChipList);
            CheckForNearest(_leftColumn, _bottomRow, _leftColumn, _topRow, _movingChipsList, _nearestChipList);
        }

        /// <summary>
        /// Steps from the start toward the end by -1, 0 or 1 on each axis, leaving out the end
        /// cell. It stops early once the two list counts are equal. A repositionable chip on the
        /// path that is one of the moving chips is removed from the moving list, since it is
        /// already close. Any other repositionable chip becomes a swap target.
        /// </summary>
        private void CheckForNearest(int _startColumn, int _startRow, int _endColumn, int _endRow, List<Chip> _movingChipsList, List<Chip> _nearestChipList)
        {
            var _columnStep = _endColumn - _startColumn;
            if (_columnStep != 0)
            {
                _columnStep /= Mathf.Abs(_columnStep);
            }
            var _rowStep = _endRow - _startRow;
            if (_rowStep != 0)
            {
                _rowStep /= Mathf.Abs(_rowStep);
            }
            var _column = _startColumn;
            var _row = _startRow;
            while (_movingChipsList.Count != _nearestChipList.Count && (_column != _endColumn || _row != _endRow))
            {
                var _chip = GetChip(_column, _row);
                if (_chip != null && _chip.CanReposition)
                {
                    if (_movingChipsList.Contains(_chip))
                    {
                        _movingChipsList.Remove(_chip);
                    }
                    else
                    {
                        _nearestChipList.Add(_chip);
                    }
                }
                _column += _columnStep;
                _row += _rowStep;
            }
        }

        /// <summary>
        /// Grows the ring radius from 1 until there is one nearby target for each remaining moving
        /// chip. It then swaps moving chip i with target i at once, with no delay, and returns an
        /// instruction that waits for all the swaps. The AutoLocker is disposed when the method
        /// returns, which is before the swap animations finish.
        /// </summary>
        private YieldInstruction DoMoveToNearestPositions(int _column, int _row, List<Chip> _movingChipsList)
        {
            using (AutoLocker.Create(this))
            {
                var _nearestChipList = AutoList<Chip>.Create();
                var _radius = 1;
                // Each round checks the next ring outward.
                while (_nearestChipList.Count != _movingChipsList.Count)
                {
                    CheckForNearest(_column, _row, _radius, _movingChipsList, _nearestChipList);
                    _radius++;
                }
                var _instructionList = new List<YieldInstruction>();
                for (var _index = 0; _index < _nearestChipList.Count; _index++)
                {
                    // Pairs are matched by index, so the first remaining moving chip goes to the
                    // first target found, starting clockwise from the top-left of the innermost
                    // ring.
                    var _movingChip = _movingChipsList[_index];
                    var _nearestChip = _nearestChipList[_index];
                    var _instruction = DoAnimateChipsSwap(_movingChip, _nearestChip, DoAnimationChipsSwap, 0f);
                    _instructionList.Add(_instruction);
                }
                return this.DoWait(_instructionList);
            }
        }

        /// <summary>
        /// Plays the magnet sound, then starts the gather, replace and destroy sequence.
        /// </summary>
        private YieldInstruction DoCombineMagnetChipWithColorChip(Chip _magnetChip, Chip _chip)
        {
            AudioServiceProvider.PlayEffect("Chips/MagnetChip");
            return StartCoroutine(DoCombineMagnetChipWithColorChipRoutine(_magnetChip, _chip));
        }

        /// <summary>
        /// Plays the rainbow sound, then starts the replace and destroy sequence.
        /// </summary>
        private YieldInstruction DoCombineRainbowChipWithColorChip(Chip _rainbowChip, Chip _chip)
        {
            AudioServiceProvider.PlayEffect("Chips/RainbowChip");
            return StartCoroutine(DoCombineRainbowChipWithColorChipRoutine(_rainbowChip, _chip));
        }

        /// <summary>
        /// Destroys every VesselChip on the board, with the RAINBOW_CHIP destroy type.
        /// </summary>
        private YieldInstruction DoCombineRainbowChipWithVesselChip()
        {
            return DoChipsDestroy(EChipDestroyType.RAINBOW_CHIP, x => x is VesselChip);
        }

        /// <summary>
        /// Gathers every chip of the partner's colour onto rings around the magnet's cell. Unless
        /// the partner is a SimpleChip, it then turns same-coloured simple chips into the partner's
        /// kind. Finally it destroys every blastable chip of that colour.
        /// </summary>
        private IEnumerator DoCombineMagnetChipWithColorChipRoutine(Chip _magnetChip, Chip _chip)
        {
            var _chipAssetId = _chip.AssetId;
            var _chipColor = _chip.Color;
            var _chipType = _chip.GetType();
            var _magnetCell = _magnetChip.Cell;
            var _chipsList = new List<Chip>();
            // Chips are collected from the hierarchy under the field, not from the cache, and the
            // filter keeps only chips of the partner's colour.
            GetComponentsInChildren(_chipsList);
            _chipsList.RemoveAll(item =>
            {
                var _notNull = item != null;
                if (!_notNull)
                {
                    return true;
                }
                var _sameByColor = item.Color == _chipColor;
                if (!_sameByColor)
                {
                    return true;
                }
                return false;
            });
            yield return DoMoveToNearestPositions(_magnetCell.Column, _magnetCell.Row, _chipsList);
            if (_chipType != typeof(SimpleChip))
            {
                // A line bomb of either orientation passes both the horizontal and the vertical
                // line bomb ids for its colour to DoChipsReplace.
                if (_chipType == typeof(HorizontalLineBombChip) || _chipType == typeof(VerticalLineBombChip))
                {
                    using (var assetIdList = AutoList<string>.Create())
                    {
                        var _assetId0 = GetAssetIdForHorizontalLineBombChip(_chipColor);
                        var _assetId1 = GetAssetIdForVerticalLineBombChip(_chipColor);
                        assetIdList.Add(_assetId0);
                        assetIdList.Add(_assetId1);
                        yield return DoChipsReplace(assetIdList, EChipReplaceType.MAGNET_CHIP, x => x is SimpleChip && x.Color == _chipColor);
                    }
                }
                else
                {
                    // Other special partners pass their own asset id, so simple chips of that
                    // colour become copies of the partner's prefab.
                    yield return DoChipsReplace(_chipAssetId, EChipReplaceType.MAGNET_CHIP, x => x is SimpleChip && x.Color == _chipColor);
                }
            }
            // The destroy pass runs after the replacement, so chips replaced in the step before
            // are included if they can blast.
            yield return DoChipsDestroy(EChipDestroyType.SPECIAL_CHIPS, item => item.CanBlast && item.Color == _chipColor);
        }

        /// <summary>
        /// Same as the magnet version without the gathering step: same-coloured simple chips take
        /// the partner's kind, then every blastable chip of that colour is destroyed.
        /// </summary>
        private IEnumerator DoCombineRainbowChipWithColorChipRoutine(Chip _rainbowChip, Chip _chip)
        {
            var _chipAssetId = _chip.AssetId;
            var _chipColor = _chip.Color;
            var _chipType = _chip.GetType();
            if (_chipType != typeof(SimpleChip))
            {
                if (_chipType == typeof(HorizontalLineBombChip) || _chipType == typeof(VerticalLineBombChip))
                {
                    using (var assetIdList = AutoList<string>.Create())
                    {
                        var _assetId0 = GetAssetIdForHorizontalLineBombChip(_chipColor);
                        var _assetId1 = GetAssetIdForVerticalLineBombChip(_chipColor);
                        assetIdList.Add(_assetId0);
                        assetIdList.Add(_assetId1);
                        yield return DoChipsReplace(assetIdList, EChipReplaceType.RAINBOW_CHIP, x => x is SimpleChip && x.Color == _chipColor);
                    }
                }
                else
                {
                    yield return DoChipsReplace(_chipAssetId, EChipReplaceType.RAINBOW_CHIP, x => x is SimpleChip && x.Color == _chipColor);
                }
            }
            yield return DoChipsDestroy(EChipDestroyType.SPECIAL_CHIPS, item => item.CanBlast && item.Color == _chipColor);
        }

        private YieldInstruction DoSlotsLateUpdate()
        {
            return StartCoroutine(DoSlotsLateUpdateRoutine());
        }

        /// <summary>
        /// Under a field lock, collects slots that implement IUpdatable and runs DoUpdate on those
        /// reporting NeedUpdate. Only if at least one returned an instruction does it play the
        /// conveyor sound and wait for all of them.
        /// </summary>
        private IEnumerator DoSlotsLateUpdateRoutine()
        {
            var _do = this;
            using (AutoLocker.Create(_do))
            {
                using (var _slotList = AutoList<Slot>.Create())
                {
                    // FillEntityList fills the list with entities passing the filter and reports
                    // whether any were found.
                    var _foundUpdatable = FillEntityList(
                        _slotList,
                        entity =>
                        {
                            var _updatable = entity as IUpdatable;
                            return _updatable != null;
                        }
                    );

                    if (_foundUpdatable)
                    {
                        var _entityListCount = _slotList.Count;
                        using (var _instructionList = AutoList<YieldInstruction>.Create())
                        {
                            for (var _index = 0; _index < _entityListCount; _index++)
                            {
                                var _entity = _slotList[_index];
                                var _updatable = _entity as IUpdatable;
                                if (_updatable.NeedUpdate)
                                {
                                    var _instruction = _updatable.DoUpdate();
                                    if (_instruction != null)
                                    {
                                        _instructionList.Add(_instruction);
                                    }
                                }
                            }
                            var _needWait = _instructionList.Count > 0;
                            if (_needWait)
                            {
                                var _audioServiceProvider = AudioServiceProvider;
                                _audioServiceProvider.PlayEffect("Slots/ConveyorSlot2");
                                yield return this.DoWait(_instructionList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every empty chip-keeping slot after a one-frame wait. New chips are created into
        /// the chip array so that each avoids completing a match. If the result has no solution, a
        /// copy is shuffled. Every chip is then parented to its slot, made transparent and faded in
        /// with a staggered animation.
        /// </summary>
        private IEnumerator DoFillRoutine()
        {
            yield return null;
            var _audioServiceProvider = AudioServiceProvider;
            var fillAudioClipInfo = FillAudioClipInfo;
            _audioServiceProvider.PlayEffect(fillAudioClipInfo);
            var _chipArray = ChipArray;
            using (var _instructionList = AutoList<YieldInstruction>.Create())
            {
                var _columnCount = ColumnCount;
                var _rowCount = RowCount;

                for (var _column = 0; _column < _columnCount; _column++)
                {
                    for (var _row = 0; _row < _rowCount; _row++)
                    {
                        var _slot = GetSlot(_column, _row);
                        if (_slot != null)
                        {
                            var _keepChip = _slot.CanKeepChip;
                            if (_keepChip)
                            {
                                // Only empty chip-keeping slots get a new chip. Chips already on
                                // the board stay in the array and are reattached in the second
                                // loop.
                                var _chip = _chipArray[_column, _row];
                                if (_chip == null)
                                {
                                    var _chipGeneratedUnique = true;
                                    if (_chipGeneratedUnique)
                                    {
                                        var _createStatus = TryCreateUniqueChip(_slot, _chipArray, _column, _row, ref _chip);
                                        if (!_createStatus)
                                        {
                                            // With no chip id available, the routine ends before
                                            // any chip is attached or animated.
                                            yield break;
                                        }
                                    }
                                    else
                                    {
                                        var _createStatus = TryCreateChip(_slot, _chipArray, _column, _row, ref _chip);
                                        if (!_createStatus)
                                        {
                                            yield break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // SolutionList is refilled here. With no possible move, the shuffle of the copy
                // also writes chips back into slots, and the chip array is then read from the
                // cache again.
                var _hasSolution = FindSolutions(_chipArray, SolutionList);
                if (!_hasSolution)
                {
                    var _chipCacheArray = new Chip[_columnCount, _rowCount];
                    Array.Copy(_chipArray, _chipCacheArray, _columnCount * _rowCount);
                    Shuffle(_chipCacheArray, _columnCount, _rowCount);
                    _chipArray = ChipArray;
                }  

                for (var _column = 0; _column < _columnCount; _column++)
                {
                    for (var _row = 0; _row < _rowCount; _row++)
                    {
                        var _slot = GetSlot(_column, _row);
                        if (_slot != null)
                        {
                            var _chip = _chipArray[_column, _row];
                            if (_chip != null)
                            {
                                var _chipTransform = _chip.transform;
                                var _slotTransform = _slot.transform;
                                // Every chip, old or new, starts fully transparent. It is parented
                                // to its slot without keeping its world position, so it sits at
                                // the slot's local origin.
                                _chip.ColorA = 0;
                                _chip.Slot = _slot;
                                _chipTransform.SetParent(_slotTransform, false);
                                _slot.Chip = _chip;
                                // Column-major order gives each cell its own 0.02 s step. On a
                                // 9-row grid, column 2 row 3 is index 21 and starts after 0.42 s.
                                var _indexAsOrder = _column * _rowCount + _row;
                                var _delay = 0.02f * _indexAsOrder;
                                var _instruction = _chip.DoAnimationChipCreate(_delay);
                                _instructionList.Add(_instruction);
                            }
                        }
                    }
                }

                // The instructions are waited on one after another, in creation order.
                var _instructionListCount = _instructionList.Count;
                if (_instructionListCount > 0)
                {
                    for (var _index = 0; _index < _instructionListCount; _index++)
                    {
                        yield return _instructionList[_index];
                    }
                }
            }
        }

        /// <summary>
        /// Creates one chip with a uniformly random available id and checks no matches. Returns
        /// false only when no chip id is available.
        /// </summary>
        private bool TryCreateChip(Slot _slot, Chip[,] _chipArray, int _column, int _row, ref Chip _chip)
        {
            var _availableChipIdArray = AvailableChipIdArray;
            var _count = _availableChipIdArray.Length;
            if (_count > 0)
            {
                var _contentProvider = ContentServiceProvider;
                var _assetId = _availableChipIdArray.GetRandomElement();
                var _entity = _contentProvider.Create<Entity>(_assetId);
                var _resultChip = _entity as Chip;
                _chip = _resultChip;
                _chipArray[_column, _row] = _resultChip;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries random ids until the placed chip is not part of a match, removing each failed id
        /// and destroying its object. When only one id is left, it is accepted even if it matches.
        /// Example with ids A, B, C: A completes a match and is dropped, then B is tried and kept.
        /// Returns false only for an empty id array.
        /// </summary>
        private bool TryCreateUniqueChip(Slot _slot, Chip[,] _chipArray, int _column, int _row, ref Chip _chip)
        {
            var _availableChipIdArray = AvailableChipIdArray;
            var _count = _availableChipIdArray.Length;
            if (_count > 0)
            {
                // Works on a copy, so removing failed ids leaves AvailableChipIdArray unchanged.
                var _chipIdList = new List<string>(_availableChipIdArray);
                Chip _chipCache = null;
                do
                {
                    var _contentProvider = ContentServiceProvider;
                    var _chipId = _chipIdList.GetRandomElement();
                    var _entity = _contentProvider.Create<Entity>(_chipId);
                    _chipCache = _entity as Chip;
                    _chipArray[_column, _row] = _chipCache;
                    if (_chipIdList.Count > 1)
                    {
                        var _isPartOfMatch = IsPartOfMatch(_chipArray, _column, _row);
                        if (_isPartOfMatch)
                        {
                            _chipIdList.Remove(_chipId);
                            // DestroyImmediate removes the rejected chip at once, before the next
                            // candidate is created in the same cell.
                            DestroyImmediate(_chipCache.gameObject);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                while (true);
                _chip = _chipCache;
                return true;
            }
            return false;
        }

        private YieldInstruction DoFindMatches()
        {
            return StartCoroutine(DoFindMatchesRoutine());
        }

        private YieldInstruction DoProcessFigure(Figure _figure, bool _asMatch)
        {
            return StartCoroutine(DoProcessFigureRoutine(_figure, _asMatch));
        }

        private YieldInstruction DoProcessFigureList(List<Figure> _figureList, bool _asMatch)
        {
            return StartCoroutine(DoProcessFigureListRoutine(_figureList, _asMatch));
        }

        /// <summary>
        /// Under a field lock, finds figures and matches on the cache grid. Both processing lists
        /// are started before either is waited on, so transforms and matches run side by side.
        /// </summary>
        private IEnumerator DoFindMatchesRoutine()
        {
            var _do = this;
            using (AutoLocker.Create(_do))
            {
                using (var _figureList = AutoList<Figure>.Create())
                {
                    using (var _matchList = AutoList<Figure>.Create())
                    {
                        var _chipArray = ChipArray;
                        var _hasFigureOrMatch = FindMatches(_chipArray, _figureList, _matchList);
                        if (_hasFigureOrMatch)
                        {
                            var _doCommand0 = DoProcessFigureList(_figureList, false);
                            var _doCommand1 = DoProcessFigureList(_matchList, true);
                            yield return _doCommand0;
                            yield return _doCommand1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts one routine per figure and waits for all of them; an empty list ends at once.
        /// </summary>
        private IEnumerator DoProcessFigureListRoutine(List<Figure> _figureList, bool _asMatch)
        {
            var _figureListCount = _figureList.Count;
            if (_figureListCount > 0)
            {
                using (var _instructionList = AutoList<YieldInstruction>.Create())
                {
                    for (var _index = 0; _index < _figureListCount; _index++)
                    {
                        var _figure = _figureList[_index];
                        var _doCommand = DoProcessFigure(_figure, _asMatch);
                        _instructionList.Add(_doCommand);
                    }

                    var _instructionListCount = _instructionList.Count;
                    if (_instructionListCount > 0)
                    {
                        yield return this.DoWait(_instructionList);
                    }
                }
            }
        }

        /// <summary>
        /// A match is handed to DoMatch and then reported through OnChipsMatch. A figure is
        /// transformed into its template's target chip, coloured like its first chip, and reported
        /// with Craft analytics and OnChipsTransform. An empty figure does nothing.
        /// </summary>
        private IEnumerator DoProcessFigureRoutine(Figure _figure, bool _asMatch)
        {
            var _figureChipList = _figure.ChipList;
            var _figureChipListCount = _figureChipList.Count;
            if (_figureChipListCount > 0)
            {
                var _eventProvider = EventServiceProvider;
                if (_asMatch)
                {
                    yield return DoMatch(_figureChipList);
                    _eventProvider.OnChipsMatch();
                }
                else
                {
                    var _chip = _figureChipList[0];
                    var _targetChipId = _figure.TargetChipId;
                    var _targetChipColor = _chip.Color;
                    // The string overload of GetChipAssetId is used, so the colour appears only
                    // where the target id holds a {0} placeholder.
                    var _targetChipAssetId = GetChipAssetId(_targetChipId, _targetChipColor);
                    yield return DoTransform(_figureChipList, _targetChipAssetId);
                    _eventProvider.OnSendAnalyticsData("Craft", ETypeAnalyticsData.CurentLevelNum);
                    _eventProvider.OnChipsTransform();
                }
            }
        }
        #endregion
        #region ???
        /// <summary>
        /// Flood-fills the same-group region that contains the cell into a fresh array and wraps it
        /// in a fragment the size of the whole grid. The source is copied first because the fill
        /// clears visited cells, and the copy keeps the caller's array intact.
        /// </summary>
        private bool TryFindSquareFieldFragment(Chip[,] _chipArray, int _column, int _row, out SquareFieldFragment _squareFieldFragment)
        {
            var _columnCount = _chipArray.GetLength(0);
            var _rowCount = _chipArray.GetLength(1);
            var _columnCountCache = new Chip[_columnCount, _rowCount];
            var _chipArrayCache = new Chip[_columnCount, _rowCount];
            Array.Copy(_chipArray, _chipArrayCache, _columnCount * _rowCount);
            FillSquareFieldFragment(_column, _row, _chipArrayCache, _columnCountCache);
            _squareFieldFragment = new SquareFieldFragment(_columnCount, _rowCount);
            _squareFieldFragment.ChipArray = _columnCountCache;
            // ChipCount is zero when the start cell was empty, and the method then returns false.
            return _squareFieldFragment.ChipCount > 0;
        }

        /// <summary>
        /// Clears every position the fragment occupies, within its bounds, from the given array, so
        /// a scan never finds the same region twice.
        /// </summary>
        private void ExcludeSquareFieldFragment(Chip[,] _chipArray, SquareFieldFragment _squareFieldFragment)
        {
            for (var _column = _squareFieldFragment.MinColumn; _column < _squareFieldFragment.MaxColumn + 1; _column++)
            {
                for (var _row = _squareFieldFragment.MinRow; _row < _squareFieldFragment.MaxRow + 1; _row++)
                {
                    var _chip = _squareFieldFragment[_column, _row];
                    if (_chip != null)
                    {
                        _chipArray[_column, _row] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the region around the cell, then tries the figure templates and the match
        /// templates, both without overlay. It returns true with the figure found, and false only
        /// when every condition in the chain below holds.
        /// </summary>
        private bool TryFindFigure(Chip[,] _chipArray, int _column, int _row, out Figure _figure)
        {
            var _figureInfoList = FigureInfoList;
            var _matchInfoList = MatchInfoList;
            var _figureTemplateList = _figureInfoList == null ? null : _figureInfoList.TemplateList;
            var _matchTemplateList = _matchInfoList == null ? null : _matchInfoList.TemplateList;
            var _isSquareFieldFragmentFound = TryFindSquareFieldFragment(_chipArray, _column, _row, out SquareFieldFragment _squareFieldFragment);
            if (_isSquareFieldFragmentFound)
            {
                Figure _figureOrMatch = null;
                var _notFoundMatch = _figureTemplateList != null
                                  && _figureTemplateList.Count > 0
                                  && !FindFigureInFragment(_squareFieldFragment, _figureTemplateList, false, out _figureOrMatch)
                                  && _matchTemplateList != null
                                  && _matchTemplateList.Count > 0
                                  && !FindFigureInFragment(_squareFieldFragment, _matchTemplateList, false, out _figureOrMatch);
                if (_notFoundMatch)
                {
                    _figure = null;
                    return false;
                }
                _figure = _figureOrMatch;
                return true;
            }
            _figure = null;
            return false;
        }

        /// <summary>
        /// Recursive four-way flood fill. It moves the chip from source to target, then follows the
        /// left, right, down and up neighbours with the same GroupId. The source cell is cleared
        /// before recursing so no cell is visited twice. Recursion depth can reach the size of the
        /// region.
        /// </summary>
        private void FillSquareFieldFragment(int _column, int _row, Chip[,] _chipArraySource, Chip[,] _chipArrayTarget)
        {
            var _sourceColumnCount = _chipArraySource.GetLength(0);
            var _sourceRowCount = _chipArraySource.GetLength(1);
            var _sourceChip = _chipArraySource[_column, _row];
            if (_sourceChip != null)
            {
                var _groupId = _sourceChip.GroupId;
                _chipArraySource[_column, _row] = null;
                _chipArrayTarget[_column, _row] = _sourceChip;
                var _offsetColumnChip0 = _column - 1 < 0 ? null : _chipArraySource[_column - 1, _row];
                var _chip0IsNotNull = _offsetColumnChip0 != null;
                if (_chip0IsNotNull)
                {
                    var _chip0IsNotNull0 = _offsetColumnChip0.GroupId == _groupId;
                    if (_chip0IsNotNull0)
                    {
                        FillSquareFieldFragment(_column - 1, _row, _chipArraySource, _chipArrayTarget);
                    }
                }
                var _offsetColumnChip1 = _column + 1 > _sourceColumnCount - 1 ? null : _chipArraySource[_column + 1, _row];
                var _chip1IsNotNull = _offsetColumnChip1 != null;
                if (_chip1IsNotNull)
                {
                    var _chip1IsNotNull1 = _offsetColumnChip1.GroupId == _groupId;
                    if (_chip1IsNotNull1)
                    {
                        FillSquareFieldFragment(_column + 1, _row, _chipArraySource, _chipArrayTarget);
                    }
                }
                var _offsetRowChip0 = _row - 1 < 0 ? null : _chipArraySource[_column, _row - 1];
                var _chip2IsNotNull = _offsetRowChip0 != null;
                if (_chip2IsNotNull)
                {
                    var _chip2IsNotNull2 = _offsetRowChip0.GroupId == _groupId;
                    if (_chip2IsNotNull2)
                    {
                        FillSquareFieldFragment(_column, _row - 1, _chipArraySource, _chipArrayTarget);
                    }
                }
                var _offsetRowChip1 = _row + 1 > _sourceRowCount - 1 ? null : _chipArraySource[_column, _row + 1];
                var _chip3IsNotNull = _offsetRowChip1 != null;
                if (_chip3IsNotNull)
                {
                    var _chip3IsNotNull2 = _offsetRowChip1.GroupId == _groupId;
                    if (_chip3IsNotNull2)
                    {
                        FillSquareFieldFragment(_column, _row + 1, _chipArraySource, _chipArrayTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest ChipCount among non-null templates, skipping null lists. It returns
        /// int.MaxValue when there are no templates, in which case no region passes the size test
        /// in FindMatches or HasMatch.
        /// </summary>
        private int GetMinTemplateSize(params List<SquareFieldMatchTemplate>[] _templateListArray)
        {
            var minTemplateSize = int.MaxValue;

            var _templateArrayCount = _templateListArray.Length;
            for (var _templateArrayIndex = 0; _templateArrayIndex < _templateArrayCount; _templateArrayIndex++)
            {
                var _templateList = _templateListArray[_templateArrayIndex];
                if (_templateList != null)
                {
                    _templateList.ForEach(item =>
                    {
                        if (item != null && item.ChipCount < minTemplateSize)
                        {
                            minTemplateSize = item.ChipCount;
                        }
                    });
                }
            }
            return minTemplateSize;
        }

        /// <summary>
        /// Returns the first hit found: templates in list order, then each active trigger state,
        /// then each anchor column and row inside the fragment bounds. _checkOverlay selects
        /// TryFindFigureOverlay over TryFindFigure.
        /// </summary>
        private bool FindFigureInFragment(SquareFieldFragment _squareFieldFragment, List<SquareFieldMatchTemplate> _templatelist, bool _checkOverlay, out Figure _figure)
        {
            var _templateListCount = _templatelist.Count;
            for (var _templateIndex = 0; _templateIndex < _templateListCount; _templateIndex++)
            {
                var _template = _templatelist[_templateIndex];
                // Templates in the match list are tried in one orientation only; all other
                // templates may also be tried rotated.
                var _checkRotation = !IsMatchTemplate(_template);
                var _targetChipId = _template.TargetChipId;
                // Each template has TRIGGER_STATES_NUMBER offset states, and inactive states are
                // skipped.
                for (var _stateIndex = 0; _stateIndex < SquareFieldMatchTemplate.TRIGGER_STATES_NUMBER; _stateIndex++)
                {
                    var _offsetCellTemplate = _template.GetOffsetCellTemplate(_stateIndex);
                    var _isActive = _offsetCellTemplate.IsActive;
                    if (_isActive)
                    {
                        for (var _columnOffset = _squareFieldFragment.MinColumn; _columnOffset < _squareFieldFragment.MaxColumn + 1; _columnOffset++)
                        {
                            for (var _rowOffset = _squareFieldFragment.MinRow; _rowOffset < _squareFieldFragment.MaxRow + 1; _rowOffset++)
                            {
                                Figure _findFigure;
                                var _foundFigure = _checkOverlay ? _squareFieldFragment.TryFindFigureOverlay(_offsetCellTemplate, _targetChipId, _columnOffset, _rowOffset, _checkRotation, out _findFigure)
                                                                 : _squareFieldFragment.TryFindFigure(_offsetCellTemplate, _targetChipId, _columnOffset, _rowOffset, _checkRotation, out _findFigure);
                                if (_foundFigure)
                                {
                                    _figure = _findFigure;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            _figure = null;
            return false;
        }

        /// <summary>
        /// Like FindFigureInFragment, but collects every hit instead of the first. Each found
        /// figure is excluded from the fragment at once, so later positions and later templates
        /// cannot reuse its chips, and earlier templates win contested chips. Returns false with a
        /// null list when nothing is found.
        /// </summary>
        private bool FindFiguresInFragment(SquareFieldFragment _squareFieldFragment, List<SquareFieldMatchTemplate> _templatelist, bool _checkOverlay, out List<Figure> _figureList)
        {
            _figureList = new List<Figure>();
            var _templateListCount = _templatelist.Count;
            for (var _templateIndex = 0; _templateIndex < _templateListCount; _templateIndex++)
            {
                var _template = _templatelist[_templateIndex];
                var _checkRotation = !IsMatchTemplate(_template);
                var _targetChipId = _template.TargetChipId;
                for (var _stateIndex = 0; _stateIndex < SquareFieldMatchTemplate.TRIGGER_STATES_NUMBER; _stateIndex++)
                {
                    var _offsetCellTemplate = _template.GetOffsetCellTemplate(_stateIndex);
                    var _isActive = _offsetCellTemplate.IsActive;
                    if (_isActive)
                    {
                        for (var _columnOffset = _squareFieldFragment.MinColumn; _columnOffset < _squareFieldFragment.MaxColumn + 1; _columnOffset++)
                        {
                            for (var _rowOffset = _squareFieldFragment.MinRow; _rowOffset < _squareFieldFragment.MaxRow + 1; _rowOffset++)
                            {
                                Figure _figure;
                                var _foundFigure = _checkOverlay ? _squareFieldFragment.TryFindFigureOverlay(_offsetCellTemplate, _targetChipId, _columnOffset, _rowOffset, _checkRotation, out _figure)
                                                                 : _squareFieldFragment.TryFindFigure(_offsetCellTemplate, _targetChipId, _columnOffset, _rowOffset, _checkRotation, out _figure);
                                if (_foundFigure)
                                {
                                    _squareFieldFragment.ExcludeFigure(_figure);
                                    _figureList.Add(_figure);
                                }
                            }
                        }
                    }
                }
            }
            if (_figureList.Count == 0)
            {
                _figureList = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Swaps the two cells in place, tests both positions for a match, then swaps back, so the
        /// array is unchanged on return.
        /// </summary>
        private bool HasSwapCreatesMatch(Chip[,] _chipArray, int _sourceColumn, int _sourceRow, int _targetColumn, int _targetRow)
        {
            var _sourceChip = _chipArray[_sourceColumn, _sourceRow];
            var _targetChip = _chipArray[_targetColumn, _targetRow];
            _chipArray[_sourceColumn, _sourceRow] = _targetChip;
            _chipArray[_targetColumn, _targetRow] = _sourceChip;
            var _hasMatch = IsPartOfMatch(_chipArray, _sourceColumn, _sourceRow) || IsPartOfMatch(_chipArray, _targetColumn, _targetRow);
            _chipArray[_sourceColumn, _sourceRow] = _sourceChip;
            _chipArray[_targetColumn, _targetRow] = _targetChip;
            return _hasMatch;
        }

        /// <summary>
        /// Finds both chips' positions by scanning the whole array and comparing references, then
        /// runs the coordinate overload.
        /// </summary>
        private bool HasSwapCreatesMatch(Chip[,] _chipArray, Chip _sourceChip, Chip _targetChip)
        {
            int _sourceColumn = -1;
            int _sourceRow = -1;
            int _targetColumn = -1;
            int _targetRow = -1;
            var _columnCount = _chipArray.GetLength(0);
            var _rowCount = _chipArray.GetLength(1);
            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _chip = _chipArray[_column, _row];
                    if (_chip == _sourceChip)
                    {
                        _sourceColumn = _column;
                        _sourceRow = _row;
                    }
                    if (_chip == _targetChip)
                    {
                        _targetColumn = _column;
                        _targetRow = _row;
                    }
                }
            }
            return HasSwapCreatesMatch(_chipArray, _sourceColumn, _sourceRow, _targetColumn, _targetRow);
        }

        /// <summary>
        /// Uses the cache grid.
        /// </summary>
        private bool HasSwapCreatesMatch(Chip _sourceChip, Chip _targetChip)
        {
            var _chipArray = ChipArray;
            return HasSwapCreatesMatch(_chipArray, _sourceChip, _targetChip);
        }

        /// <summary>
        /// A cell is part of a match when its same-group region contains any figure template or
        /// match template.
        /// </summary>
        private bool IsPartOfMatch(Chip[,] _chipArray, int _column, int _row)
        {
            Figure _figure;
            return TryFindFigure(_chipArray, _column, _row, out _figure);
        }

        private bool IsPartOfMatch(int _column, int _row)
        {
            var _chipArray = ChipArray;
            var _hasMatch = IsPartOfMatch(_chipArray, _column, _row);
            if (_hasMatch)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A template is a match template when the match list contains it. With no match list, no
        /// template is.
        /// </summary>
        private bool IsMatchTemplate(SquareFieldMatchTemplate _template)
        {
            var _matchInfoList = MatchInfoList;
            var _matchTemplateList = _matchInfoList == null ? null : _matchInfoList.TemplateList;
            if (_matchTemplateList == null)
            {
                return false;
            }
            var _contains = _matchTemplateList.Contains(_template);
            return _contains;
        }

        /// <summary>
        /// Scans a copy of the grid region by region. Each region is removed from the copy so it is
        /// examined once, and only regions at least as large as the smallest template are searched.
        /// Figures are found first and excluded from the fragment, so the match search with overlay
        /// sees only the chips left over. Results are appended to the caller's lists, and the
        /// method returns true when either list holds anything.
        /// </summary>
        private bool FindMatches(Chip[,] _chipArray, List<Figure> figureList, List<Figure> matchList)
        {
            var _figureInfoList = FigureInfoList;
            var _matchInfoList = MatchInfoList;
            var _figureTemplateList = _figureInfoList == null ? null : _figureInfoList.TemplateList;
            var _matchTemplateList = _matchInfoList == null ? null : _matchInfoList.TemplateList;
            var _minTemplateSize = GetMinTemplateSize(_figureTemplateList, _matchTemplateList);
            var _chipArrayColumnCount = _chipArray.GetLength(0);
            var _chipArrayRowCount = _chipArray.GetLength(1);
            var _chipArrayNew = new Chip[_chipArrayColumnCount, _chipArrayRowCount];
            Array.Copy(_chipArray, _chipArrayNew, _chipArrayColumnCount * _chipArrayRowCount);
            for (var _column = 0; _column < _chipArrayColumnCount; _column++)
            {
                for (var _row = 0; _row < _chipArrayRowCount; _row++)
                {
                    // The copy loses each region as it is found, so later cells of the same region
                    // produce no fragment.
                    var _isSquareFieldFragmentFound = TryFindSquareFieldFragment(_chipArrayNew, _column, _row, out SquareFieldFragment _squareFieldFragment);
                    if (_isSquareFieldFragmentFound)
                    {
                        ExcludeSquareFieldFragment(_chipArrayNew, _squareFieldFragment);
                        var _squareFieldFragmentChipCount = _squareFieldFragment.ChipCount;
                        if (_squareFieldFragmentChipCount >= _minTemplateSize)
                        {
                            List<Figure> _findFigureList = null;
                            var _foundFigures = _figureTemplateList != null
                                                && _figureTemplateList.Count > 0
                                                && FindFiguresInFragment(_squareFieldFragment, _figureTemplateList, false, out _findFigureList);
                            if (_foundFigures)
                            {
                                figureList.AddRange(_findFigureList);
                            }
                            var _foundMatches = _matchTemplateList != null
                                                && _matchTemplateList.Count > 0
                                                && FindFiguresInFragment(_squareFieldFragment, _matchTemplateList, true, out _findFigureList);
                            if (_foundMatches)
                            {
                                matchList.AddRange(_findFigureList);
                            }
                        }
                    }
                }
            }
            var _foundFigureCount = figureList.Count;
            var _foundMatchCount = matchList.Count;
            var _hasFigureOrMatch = _foundFigureCount > 0 || _foundMatchCount > 0;
            return _hasFigureOrMatch;
        }

        /// <summary>
        /// Uses the same region scan as FindMatches but returns at the first figure, or at the
        /// first match searched with overlay. The shuffle uses it to test arrangements.
        /// </summary>
        private bool HasMatch(Chip[,] _chipArray)
        {
            var _figureInfoList = FigureInfoList;
            var _matchInfoList = MatchInfoList;
            var _figureTemplateList = _figureInfoList == null ? null : _figureInfoList.TemplateList;
            var _matchTemplateList = _matchInfoList == null ? null : _matchInfoList.TemplateList;
            var _minTemplatesSize = GetMinTemplateSize(_figureTemplateList, _matchTemplateList);
            var _columnCount = _chipArray.GetLength(0);
            var _rowCount = _chipArray.GetLength(1);
            var _chipArrayCache = new Chip[_columnCount, _rowCount];
            Array.Copy(_chipArray, _chipArrayCache, _columnCount * _rowCount);
            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _foundSquareFieldFragment = TryFindSquareFieldFragment(_chipArrayCache, _column, _row, out SquareFieldFragment _squareFieldFragment);
                    if (_foundSquareFieldFragment)
                    {
                        ExcludeSquareFieldFragment(_chipArrayCache, _squareFieldFragment);
                        var _chipCount = _squareFieldFragment.ChipCount;
                        if (_chipCount >= _minTemplatesSize)
                        {
                            Figure _figure;
                            if ((_figureTemplateList != null && _figureTemplateList.Count > 0 && FindFigureInFragment(_squareFieldFragment, _figureTemplateList, false, out _figure))
                             || (_matchTemplateList != null && _matchTemplateList.Count > 0 && FindFigureInFragment(_squareFieldFragment, _matchTemplateList, true, out _figure)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
        #region Shuffle
        /// <summary>
        /// Refills SolutionList from the cache grid synchronously, then yields one frame.
        /// </summary>
        private IEnumerator DoFindSolutionsRoutine()
        {
            FindSolutions(ChipArray, SolutionList);
            yield return null;
        }

        /// <summary>
        /// Clears the list and refills it with every valid move. Each chip is tested against its
        /// right and upper neighbours, which covers every orthogonal pair exactly once. Returns
        /// whether any move exists.
        /// </summary>
        private bool FindSolutions(Chip[,] _chipArray, List<Solution> _solutionList)
        {
            _solutionList.Clear();
            var _columnCount = ColumnCount;
            var _rowCount = RowCount;
            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _chip = _chipArray[_column, _row];
                    if (_chip != null)
                    {
                        CheckSolutionByMovingRight(_chipArray, _chip, _column, _row, _solutionList);
                        CheckSolutionByMovingUp(_chipArray, _chip, _column, _row, _solutionList);
                    }
                }
            }
            var _count = _solutionList.Count;
            return _count > 0;
        }

        /// <summary>
        /// Runs the same tests as FindSolutions but records nothing and returns at the first move
        /// found.
        /// </summary>
        private bool HasSolution(Chip[,] _chipArray)
        {
            var _columnCount = ColumnCount;
            var _rowCount = RowCount;
            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _chip = _chipArray[_column, _row];
                    if (_chip != null)
                    {
                        var _checkRight = CheckSolutionByMovingRight(_chipArray, _chip, _column, _row);
                        if (_checkRight)
                        {
                            return true;
                        }
                        var _checkUp = CheckSolutionByMovingUp(_chipArray, _chip, _column, _row);
                        if (_checkUp)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A pair is a move if it has a combine entry. It is also a move if at least one chip can
        /// match, both can swap, their GroupIds differ, and swapping them creates a match. A
        /// solution is added only when a list is passed.
        /// </summary>
        private bool CheckSolutionByMovingRight(Chip[,] _chipArray, Chip _chip, int _column, int _row, List<Solution> _solutionList = null)
        {
            var _columnCount = ColumnCount;
            if (_columnCount > _column + 1)
            {
                var _chip1 = _chipArray[_column + 1, _row];
                if (_chip1 != null)
                {
                    var _chipsCanCombine = HasChipsCombine(_chip, _chip1);
                    var _chipsCanSwap = (_chip.CanMatch || _chip1.CanMatch) && (_chip.CanSwap && _chip1.CanSwap && _chip.GroupId != _chip1.GroupId) && HasSwapCreatesMatch(_chipArray, _chip, _chip1);
                    var _foundSolution = _chipsCanCombine || _chipsCanSwap;
                    if (_foundSolution && _solutionList != null)
                    {
                        var _solution = new Solution(_chip, _chip1);
                        _solutionList.Add(_solution);
                    }
                    return _foundSolution;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CheckSolutionByMovingRight, applied to the chip directly above.
        /// </summary>
        private bool CheckSolutionByMovingUp(Chip[,] _chipArray, Chip _chip, int _column, int _row, List<Solution> _solutionList = null)
        {
            var _rowCount = RowCount;
            if (_rowCount > _row + 1)
            {
                var _chip1 = _chipArray[_column, _row + 1];
                if (_chip1 != null)
                {
                    var _hasChipsCombine = HasChipsCombine(_chip, _chip1);
                    var _hasSwapCreatesMatch = (_chip.CanMatch || _chip1.CanMatch) && (_chip.CanSwap && _chip1.CanSwap && _chip.GroupId != _chip1.GroupId) && HasSwapCreatesMatch(_chipArray, _chip, _chip1);
                    var _foundSolution = _hasChipsCombine || _hasSwapCreatesMatch;
                    if (_foundSolution && _solutionList != null)
                    {
                        var _solution = new Solution(_chip, _chip1);
                        _solutionList.Add(_solution);
                    }
                    return _foundSolution;
                }
            }
            return false;
        }

        private int BackgroundRenderingLayer
        {
            get
            {
                return m_backgroundRenderingLayer;
            }
        }

        /// <summary>
        /// Waits until the end of the frame, then lays out cell and border objects for every grid
        /// position. Each started routine has no yield before it ends, so StartCoroutine runs it to
        /// completion and every object exists when this routine finishes.
        /// </summary>
        private IEnumerator DoSetBordersRoutine(Transform _container)
        {
            yield return new WaitForEndOfFrame();
            var _columnCount = ColumnCount;
            var _rowCount = RowCount;

            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    StartCoroutine(DoSelectCellSpriteRourine(_column, _row, _container));
                }
            }
        }

        /// <summary>
        /// Renders the background layer into a texture and shows it as a sprite. The area is the
        /// grid plus one border cell on each side: 9 by 9 at 100 pixels per unit gives 11 by 11
        /// units, an 1100 by 1100 texture and an orthographic size of 5.5. A temporary camera
        /// clears to transparent and sees only the background layer. After the frame ends, its
        /// pixels are copied into the sprite's texture.
        /// </summary>
        private IEnumerator DoRenderBackgroundRoutine(float _pixelsPerUnit)
        {
            var _pixelsPerUnit0 = _pixelsPerUnit;
            var _sizeInUnits = new Vector2(ColumnCount + 2, RowCount + 2);
            var _sizeInPixels = _sizeInUnits * _pixelsPerUnit;
            var _width = Mathf.CeilToInt(_sizeInPixels.x);
            var _height = Mathf.CeilToInt(_sizeInPixels.y);
            var _renderTexture = RenderTexture.GetTemporary(_width, _height, 0, RenderTextureFormat.ARGB32);

            var _gameObject = new GameObject("TempCamera");
            var _camera = _gameObject.AddComponent<Camera>();
            _camera.backgroundColor = Color.clear;
            _camera.clearFlags = CameraClearFlags.SolidColor;
            _camera.cullingMask = 1 << BackgroundRenderingLayer;
            _camera.orthographic = true;
            _camera.orthographicSize = _sizeInUnits.y * 0.5f;
            _camera.targetTexture = _renderTexture;
            var _transform = _camera.transform;
            _transform.SetParent(transform, false);
            // The camera sits 10 units back from the field along -z, facing the layout along its
            // default forward direction.
            _transform.position = transform.position + Vector3.back * 10f;

            yield return new WaitForEndOfFrame();

            var _texture = new Texture2D(_renderTexture.width, _renderTexture.height, TextureFormat.ARGB32, false);
            var _rect = new Rect(0f, 0f, _renderTexture.width, _renderTexture.height);
            // The sprite is created before the pixels are read. It shows the texture's contents
            // once Apply has run below.
            var _sprite = Sprite.Create(_texture, _rect, Vector2.one * 0.5f, _pixelsPerUnit0);
            var _activeRenderTexture = RenderTexture.active;
            var _renderer = GetSpriteRenderer(0);

            if (_renderer != null)
            {
                _renderer.sprite = _sprite;
            }
            // ReadPixels copies from the active render texture. The previous active texture is
            // restored afterwards, and the temporary one is released.
            RenderTexture.active = _renderTexture;
            _texture.ReadPixels(_rect, 0, 0);
            _texture.Apply();
            RenderTexture.active = _activeRenderTexture;
            RenderTexture.ReleaseTemporary(_renderTexture);
            Destroy(_gameObject);
        }

        /// <summary>
        /// Builds the background from a temporary container of cell and border objects. The first
        /// sprite's pixels per unit sets the render scale. The container is then destroyed, the
        /// field is fitted to its UI rect, and the field creation animation plays.
        /// </summary>
        private IEnumerator DoGenerateBackgroundRoutine()
        {
            var _gameObject = new GameObject("Container");
            var _transform = _gameObject.transform;
            _transform.SetParent(transform, false);
            yield return DoSetBordersRoutine(_transform);
            var _sprite = GetNonNullSprite(_transform);
            float _pixelsPerUnit = _sprite.pixelsPerUnit;
            yield return DoRenderBackgroundRoutine(_pixelsPerUnit);
            Destroy(_gameObject);
            yield return StartCoroutine(UpdatePosition());
            UpdateScale();
            DoAnimationFieldCreate(0f);
        }

        /// <summary>
        /// For an existing slot, places a checkerboard cell. Slots on the outer columns and rows
        /// also get border objects one step outside the grid, plus corner pieces at the diagonal
        /// outside positions where the neighbour along the edge is missing. A grid position without
        /// a slot gets a border object of its own, whose look SetBorder works out from its
        /// neighbours.
        /// </summary>
        private IEnumerator DoSelectCellSpriteRourine(int _column, int _row, Transform _container)
        {
            var _slot = GetSlot(_column, _row);
            if (_slot != null)
            {
                CreateCellObject(_column, _row, _container);
                if (_column == 0)
                {
                    CreateBorderObject(-1, _row, _container);
                    // Corner below the edge when this is the bottom row or the slot below is
                    // missing.
                    if (_row == 0 || GetSlot(_column, _row - 1) == null)
                    {
                        CreateBorderObject(-1, _row - 1, _container);
                    }
                    // && binds tighter than ||, so this reads: at the top row, or both the next
                    // slot and the one after it are missing.
                    if (_row == RowCount - 1 || GetSlot(_column, _row + 1) == null && GetSlot(_column, _row + 2) == null)
                    {
                        CreateBorderObject(-1, _row + 1, _container);
                    }
                }
                else if (_column == ColumnCount - 1)
                {
                    CreateBorderObject(ColumnCount, _row, _container);
                    if (_row == 0 || GetSlot(_column, _row - 1) == null)
                    {
                        CreateBorderObject(ColumnCount, _row - 1, _container);
                    }
                    if (_row == RowCount - 1 || GetSlot(_column, _row + 1) == null && GetSlot(_column, _row + 2) == null)
                    {
                        CreateBorderObject(ColumnCount, _row + 1, _container);
                    }
                }
                if (_row == 0)
                {
                    CreateBorderObject(_column, -1, _container);
                    if (_column == 0 || GetSlot(_column - 1, _row) == null)
                    {
                        CreateBorderObject(_column - 1, -1, _container);
                    }
                    if (_column == ColumnCount - 1 || GetSlot(_column + 1, _row) == null && GetSlot(_column + 2, _row) == null)
                    {
                        CreateBorderObject(_column + 1, -1, _container);
                    }
                }
                else if (_row == RowCount - 1)
                {
                    CreateBorderObject(_column, RowCount, _container);
                    if (_column == 0 || GetSlot(_column - 1, _row) == null)
                    {
                        CreateBorderObject(_column - 1, RowCount, _container);
                    }
                    if (_column == ColumnCount - 1 || GetSlot(_column + 1, _row) == null && GetSlot(_column + 2, _row) == null)
                    {
                        CreateBorderObject(_column + 1, RowCount, _container);
                    }
                }
                yield break;
            }
            // A position without a slot is drawn as a border piece, so holes inside the grid get
            // edges too.
            CreateBorderObject(_column, _row, _container);
        }

        /// <summary>
        /// Returns the first non-null sprite among renderers under the container, skipping any on
        /// the field's own transform.
        /// </summary>
        private Sprite GetNonNullSprite(Transform _container)
        {
            var _rendererList = _container.GetComponentsInChildren<SpriteRenderer>();
            foreach (var _renderer in _rendererList)
            {
                if (_renderer.transform == transform)
                {
                    continue;
                }
                var _sprite = _renderer.sprite;
                if (_sprite != null)
                {
                    return _sprite;
                }
            }
            return null;
        }

        /// <summary>
        /// Waits a frame, then moves the field to the centre of the field mark rect. The centre is
        /// the midpoint of the rect's bottom-left and top-right world corners, and z becomes 0
        /// through the Vector2 conversion.
        /// </summary>
        private IEnumerator UpdatePosition()
        {
            yield return null;
            RectTransform rectTransform = FieldMarkRectTransform;
            var worldCornerArray = new Vector3[4];
            rectTransform.GetWorldCorners(worldCornerArray);
            Vector2 rectCenter = worldCornerArray[0] + worldCornerArray[2];
            Vector2 position = rectCenter * 0.5f;
            transform.position = position;
        }

        /// <summary>
        /// Fits the larger grid side, plus one border on each side, into the smaller side of the
        /// field area, clamped to MinScale and MaxScale. Example: 9 by 7 with BorderSize 1 gives 11
        /// units, and an area 5.5 world units wide gives scale 0.5 before clamping.
        /// </summary>
        private void UpdateScale()
        {
            var _columnRowMax = Mathf.Max(ColumnCount, RowCount);
            var _size = _columnRowMax + BorderSize * 2f;
            var _fieldAreaMinimalSize = GetFieldAreaMinimalSize();
            var _scaleValue = _fieldAreaMinimalSize / _size;
            _scaleValue = Mathf.Clamp(_scaleValue, MinScale, MaxScale);
            transform.localScale = new Vector3(_scaleValue, _scaleValue, _scaleValue);
        }

        /// <summary>
        /// The smaller of the rect's width and height, in world units.
        /// </summary>
        private float GetFieldAreaMinimalSize()
        {
            Vector3 worldScale = FieldMarkRectTransform.lossyScale;
            Rect rect = FieldMarkRectTransform.rect;
            var result = Mathf.Min(rect.width * worldScale.x, rect.height * worldScale.y);
            return result;
        }
        #endregion
        #region Border
        /// <summary>
        /// Picks the border sprite for a position from its four orthogonal neighbours; _slotCenter
        /// is the slot one column to the left. Four missing sides leave no sprite, only corner
        /// pieces toward diagonal slots, and four present sides use sprite 6. One side uses sprite
        /// 2, two adjacent sides sprite 4, two opposite sides sprite 7, and three sides sprite 5.
        /// Flips or 90-degree rotations turn each one toward the present sides.
        /// </summary>
        private void SetBorder(SpriteRenderer _renderer, Transform _transform, int _column, int _row)
        {
            // Order 1 draws borders above the cell sprites, which keep the default order of 0.
            _renderer.sortingOrder = 1;
            var _slotCenter = GetSlot(_column - 1, _row);
            var _slotRight = GetSlot(_column + 1, _row);
            var _slotUp = GetSlot(_column, _row + 1);
            var _slotDown = GetSlot(_column, _row - 1);
            var _slotUpLeft = GetSlot(_column - 1, _row + 1);
            var _slotUpRight = GetSlot(_column + 1, _row + 1);
            var _slotDownLeft = GetSlot(_column - 1, _row - 1);
            var _slotDownRight = GetSlot(_column + 1, _row - 1);
            if (_slotCenter == null && _slotRight == null && _slotUp == null && _slotDown == null)
            {
                _renderer.sprite = null;
                if (_slotDownRight != null)
                {
                    AddBottomRightBorderCorner(_renderer);
                }
                if (_slotDownLeft != null)
                {
                    AddBottomLeftBorderCorner(_renderer);
                }
                if (_slotUpLeft != null)
                {
                    AddTopLeftBorderCorner(_renderer);
                }
                if (_slotUpRight != null)
                {
                    AddTopRightBorderCorner(_renderer);
                }
            }
            else if (_slotCenter != null && _slotRight != null && _slotUp != null && _slotDown != null)
            {
                _renderer.sprite = GetSprite(6);
            }
            else if (_slotCenter == null && _slotRight != null && _slotUp == null && _slotDown == null)
            {
                if (_slotDownLeft != null)
                {
                    AddBottomLeftBorderCorner(_renderer);
                }
                if (_slotUpLeft != null)
                {
                    AddTopLeftBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(2);
            }
            else if (_slotCenter != null && _slotRight == null && _slotUp == null && _slotDown == null)
            {
                // Corner pieces are cloned before this renderer's own flip or rotation is set, so
                // the clones do not inherit them.
                if (_slotDownRight != null)
                {
                    AddBottomRightBorderCorner(_renderer);
                }
                if (_slotUpRight != null)
                {
                    AddTopRightBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(2);
                _renderer.flipX = true;
            }
            else if (_slotCenter == null && _slotRight == null && _slotUp != null && _slotDown == null)
            {
                if (_slotDownRight != null)
                {
                    AddBottomRightBorderCorner(_renderer);
                }
                if (_slotDownLeft != null)
                {
                    AddBottomLeftBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(2);
                _transform.Rotate(0f, 0f, 90f);
            }
            else if (_slotCenter == null && _slotRight == null && _slotUp == null && _slotDown != null)
            {
                if (_slotUpRight != null)
                {
                    AddTopRightBorderCorner(_renderer);
                }
                if (_slotUpLeft != null)
                {
                    AddTopLeftBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(2);
                _transform.Rotate(0f, 0f, -90f);
            }
            else if (_slotCenter == null && _slotRight != null && _slotUp != null && _slotDown == null)
            {
                if (_slotDownLeft != null)
                {
                    AddBottomLeftBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(4);
                _renderer.flipY = true;
            }
            else if (_slotCenter != null && _slotRight == null && _slotUp != null && _slotDown == null)
            {
                if (_slotDownRight != null)
                {
                    AddBottomRightBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(4);
                _renderer.flipX = true;
                _renderer.flipY = true;
            }
            else if (_slotCenter == null && _slotRight != null && _slotUp == null && _slotDown != null)
            {
                if (_slotUpLeft != null)
                {
                    AddTopLeftBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(4);
            }
            else if (_slotCenter != null && _slotRight == null && _slotUp == null && _slotDown != null)
            {
                if (_slotUpRight != null)
                {
                    AddTopRightBorderCorner(_renderer);
                }
                _renderer.sprite = GetSprite(4);
                _renderer.flipX = true;
            }
            else if (_slotCenter != null && _slotRight != null && _slotUp == null && _slotDown == null)
            {
                _renderer.sprite = GetSprite(7);
            }
            else if (_slotCenter == null && _slotRight == null && _slotUp != null && _slotDown != null)
            {
                _renderer.sprite = GetSprite(7);
                _transform.Rotate(0f, 0f, 90f);
            }
            else if (_slotCenter != null && _slotRight != null && _slotUp == null && _slotDown != null)
            {
                _renderer.sprite = GetSprite(5);
            }
            else if (_slotCenter != null && _slotRight != null && _slotUp != null && _slotDown == null)
            {
                _renderer.sprite = GetSprite(5);
                _renderer.flipY = true;
            }
            else if (_slotCenter == null && _slotRight != null && _slotUp != null && _slotDown != null)
            {
                _renderer.sprite = GetSprite(5);
                _transform.Rotate(0f, 0f, 90f);
            }
            else if (_slotCenter != null && _slotRight == null && _slotUp != null && _slotDown != null)
            {
                _renderer.sprite = GetSprite(5);
                _transform.Rotate(0f, 0f, -90f);
            }
        }

        /// <summary>
        /// Each corner is a clone with sprite 3. Bottom-right is drawn unflipped; the other corners
        /// mirror it with flipX for left and flipY for top.
        /// </summary>
        private void AddBottomRightBorderCorner(SpriteRenderer _renderer)
        {
            var _clone = Duplicate(_renderer);
            _clone.sprite = GetSprite(3);
        }

        private void AddBottomLeftBorderCorner(SpriteRenderer _renderer)
        {
            var _clone = Duplicate(_renderer);
            _clone.sprite = GetSprite(3);
            _clone.flipX = true;
        }

        private void AddTopLeftBorderCorner(SpriteRenderer _renderer)
        {
            var _clone = Duplicate(_renderer);
            _clone.sprite = GetSprite(3);
            _clone.flipX = true;
            _clone.flipY = true;
        }

        private void AddTopRightBorderCorner(SpriteRenderer _renderer)
        {
            var _clone = Duplicate(_renderer);
            _clone.sprite = GetSprite(3);
            _clone.flipY = true;
        }

        /// <summary>
        /// Clones the renderer and places the copy at the same local position under the same
        /// parent.
        /// </summary>
        private SpriteRenderer Duplicate(SpriteRenderer _renderer)
        {
            var _clone = Instantiate(_renderer);
            var _cloneTransform = _clone.transform;
            var _rendererTransform = _renderer.transform;
            _cloneTransform.SetParent(_rendererTransform.parent);
            _cloneTransform.localPosition = _rendererTransform.localPosition;
            return _clone;
        }

        /// <summary>
        /// Set up like a border object, but given the checkerboard cell sprite instead of a border
        /// piece.
        /// </summary>
        private void CreateCellObject(int _column, int _row, Transform _container)
        {
            var _gameObject = new GameObject("BorderObject");
            _gameObject.layer = BackgroundRenderingLayer;
            var _renderer = _gameObject.AddComponent<SpriteRenderer>();
            var _transform = _gameObject.transform;
            SetPosition(_transform, _container, _column, _row);
            _renderer.sprite = GetChessOrderSprite(_column, _row);
        }

        private void CreateBorderObject(int _column, int _row, Transform _container)
        {
            var _gameObject = new GameObject("BorderObject");
            _gameObject.layer = BackgroundRenderingLayer;
            var _renderer = _gameObject.AddComponent<SpriteRenderer>();
            var _transform = _gameObject.transform;
            SetPosition(_transform, _container, _column, _row);
            SetBorder(_renderer, _transform, _column, _row);
        }

        /// <summary>
        /// Alternates by parity: (2,3) sums to 5, which is odd, so it gets sprite 1.
        /// </summary>
        private Sprite GetChessOrderSprite(int _column, int _row)
        {
            if ((_column + _row) % 2 == 0)
            {
                return GetSprite(0);
            }
            return GetSprite(1);
        }

        /// <summary>
        /// Centres the grid on the container: local x = column - (ColumnCount - 1) / 2, and
        /// likewise for rows. With 9 columns, column 0 sits at -4, column 8 at +4, and border
        /// column -1 at -5.
        /// </summary>
        private void SetPosition(Transform _transform, Transform _container, int _column, int _row)
        {
            var _fieldSize = new Vector3(ColumnCount - 1, RowCount - 1);
            var _cellPosition = new Vector3(_column, _row);
            var _fieldOffset = 0.5f * _fieldSize;
            _transform.SetParent(_container);
            _transform.localPosition = _cellPosition - _fieldOffset;
        }
        #endregion

        #region Generation
        /// <summary>
        /// Created on first read.
        /// </summary>
        private Dictionary<Slot, string> LastGeneratedChipDictionary
        {
            get
            {
                if (m_lastGeneratedChipDictionary == null)
                {
                    m_lastGeneratedChipDictionary = new Dictionary<Slot, string>();
                }
                return m_lastGeneratedChipDictionary;
            }
        }

        /// <summary>
        /// Chooses the id for a generated chip. With a SeedRandom it makes a pseudo-random pick
        /// from that seed. Otherwise, with unique generation on, it makes a weighted pick that
        /// skips the id this slot produced last when more than one id exists, then records the
        /// result. Otherwise it picks uniformly.
        /// </summary>
        private YieldInstruction DoChipCreateRandom(Slot _slot, AnimationChipCreateDelegate _animationDelegate = null, float _delay = 0f)
        {
            string _chipId = null;
            var _seedRandom = SeedRandom;
            if (_seedRandom != null)
            {
                _chipId = AvailableChipIdArray.GetPseudoRandomElement(SeedRandom);
            }
            else
            {
                var _uniqueChipGeneration = UniqueChipGeneration;
                if (_uniqueChipGeneration)
                {
                    var _chipIdList = new List<string>(AvailableChipIdArray);
                    if (_chipIdList.Count > 1)
                    {
                        ExcludeLastGeneratedBySlot(_slot, _chipIdList);
                    }
                    _chipId = GetChipIdByUsingProbability(_chipIdList);
                    LastGeneratedChipDictionary[_slot] = _chipId;
                }
                else
                {
                    _chipId = AvailableChipIdArray.GetRandomElement();
                }
            }

            return DoChipCreate(_slot, _chipId, EChipCreateType.GENERATION, _animationDelegate, _delay);
        }

        /// <summary>
        /// Roulette pick weighted by each id's probability. Example: ids A, B, C with weights 1, 2,
        /// 1 and a draw of 2.5 out of 4. A's weight of 1 is below 2.5, leaving 1.5, and B's 2
        /// covers that, so B is chosen. Any remainder falls to the last id, which is also returned
        /// directly when it is the only one.
        /// </summary>
        private string GetChipIdByUsingProbability(List<string> _chipAssetIdList)
        {
            if (_chipAssetIdList.Count == 1)
            {
                return _chipAssetIdList[0];
            }

            var _entireGenerationProbability = 0f;
            for (var _chipIndex = 0; _chipIndex < _chipAssetIdList.Count; _chipIndex++)
            {
                var _chipId = _chipAssetIdList[_chipIndex];
                var _probability = GetProbability(_chipId);
                _entireGenerationProbability += _probability;
            }

            // The draw is uniform between 0 and the summed weight of the remaining ids.
            var _random = Framework.Utility.GetRandomSingle(0f, _entireGenerationProbability);

            for (var _chipIndex = 0; _chipIndex < _chipAssetIdList.Count - 1; _chipIndex++)
            {
                var _chipId = _chipAssetIdList[_chipIndex];
                var _chipProbabilityMin = GetProbability(_chipId);
                if (_chipProbabilityMin >= _random)
                {
                    return _chipId;
                }
                else
                {
                    _random -= _chipProbabilityMin;
                }
            }

            return _chipAssetIdList[_chipAssetIdList.Count - 1];
        }

        /// <summary>
        /// The weight is read from ChipGenerationProbabilityArray at the id's index in
        /// AvailableChipIdArray. An id not found there weighs 0.
        /// </summary>
        private float GetProbability(string _chipAssetId)
        {
            var _count = AvailableChipIdArray.Length;
            for (var _index = 0; _index < _count; _index++)
            {
                var _assetId = AvailableChipIdArray[_index];
                if (_assetId == _chipAssetId)
                {
                    var _probabilityAtIdex = ChipGenerationProbabilityArray[_index];
                    return _probabilityAtIdex;
                }
            }
            return 0f;
        }

        private void ExcludeLastGeneratedBySlot(Slot _slot, List<string> _chipAssetIdList)
        {
            var lastGenerateChipId = (string)null;
            if (LastGeneratedChipDictionary.TryGetValue(_slot, out lastGenerateChipId))
            {
                _chipAssetIdList.Remove(lastGenerateChipId);
            }
        }
        #endregion

        #region Shuffle

        /// <summary>
        /// Keeps the chip locked while its inward tween runs.
        /// </summary>
        private IEnumerator DoCommandShuffleBeginRoutine(Chip _chip, int _column, int _row)
        {
            var chipLock = _chip;
            using (AutoLocker.Create(chipLock))
            {
                yield return DoShuffleInTween(_chip, _column, _row);
            }
        }

        /// <summary>
        /// Keeps the chip locked while its outward tween runs.
        /// </summary>
        private IEnumerator DoCommandShuffleEndRoutine(Chip _chip, int _column, int _row)
        {
            var chipLock = _chip;
            using (AutoLocker.Create(chipLock))
            {
                yield return DoShuffleOutTween(_chip, _column, _row);
            }
        }

        /// <summary>
        /// Shows the no-moves effect, if there is one, and waits for it to finish plus one second.
        /// Then, under a field lock, it spirals every chip into the field centre and rearranges a
        /// copy of the grid, writing it back to the slots. Last, it spirals the chips out to their
        /// new cells, waiting for all tweens at each stage.
        /// </summary>
        private IEnumerator DoShuffleRoutine()
        {
            TextAnimatorEffect effect = CreateNoMovesLeftEffect();
            if (effect != null)
            {
                effect.Play();
                yield return new WaitWhile(() => !effect.IsFinished);
                yield return new WaitForSeconds(1f);
            }

            var _audioServiceProvider = AudioServiceProvider;
            var shuffleAudioClipInfo = ShuffleAudioClipInfo;
            _audioServiceProvider.PlayEffect(shuffleAudioClipInfo);

            using (AutoLocker.Create(this))
            {
                var _chipArray = ChipArray;
                var _columnCount = ColumnCount;
                var _rowCount = RowCount;
                using (var instructionList = AutoList<YieldInstruction>.Create())
                {
                    for (var _column = 0; _column < _columnCount; _column++)
                    {
                        for (var _row = 0; _row < _rowCount; _row++)
                        {
                            var _chip = _chipArray[_column, _row];
                            if (_chip != null)
                            {
                                // All inward tweens start at once, and the wait after the loop
                                // covers them together.
                                var coroutine = StartCoroutine(DoCommandShuffleBeginRoutine(_chip, _column, _row));
                                instructionList.Add(coroutine);
                            }
                        }
                    }
                    yield return this.DoWait(instructionList);
                }
                // The outward loop indexes this rearranged copy, so each chip's path is built for
                // the cell it now occupies.
                var _chipCacheArray = new Chip[_columnCount, _rowCount];
                Array.Copy(_chipArray, _chipCacheArray, _columnCount * _rowCount);

                yield return ShuffleRoutine(_chipCacheArray, _columnCount, _rowCount);

                using (var instructionList = AutoList<YieldInstruction>.Create())
                {
                    for (var _column = 0; _column < _columnCount; _column++)
                    {
                        for (var _row = 0; _row < _rowCount; _row++)
                        {
                            var _chip = _chipCacheArray[_column, _row];
                            if (_chip != null)
                            {
                                var coroutine = StartCoroutine(DoCommandShuffleEndRoutine(_chip, _column, _row));
                                instructionList.Add(coroutine);
                            }
                        }
                    }
                    yield return this.DoWait(instructionList);
                }
            }
        }

        /// <summary>
        /// Runs up to three passes of random swaps on the copy. A swap needs different columns,
        /// different rows and two repositionable chips. After each pass, up to
        /// COUNT_OF_REMOVE_ATTEMPTS rounds of RemoveAllMatch run. Passes stop early once the grid
        /// has no match and a solution exists, with one frame yielded between passes. The final
        /// arrangement is written back even if no pass succeeded.
        /// </summary>
        private IEnumerator ShuffleRoutine(Chip[,] chipCacheArray, int columnCount, int rowCount)
        {
            for (var _shuffleStep = 0; _shuffleStep < 3; _shuffleStep++)
            {
                for (var _swapIndex = 0; _swapIndex < COUNT_OF_SWAPS; _swapIndex++)
                {
                    var _index0Column = UnityEngine.Random.Range(0, columnCount);
                    var _index1Column = UnityEngine.Random.Range(0, columnCount);
                    if (_index0Column == _index1Column)
                    {
                        continue;
                    }

                    var _index0Row = UnityEngine.Random.Range(0, rowCount);
                    var _index1Row = UnityEngine.Random.Range(0, rowCount);
                    if (_index0Row == _index1Row)
                    {
                        continue;
                    }
                    var _chip0 = chipCacheArray[_index0Column, _index0Row];
                    if (_chip0 == null || !_chip0.CanReposition)
                    {
                        continue;
                    }

                    var _chip1 = chipCacheArray[_index1Column, _index1Row];
                    if (_chip1 == null || !_chip1.CanReposition)
                    {
                        continue;
                    }

                    chipCacheArray[_index0Column, _index0Row] = _chip1;
                    chipCacheArray[_index1Column, _index1Row] = _chip0;
                }

                var _hasMatch = HasMatch(chipCacheArray);

                for (var _removeAttemptIndex = 0; _hasMatch && _removeAttemptIndex < COUNT_OF_REMOVE_ATTEMPTS; _removeAttemptIndex++)
                {
                    RemoveAllMatch(chipCacheArray);
                    _hasMatch = HasMatch(chipCacheArray);
                }

                if (!_hasMatch && HasSolution(chipCacheArray))
                {
                    break;
                }

                yield return null;
            }

            for (var _column = 0; _column < columnCount; _column++)
            {
                for (var _row = 0; _row < rowCount; _row++)
                {
                    var _slot = GetSlot(_column, _row);
                    var _chip = chipCacheArray[_column, _row];
                    if (_slot != null && _chip != null)
                    {
                        // SetParent keeps the world position here, so each chip stays where it was
                        // when reparented, which is where the outward tween begins.
                        _chip.Slot = _slot;
                        _chip.transform.SetParent(_slot.transform);
                        _slot.Chip = _chip;
                    }
                }
            }
        }

        /// <summary>
        /// For each repositionable chip that is part of a match, searches the whole grid for a
        /// repositionable partner to exchange with. The swap is kept when the chip's old position
        /// no longer matches and the partner's new position either does not match or the partner
        /// was matching already; otherwise it is undone. At most one swap is kept per chip.
        /// </summary>
        private void RemoveAllMatch(Chip[,] _chipArray)
        {
            var _columnCount = _chipArray.GetLength(0);
            var _rowCount = _chipArray.GetLength(1);

            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _chip = _chipArray[_column, _row];
                    if (_chip == null || !_chip.CanReposition)
                    {
                        continue;
                    }

                    if (!IsPartOfMatch(_chipArray, _column, _row))
                    {
                        continue;
                    }

                    var _swapFound = false;
                    for (var _columnOffset = 0; !_swapFound && _columnOffset < _columnCount; _columnOffset++)
                    {
                        for (var _rowOffset = 0; !_swapFound && _rowOffset < _rowCount; _rowOffset++)
                        {
                            if (_column == _columnOffset && _row == _rowOffset)
                            {
                                continue;
                            }
                            var _chip2 = _chipArray[_columnOffset, _rowOffset];
                            if (_chip2 == null || !_chip2.CanReposition)
                            {
                                continue;
                            }

                            // The partner's match state is taken before the exchange, so a partner
                            // that was already matching may end up matching in its new place.
                            var _chip2IsPartOfMatch = IsPartOfMatch(_chipArray, _columnOffset, _rowOffset);
                            _chipArray[_column, _row] = _chip2;
                            _chipArray[_columnOffset, _rowOffset] = _chip;

                            // cancel swap check
                            if (IsPartOfMatch(_chipArray, _column, _row))
                            {
                                _chipArray[_column, _row] = _chip;
                                _chipArray[_columnOffset, _rowOffset] = _chip2;
                            }
                            else
                            {
                                if (_chip2IsPartOfMatch || !IsPartOfMatch(_chipArray, _columnOffset, _rowOffset))
                                {
                                    _swapFound = true;
                                }
                                else
                                {
                                    _chipArray[_column, _row] = _chip;
                                    _chipArray[_columnOffset, _rowOffset] = _chip2;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the inward spiral tween for the chip at a cell, building and caching the path on
        /// first use. The path makes one clockwise turn, -360 degrees from the chip's current angle
        /// around the field centre, while the radius shrinks linearly. Point i lies at t = (i + 1)
        /// / 15 with radius (1 - t) times the start distance, and the last point is the centre.
        /// Cached paths keep the positions from their first use.
        /// </summary>
        public YieldInstruction DoShuffleInTween(Chip _chip, int column, int row)
        {
            var columnCount = ColumnCount;
            var rowCount = RowCount;

            // The cache array is replaced whenever the grid size differs from its dimensions.
            if (shuffleInPatch == null || shuffleInPatch.GetLength(0) != columnCount || shuffleInPatch.GetLength(1) != rowCount)
            {
                shuffleInPatch = new Vector3[columnCount, rowCount][];
            }

            var path = shuffleInPatch[column, row];
            if (path == null)
            {
                path = new Vector3[SHUFFLE_PATH_POINTS_NUMBER];
                shuffleInPatch[column, row] = path;

                var chipTransform = _chip.transform;
                var fieldPosition = transform.position;
                var replacePosition = chipTransform.position;

                var startAngle = GetRotateAngle(Vector3.right, replacePosition - fieldPosition);
                var deltaAngle = -360.0f;
                var radius = Vector3.Distance(replacePosition, fieldPosition);

                var step = 1.0f / path.Length;
                var t = step;

                for (var i = 0; i < path.Length - 1; ++i)
                {
                    path[i] = fieldPosition + PolarCoordToPosition(radius * (1.0f - t), (startAngle + deltaAngle * t) * Mathf.Deg2Rad);
                    t += step;
                }

                path[path.Length - 1] = fieldPosition;
            }

            var operation = _chip.DoAnimationChipShuffleBegin(path);
            return operation;
        }

        /// <summary>
        /// Returns the outward spiral tween for the chip that now occupies a cell. The target is
        /// the field position plus the chip's negated local offset, scaled by the field's local
        /// scale. When the chip sits at the field centre under its new slot, that is the slot's
        /// position. Points use radius t times the distance from the chip to the target and make
        /// one clockwise turn, ending exactly at the target.
        /// </summary>
        public YieldInstruction DoShuffleOutTween(Chip _chip, int column, int row)
        {
            var columnCount = ColumnCount;
            var rowCount = RowCount;

            if (shuffleOutPatch == null || shuffleOutPatch.GetLength(0) != columnCount || shuffleOutPatch.GetLength(1) != rowCount)
            {
                shuffleOutPatch = new Vector3[columnCount, rowCount][];
            }

            var path = shuffleOutPatch[column, row];
            if (path == null)
            {
                path = new Vector3[SHUFFLE_PATH_POINTS_NUMBER];
                shuffleOutPatch[column, row] = path;

                var chipTransform = _chip.transform;
                var fieldPosition = transform.position;
                var replacePosition = -chipTransform.localPosition;
                replacePosition.Scale(transform.localScale);
                replacePosition += fieldPosition;

                var startAngle = GetRotateAngle(Vector3.right, replacePosition - fieldPosition);
                var deltaAngle = -360.0f;
                var radius = Vector3.Distance(replacePosition, chipTransform.position);

                var step = 1.0f / path.Length;
                var t = step;

                for (var i = 0; i < path.Length - 1; ++i)
                {
                    path[i] = fieldPosition + PolarCoordToPosition(radius * t, (deltaAngle * t + startAngle) * Mathf.Deg2Rad);
                    t += step;
                }

                path[path.Length - 1] = replacePosition;
            }

            var operation = _chip.DoAnimationChipShuffleEnd(path);
            return operation;
        }


        /// <summary>
        /// Synchronous version of ShuffleRoutine used by DoFillRoutine. It writes the result back
        /// with SetParent(..., false), which keeps each chip's local position rather than its world
        /// position.
        /// </summary>
        private void Shuffle(Chip[,] _chipCacheArray, int _columnCount, int _rowCount)
        {
            for (var _shuffleStep = 0; _shuffleStep < 3; _shuffleStep++)
            {
                for (var _swapIndex = 0; _swapIndex < COUNT_OF_SWAPS; _swapIndex++)
                {
                    var _index0Column = UnityEngine.Random.Range(0, _columnCount);
                    var _index1Column = UnityEngine.Random.Range(0, _columnCount);
                    if (_index0Column == _index1Column)
                    {
                        continue;
                    }

                    var _index0Row = UnityEngine.Random.Range(0, _rowCount);
                    var _index1Row = UnityEngine.Random.Range(0, _rowCount);
                    if (_index0Row == _index1Row)
                    {
                        continue;
                    }
                    var _chip0 = _chipCacheArray[_index0Column, _index0Row];
                    if (_chip0 == null || !_chip0.CanReposition)
                    {
                        continue;
                    }

                    var _chip1 = _chipCacheArray[_index1Column, _index1Row];
                    if (_chip1 == null || !_chip1.CanReposition)
                    {
                        continue;
                    }

                    _chipCacheArray[_index0Column, _index0Row] = _chip1;
                    _chipCacheArray[_index1Column, _index1Row] = _chip0;
                }

                var _hasMatch = HasMatch(_chipCacheArray);

                for (var _removeAttemptIndex = 0; _hasMatch && _removeAttemptIndex < COUNT_OF_REMOVE_ATTEMPTS; _removeAttemptIndex++)
                {
                    RemoveAllMatch(_chipCacheArray);
                    _hasMatch = HasMatch(_chipCacheArray);
                }

                if (!_hasMatch && HasSolution(_chipCacheArray))
                {
                    break;
                }
            }

            for (var _column = 0; _column < _columnCount; _column++)
            {
                for (var _row = 0; _row < _rowCount; _row++)
                {
                    var _slot = GetSlot(_column, _row);
                    var _chip = _chipCacheArray[_column, _row];
                    if (_slot != null && _chip != null)
                    {
                        _chip.Slot = _slot;
                        _chip.transform.SetParent(_slot.transform, false);
                        _slot.Chip = _chip;
                    }
                }
            }
        }

        /// <summary>
        /// Signed angle around z from one direction to another. ToAngleAxis gives a positive angle
        /// and an axis, and the axis z (+1 or -1 for vectors in the xy plane) supplies the sign.
        /// Right to up gives 90, and right to down gives -90. When the axis z is 0, the angle is
        /// returned without a sign.
        /// </summary>
        private float GetRotateAngle(Vector3 _fromDirection, Vector3 _toDirection)
        {
            var rotation = Quaternion.FromToRotation(_fromDirection, _toDirection);
            float angle;
            Vector3 axis;
            rotation.ToAngleAxis(out angle, out axis);
            angle *= (axis.z == 0f ? 1f : axis.z);
            return angle;
        }

        /// <summary>
        /// The angle is in radians, and z is always 0.
        /// </summary>
        private Vector3 PolarCoordToPosition(float _radius, float _angle)
        {
            return new Vector3(_radius * Mathf.Cos(_angle), _radius * Mathf.Sin(_angle));
        }

        #endregion

        #region Update

        /// <summary>
        /// The field's main loop, one tick every 0.2 s. A tick fills if NeedFill, shuffles if
        /// NeedShuffle, then settles the board while NeedUpdate and requests a solution search. A
        /// hint is shown after the hint timer if a solution exists. IsFieldStable is false from the
        /// start of a tick until the settle stage ends.
        /// </summary>
        private IEnumerator DoUpdateRoutine()
        {
            var _instruction = (YieldInstruction)null;
            var _eventProvider = EventServiceProvider;
            var _cache = Cache;
            do
            {
                IsFieldStable = false;
                // Fill and shuffle both set NeedUpdate, so the same tick settles the board
                // afterwards.
                var _needFill = NeedFill;
                if (_needFill)
                {
                    using (AutoLocker.Create(this))
                    {
                        _instruction = StartCoroutine(DoFillRoutine());
                        if (_instruction != null)
                        {
                            yield return _instruction;
                        }
                        NeedFill = false;
                        NeedUpdate = true;
                    }
                }
                var _needShuffle = NeedShuffle;
                if (_needShuffle)
                {
                    using (AutoLocker.Create(this))
                    {
                        // Shuffle analytics are sent before the shuffle starts.
                        SendAnalytics();
                        _instruction = StartCoroutine(DoShuffleRoutine());
                        if (_instruction != null)
                        {
                            yield return _instruction;
                        }
                        NeedShuffle = false;
                        NeedUpdate = true;
                    }
                }

                var _needUpdate = NeedUpdate;
                if (_needUpdate)
                {
                    var fieldSettings = FieldSettings;
                    var fieldSettingsUpdateDelay = fieldSettings.UpdateDelay;
                    _eventProvider.OnFieldUpdateBegin();
                    // Settle loop. While any chip or slot is locked, it polls every 0.2 s.
                    // Otherwise, after the optional delay from the field settings, it runs cell
                    // updates, then match search, then slot late updates, restarting from the lock
                    // check whenever one returns an instruction. It leaves through the break only
                    // when cell update and match search return null and late update is not needed
                    // or returns null.
                    do
                    {
                        var _hasLockedObjects = _cache.HasLockedChip() || _cache.HasLockedSlot();
                        if (_hasLockedObjects)
                        {
                            yield return new WaitForSeconds(0.2f);
                            continue;
                        }

                        if (fieldSettingsUpdateDelay > 0f)
                        {
                            yield return new WaitForSeconds(fieldSettingsUpdateDelay);
                        }

                        _instruction = DoCellsUpdate();
                        if (_instruction != null)
                        {
                            yield return _instruction;
                            continue;
                        }
                        else
                        {
                            _instruction = DoFindMatches();
                            if (_instruction != null)
                            {
                                yield return _instruction;
                                continue;
                            }
                            else
                            {
                                var _needLateUpdate = NeedLateUpdate;
                                if (_needLateUpdate)
                                {
                                    _instruction = DoSlotsLateUpdate();
                                    if (_instruction != null)
                                    {
                                        yield return _instruction;
                                        continue;
                                    }
                                    NeedLateUpdate = false;
                                }
                            }
                        }
                        break;
                    }
                    while (true);

                    var _level = Level;
                    var _gameplay = _level.Gameplay;
                    // After settling, solutions are requested unless the tutorial blocks the
                    // search or the gameplay is completed.
                    if (!TutorialBlockFindSolution)
                    {
                        var _gameplayCompleted = _gameplay.IsCompleted;
                        NeedFindSolutions = !_gameplayCompleted;
                    }
                    else
                    {
                        NeedFindSolutions = false;
                    }

                    NeedUpdate = false;
                    _eventProvider.OnFieldUpdateEnd();
                }

                IsFieldStable = true;

                var _needFindSolution = NeedFindSolutions;
                // With hints on, the search decides the next step: solutions lead to a hint, and
                // none lead to a shuffle on the next tick. NeedFindSolutions is cleared either
                // way, so with hints off neither a search nor a shuffle follows.
                if (_needFindSolution && !TutorialBlockFindSolution)
                {
                    var _level = Level;
                    var _hints = _level.Hints;
                    if (_hints)
                    {
                        var _findSolutionCoroutine = StartCoroutine(DoFindSolutionsRoutine());
                        if (_findSolutionCoroutine != null)
                        {
                            yield return _findSolutionCoroutine;
                        }

                        var _solutionCount = SolutionList.Count;
                        if (_solutionCount > 0)
                        {
                            NeedShowSolution = true;
                        }
                        else
                        {
                            NeedShuffle = true;
                        }
                    }

                    NeedFindSolutions = false;
                }

                var _needShowSolution = NeedShowSolution;
                if (_needShowSolution)
                {
                    // The hint timer restarts and is advanced by frame time, and once it is full a
                    // random solution is shown. The wait ends early if NeedShowSolution is cleared
                    // or NeedUpdate is set.
                    var _hintTimer = HintTimer;
                    _hintTimer.Reset();
                    do
                    {
                        var _full = _hintTimer.IsFull;
                        if (_full)
                        {
                            var _solutionList = SolutionList;
                            var _solutionListCount = _solutionList.Count;
                            if (_solutionListCount > 0)
                            {
                                var _solution = SolutionList.GetRandomElement();
                                var _hint = Hint;
                                _hint.Show(this, _solution);
                            }
                            break;
                        }
                        _hintTimer.Update(Time.deltaTime);
                        yield return null;
                        _needShowSolution = NeedShowSolution;
                    } while (_needShowSolution && !NeedUpdate);

                    NeedShowSolution = false;
                }

                // Fixed pause between ticks.
                yield return new WaitForSeconds(0.2f);
            }
            while (true);
        }

        /// <summary>
        /// Reports a shuffle to analytics with the current level number.
        /// </summary>
        private void SendAnalytics()
        {
            var eventProvider = EventServiceProvider;
            eventProvider.OnSendAnalyticsData("Shuffle", ETypeAnalyticsData.CurentLevelNum);
        }
        #endregion
        #endregion
        #endregion
    }
}
