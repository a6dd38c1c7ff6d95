using Framework.Types;
using Game.Chips;
using Game.Events;
using Game.Fields;
using Game.Services;
using Game.Slots;
using Game.Types;
using UnityEngine;

namespace Game.Substrates
{
    /// <summary>
    /// Класс подложки с флюидом.
    /// Флюид до взрыва двигается, и больше не способен двигаться, после взрыва.
    /// </summary>
    public sealed class FluidSubstrate : Substrate, IChipDestroyHandler
    {
        #region Methods

        #region Events

        /// <summary>
        /// Метод вызывается при отключении игрового объекта, на котором находится компонент.
        /// </summary>
        private void OnDisable()
        {
            // Менеджер слушателей.
            IEventServiceProvider _eventServiceProvider = this.EventServiceProvider;
            // Unsubscribing here mirrors OnEnable, so a disabled substrate ignores chip
            // destruction.
            _eventServiceProvider.RemoveListener<IChipDestroyHandler>(this);
        }

        /// <summary>
        /// Метод вызывается при включении игрового объекта, на котором находится компонент.
        /// </summary>
        private void OnEnable()
        {
            // Менеджер слушателей.
            IEventServiceProvider _eventServiceProvider = this.EventServiceProvider;
            _eventServiceProvider.AddListener<IChipDestroyHandler>(this);
        }

        #endregion

        #region IChipDestroyHandler

        /// <summary>
        /// Every substrate hears every chip destroyed on the board and reacts only to a chip
        /// destroyed in its own slot.
        /// </summary>
        void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            // Получение флага, находится ли компонент в режиме блокировки.
            if (this.IsLocked == false)
            {
                // Слот подложки.
                Slot _slotSubstrate = this.Slot;

                if (_slot == _slotSubstrate)
                {
                    // Ячейка слота подложки.
                    Cell _cellSlotSubstrate = _slotSubstrate.Cell;

                    // Игровое поле ячейки слота подложки.
                    SquareField _fieldCellSlotSubstrate = _cellSlotSubstrate.Field;
                    // The field, not the substrate, performs the destruction.
                    _fieldCellSlotSubstrate.DoSubstrateDestroy(this, ESubstrateDestroyType.NULL);
                }
            }
        }

        #endregion
        #endregion
    }
}
