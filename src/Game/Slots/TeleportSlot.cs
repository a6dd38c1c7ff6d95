using System.Collections;
using Framework.Types;
using Game.Chips;
using Game.Events;
using Game.Fields;
using Game.Services;
using UnityEngine;

namespace Game.Slots
{
    /// <summary>
    /// Класс телепорт-слота.
    /// Телепорт-слот - слот, перемещающий фишку из себя в целевой слот.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public sealed class TeleportSlot: Slot, IFieldUpdateEndHandler, IUpdatable
    {
        #region Fields
		
		/// <summary>
		/// Set when the field reports that an update has ended and cleared once the teleport finds
		/// nothing to move; it gates both NeedUpdate and DoUpdate.
		/// </summary>
		[SerializeField]
		private bool m_canUpdate;
		
        /// <summary>
        /// Колонка целевого слота.
        /// </summary>
        [SerializeField, Tooltip("Колонка целевого слота.")]
        private int m_targetColumn;
		
        /// <summary>
        /// Строка целевого слота.
        /// </summary>
        [SerializeField, Tooltip("Строка целевого слота.")]
        private int m_targetRow;
		
        /// <summary>
        /// Целевой слот.
        /// </summary>
        [SerializeField, Tooltip("Целевой слот."), ReadOnly]
        private Slot m_targetSlot;
		
        #endregion
        #region Properties
		
		private bool CanUpdate
		{
            get
            {
                return m_canUpdate;
            }
            set
            {
                m_canUpdate = value;
            }
        }
		
        /// <summary>
        /// Колонка целевого слота.
        /// </summary>
        public int TargetColumn
        {
            get
            {
                return m_targetColumn;
            }
            private set
            {
                m_targetColumn = value;
            }
        }

        /// <summary>
        /// Строка целевого слота.
        /// </summary>
        public int TargetRow
        {
            get
            {
                return m_targetRow;
            }
            private set
            {
                m_targetRow = value;
            }
        }

        /// <summary>
        /// Целевой слот.
        /// </summary>
        public Slot TargetSlot
        {
            get
            {
                return m_targetSlot;
            }
            private set
            {
                m_targetSlot = value;
            }
        }

        #endregion
        #region Methods
		
        #region Events
		
        /// <summary>
        /// Метод вызывается при отключении игрового объекта, на котором находится компонент.
        /// </summary>
        private void OnDisable()
        {
            // Removed here to match the AddListener in OnEnable, so a disabled slot gets no
            // field-update-end callbacks.
            IEventServiceProvider _eventServiceProvider = this.EventServiceProvider;
            _eventServiceProvider.RemoveListener<IFieldUpdateEndHandler>(this);
        }

        /// <summary>
        /// Метод вызывается при включении игрового объекта, на котором находится компонент.
        /// </summary>
        private void OnEnable()
        {
            IEventServiceProvider _eventServiceProvider = this.EventServiceProvider;
            _eventServiceProvider.AddListener<IFieldUpdateEndHandler>(this);
        }

        /// <summary>
        /// Метод вызывается перед обновлением компонента,
        /// если компонент включён.
        /// </summary>
        private void Start()
        {
            // The target is looked up in Start, after Load has set column and row; if no cell
            // matches, TargetSlot stays as it was and DoUpdateRoutine dereferences it.
            this.RefreshTargetSlot();
        }

        /// <summary>
        /// Метод вызывается при выборе игрового объекта в окне «Иерархия»
        /// в Unity Editor.
        /// </summary>
        protected override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();

            // Получение трансформа целевого слота в редакторе.
            Transform _targetSlotTransform = this.TargetSlot.transform;
        }

        /// <summary>
        /// Метод вызывается при сбросе в настройках по умолчанию в Unity Editor.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            // Сброс колонки целевого слота.
            this.TargetColumn = TeleportSlotUtility.TARGET_COLUMN_VALUE_DEFAULT;

            // Сброс строки целевого слота.
            this.TargetRow = TeleportSlotUtility.TARGET_ROW_VALUE_DEFAULT;

