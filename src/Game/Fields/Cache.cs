/*
 * Stores a field's cells, chips, slots and substrates in four grids indexed by column and row,
 * with bounds-checked access: reads outside the grid return null and writes outside it are
 * ignored. Initialize allocates the grids and must run before any other call, since they start
 * null. Neighbour lookups turn a Side and a distance into column and row offsets from a cell. A
 * chip's neighbour is found through its slot, that slot's cell and the neighbouring cell, then
 * read from the chip grid.
 */
using Framework.Types;
using Game.Chips;
using Game.Slots;
using Game.Substrates;
using UnityEngine;

namespace Game.Fields
{
	public sealed class Cache
	{
		private Cell[,] m_cellArray;

		private Chip[,] m_chipArray;

		private Slot[,] m_slotArray;

		private Substrate[,] m_substrateArray;

		private Cell[,] CellArray { get => m_cellArray; set => m_cellArray = value; }

		private Chip[,] ChipArray { get => m_chipArray; set => m_chipArray = value; }

		private Slot[,] SlotArray { get => m_slotArray; set => m_slotArray = value; }

		private Substrate[,] SubstrateArray { get => m_substrateArray; set => m_substrateArray = value; }

		/// <summary>
		/// Dimension 0 is the column and dimension 1 the row, matching the sizes passed to
		/// Initialize.
		/// </summary>
		private T Get<T>(T[,] _elementArray, int _column, int _row) where T : class
		{
			int length = _elementArray.GetLength(0);
			int length2 = _elementArray.GetLength(1);
			if (_column >= 0 && _column < length && _row >= 0 && _row < length2)
			{
				T result = _elementArray[_column, _row];
				return result;
			}
			return null;
		}

		/// <summary>
		/// Offsets may be negative; a position off the grid gives null.
		/// </summary>
		public Cell GetCell(Cell _cell, int _columnOffset, int _rowOffset)
		{
			int column = _cell.Column;
			int row = _cell.Row;
			int column2 = column + _columnOffset;
			int row2 = row + _rowOffset;
			Cell cell = GetCell(column2, row2);
			return cell;
		}

		/// <summary>
		/// Top sides add the offset to the row and right sides add it to the column, while None
		/// leaves both at zero and returns the cell at the same coordinates. Example: cell (3, 4)
		/// with TopRight and offset 2 gives (5, 6), and BottomLeft gives (1, 2).
		/// </summary>
		public Cell GetCell(Cell _cell, Side _side, int _offset)
		{
			int num = 0;
			int num2 = 0;
			switch (_side)
			{
			case Side.None:
				break;
			case Side.TopLeft:
				num = -_offset;
				num2 = _offset;
				break;
			case Side.TopCenter:
				num2 = _offset;
				break;
			case Side.TopRight:
				num = _offset;
				num2 = _offset;
				break;
			case Side.MiddleLeft:
				num = -_offset;
				break;
			case Side.MiddleRight:
				num = _offset;
				break;
			case Side.BottomLeft:
				num = -_offset;
				num2 = -_offset;
				break;
			case Side.BottomCenter:
				num2 = -_offset;
				break;
			case Side.BottomRight:
				num = _offset;
				num2 = -_offset;
				break;
			}
			Cell cell = GetCell(_cell, num, num2);
			return cell;
		}

		public Cell GetCell(int _column, int _row)
		{
			Cell[,] cellArray = CellArray;
			Cell result = Get(cellArray, _column, _row);
			return result;
		}

		public Chip GetChip(int _column, int _row)
		{
			Chip[,] chipArray = ChipArray;
			Chip result = Get(chipArray, _column, _row);
			return result;
		}

		public Chip GetChip(Chip _chip, Side _side, int _offset)
		{
			// Returns null when the chip has no slot, the slot has no cell, or the neighbour lies
			// outside the grid.
			Slot slot = _chip.Slot;
			if (slot != null)
			{
				Cell cell = slot.Cell;
				if (cell != null)
				{
					Cell cell2 = GetCell(cell, _side, _offset);
					if (cell2 != null)
					{
						int column = cell2.Column;
						int row = cell2.Row;
						Chip chip = GetChip(column, row);
						return chip;
					}
				}
			}
			return null;
		}

		public Chip[,] GetChips()
		{
			Chip[,] chipArray = ChipArray;
			int length = chipArray.GetLength(0);
			int length2 = chipArray.GetLength(1);
			// Copies into a new array, so callers can change the result without touching the
			// cache; the chips themselves are shared.
			Chip[,] array = new Chip[length, length2];
			if (length > 0 && length2 > 0)
			{
				for (int i = 0; i < length; i++)
				{
					for (int j = 0; j < length2; j++)
					{
						array[i, j] = chipArray[i, j];
					}
				}
			}
			return array;
		}

		public Slot GetSlot(int _column, int _row)
		{
			Slot[,] slotArray = SlotArray;
			Slot result = Get(slotArray, _column, _row);
			return result;
		}

		public Substrate GetSubstrate(int _column, int _row)
		{
			Substrate[,] substrateArray = SubstrateArray;
			Substrate result = Get(substrateArray, _column, _row);
			return result;
		}

		public void Initialize(int _columnCount, int _rowCount)
		{
			// Calling this again replaces all four grids and drops everything stored before.
			CellArray = new Cell[_columnCount, _rowCount];
			ChipArray = new Chip[_columnCount, _rowCount];
			SlotArray = new Slot[_columnCount, _rowCount];
			SubstrateArray = new Substrate[_columnCount, _rowCount];
		}

		/// <summary>
		/// Uses the same bounds check as Get; an out-of-range write does nothing and raises no
		/// error.
		/// </summary>
		private void Set<T>(T[,] _elementArray, int _column, int _row, T _element) where T : class
		{
			int length = _elementArray.GetLength(0);
			int length2 = _elementArray.GetLength(1);
			if (_column >= 0 && _column < length && _row >= 0 && _row < length2)
			{
				_elementArray[_column, _row] = _element;
			}
		}

		public void SetCell(int _column, int _row, Cell _cell)
		{
			Cell[,] cellArray = CellArray;
			Set(cellArray, _column, _row, _cell);
		}

		public void SetChip(int _column, int _row, Chip _chip)
		{
			Chip[,] chipArray = ChipArray;
			Set(chipArray, _column, _row, _chip);
		}

		public void SetSlot(int _column, int _row, Slot _slot)
		{
			Slot[,] slotArray = SlotArray;
			Set(slotArray, _column, _row, _slot);
		}

		public void SetSubstrate(int _column, int _row, Substrate _substrate)
		{
			Substrate[,] substrateArray = SubstrateArray;
			Set(substrateArray, _column, _row, _substrate);
		}

		/// <summary>
		/// Scans column by column and returns at the first non-null element that is locked; empty
		/// entries are skipped.
		/// </summary>
		public bool HasLocked<T>(T[,] _elementArray) where T : ILockable
		{
			int length = _elementArray.GetLength(0);
			int length2 = _elementArray.GetLength(1);
			if (length > 0 && length2 > 0)
			{
				for (int i = 0; i < length; i++)
				{
					for (int j = 0; j < length2; j++)
					{
						T val = _elementArray[i, j];
						if (val != null && val.IsLocked)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public bool HasLockedChip()
		{
			Chip[,] chipArray = ChipArray;
			bool result = HasLocked(chipArray);
			return result;
		}

		public bool HasLockedSlot()
		{
			Slot[,] slotArray = SlotArray;
			bool result = HasLocked(slotArray);
			return result;
		}
	}
}