            // Сброс целевого слота.
            this.TargetSlot = null;
        }

        #endregion

        /// <summary>
        /// Метод выполняет десериализацию данных.
        /// </summary>
        public override void Load(Bundle _bundle)
        {
            // Десериализация данных из базового класса.
            base.Load(_bundle);

            // Колонка целевого слота слота.
            this.TargetColumn = TeleportSlotUtility.GetTargetColumn(_bundle);

            // Строка целевого слота слота.
            this.TargetRow = TeleportSlotUtility.GetTargetRow(_bundle);
        }

        #region IFieldUpdateHandler
		
		void IFieldUpdateEndHandler.OnFieldUpdateEnd()
		{
            // Each completed field update re-arms the teleport, letting it try to move a chip
            // again.
            this.CanUpdate = true;
		}
		
		#endregion
		
        #region IUpdatable

        bool IUpdatable.NeedUpdate
        {
            get
            {
                return this.CanUpdate;
            }
        }

        YieldInstruction IUpdatable.DoUpdate()
        {
            if (this.CanUpdate)
            {
                // A coroutine is returned only while armed; null tells the caller there is nothing
                // to wait for.
                return this.StartCoroutine(this.DoUpdateRoutine());
            }

            return null;
        }

        #endregion
		
        /// <summary>
        /// Подпрограмма обновления.
        /// </summary>
        private IEnumerator DoUpdateRoutine()
        {
			Slot _targetSlot = this.TargetSlot;
			Chip _targetChip = _targetSlot.Chip;
			
			Chip _sourceChip = this.Chip;
			// A move happens only when this slot has a chip, the target is empty and the target
			// accepts chips; otherwise the teleport disarms until the next field update ends.
			if(_sourceChip != null && _targetChip == null && _targetSlot.CanKeepChip)
			{
				// A one-frame wait comes before the target is claimed.
				yield return null;
				
                // The target is closed to other chips while this chip flies into it, and reopened
                // only after the animation finishes.
                _targetSlot.CanKeepChip = false;
				
				// Трансформ фишки игрового объекта.
				Transform _chipTransform = _sourceChip.transform;

				// Трансформ целевого слота.
				Transform _targetSlotTransform = _targetSlot.transform;
				
				// The chip is reparented before the move, so it already belongs to the target
				// slot's transform during the animation.
				_chipTransform.SetParent(_targetSlotTransform.transform);
				
				yield return _sourceChip.DoAnimationChipMoveByTeleportSlot(_targetSlotTransform.position);
				
				// The chip now belongs to the target slot and no longer to this one.
				this.Chip = null;
				_sourceChip.Slot = _targetSlot;
				_targetSlot.Chip = _sourceChip;
								
				_targetSlot.CanKeepChip = true;
			}
			else
			{
				this.CanUpdate = false;
			}
        }
		
        /// <summary>
        /// Метод обновляет целевой слот.
        /// </summary>
        private void RefreshTargetSlot()
        {
            int _targetColumn = this.TargetColumn;
            int _targetRow = this.TargetRow;

            SquareField _squareField = this.Field as SquareField;
            Cell[] _cellArray = _squareField.GetComponentsInChildren<Cell>();
            int _cellCount = _cellArray.Length;
            if (_cellCount > 0)
            {
                for (int _cellIndex = 0; _cellIndex < _cellCount; _cellIndex++)
                {
                    Cell _cell = _cellArray[_cellIndex];
                    // Every cell is scanned; if several cells match, the last one that has a slot
                    // wins, and cells without a slot are skipped.
                    if (_cell.Column == _targetColumn && _cell.Row == _targetRow)
                    {
                        Slot _slot = _cell.Slot;
                        if (_slot != null)
                        {
                            this.TargetSlot = _slot;
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Класс TeleportSlotUtility, содержащий константы и методы,
    /// для работы с телепорт-слотом.
    /// </summary>
    public static class TeleportSlotUtility
    {
        public static readonly string TARGET_COLUMN_KEY = "TargetSlotColumn";
        public static readonly int TARGET_COLUMN_VALUE_DEFAULT = -1;

        public static readonly string TARGET_ROW_KEY = "TargetSlotRow";
        public static readonly int TARGET_ROW_VALUE_DEFAULT = -1;
        #region Methods

        /// <summary>
        /// Метод возвращает колонку целевого слота,
        /// указанного в набор данных.
        /// </summary>
        public static int GetTargetColumn(Bundle _bundle)
        {
            int _value = 0;

            if (_bundle.TryGetValue(TARGET_COLUMN_KEY, out _value))
            {
                return _value;
            }

            _bundle.SetValue(TARGET_COLUMN_KEY, TARGET_COLUMN_VALUE_DEFAULT);
            return TARGET_COLUMN_VALUE_DEFAULT;
        }

        /// <summary>
        /// Метод устанавливает колонку целевого слота,
        /// указанного в набор данных.
        /// </summary>
        public static void SetTargetColumn(Bundle _bundle, int _value)
        {
            _bundle.SetValue(TARGET_COLUMN_KEY, _value);
        }

        /// <summary>
        /// Метод возвращает строку целевого слота,
        /// указанного в набор данных.
        /// </summary>
        public static int GetTargetRow(Bundle _bundle)
        {
            int _value = 0;

            if (_bundle.TryGetValue(TARGET_ROW_KEY, out _value))
            {
                return _value;
            }

            _bundle.SetValue(TARGET_ROW_KEY, TARGET_ROW_VALUE_DEFAULT);
            return TARGET_ROW_VALUE_DEFAULT;
        }

        /// <summary>
        /// Метод устанавливает строку целевого слота,
        /// указанного в набор данных.
        /// </summary>
        public static void SetTargetRow(Bundle _bundle, int _value)
        {
            _bundle.SetValue(TARGET_ROW_KEY, _value);
        }

        #endregion
    }
}
