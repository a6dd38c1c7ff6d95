using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fields
{
	/// <summary>
	/// Представляет Шаблон смещения объектов класса Cell, обеспечивающий доступ к Списку смещений
	/// и их размеры.
	/// </summary>
	[Serializable]
	public class OffsetCellTemplate
		: IEnumerable<CellInfo>, IEquatable<OffsetCellTemplate>
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public OffsetCellTemplate(bool _isActive = false)
		{
			// Goes through the property, but since the field starts false only activation can
			// happen here and nothing is cleared.
			IsActive = _isActive;
		}

		/// <summary>
		/// Флаг активности.
		/// </summary>
		[UnityEngine.SerializeField]
		private bool m_isActive;
		/// <summary>
		/// Список смещений.
		/// </summary>
		[UnityEngine.SerializeField]
		private List<CellInfo> m_offsetCellInfoList;
		/// <summary>
		/// Минимальное смещение по столбцу.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_minColumnOffset;
		/// <summary>
		/// Максимальное смещение по столбцу.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_maxColumnOffset;
		/// <summary>
		/// Минимальное смещение по строке.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_minRowOffset;
		/// <summary>
		/// Максимальное смещение по строке.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_maxRowOffset;

		/// <summary>
		/// Возвращает или задает флаг активности. При деактивации Список объектов OffsetCellInfoList
		/// очищается.
		/// </summary>
		public bool IsActive
		{
			get { return m_isActive; }
			set
			{
				// Only a true-to-false change clears offsets; setting false again, or activating,
				// keeps the list.
				if (m_isActive && !value)
					Clear();
				m_isActive = value;
			}
		}
		/// <summary>
		/// Возвращает Список объектов OffsetCellInfoList.
		/// </summary>
		public List<CellInfo> OffsetCellInfoList
		{
			// Lazily created because serialized data may leave the field null.
			get { return m_offsetCellInfoList ?? (m_offsetCellInfoList = new List<CellInfo>()); }
		}
		/// <summary>
		/// Количество смежных объектов Chip для шаблона (смещения и исходная фишка).
		/// </summary>
		public int ChipCount { get { return OffsetCellInfoList.Count + 1; } }
		/// <summary>
		/// Возвращает минимальное смещение по столбцу.
		/// </summary>
		public int MinColumnOffset { get { return m_minColumnOffset; } private set { m_minColumnOffset = value; } }
		/// <summary>
		/// Возвращает максимальное смещение по столбцу.
		/// </summary>
		public int MaxColumnOffset { get { return m_maxColumnOffset; } private set { m_maxColumnOffset = value; } }
		/// <summary>
		/// Возвращает минимальное смещение по строке.
		/// </summary>
		public int MinRowOffset { get { return m_minRowOffset; } private set { m_minRowOffset = value; } }
		/// <summary>
		/// Возвращает максимальное смещение по строке.
		/// </summary>
		public int MaxRowOffset { get { return m_maxRowOffset; } private set { m_maxRowOffset = value; } }

		/// <summary>
		/// Добавляет смещение.
		/// </summary>
		public void Add(int _column, int _row)
		{
			// The origin (0,0) is implied and never stored, so adding it does nothing.
			if (_column == 0 && _row == 0)
				return;
			// Duplicates are ignored, which keeps each offset unique and ChipCount correct.
			int _index = FindIndex(_column, _row);
			if (_index >= 0)
				return;
			OffsetCellInfoList.Add(new CellInfo(_column, _row));
			RefreshMinMaxOffset();
		}
		/// <summary>
		/// Удаляет смещение.
		/// </summary>
		public void Remove(int _column, int _row)
		{
			// The origin is not in the list, so removing it does nothing.
			if (_column == 0 && _row == 0)
				return;
			int _index = FindIndex(_column, _row);
			if (_index < 0)
				return;
			OffsetCellInfoList.RemoveAt(_index);
			RefreshMinMaxOffset();
		}
		/// <summary>
		/// Очищает Список объектов OffsetCellInfoList.
		/// </summary>
		public void Clear()
		{
			OffsetCellInfoList.Clear();
			RefreshMinMaxOffset();
		}
		/// <summary>
		/// Определяет, существует ли смещение.
		/// </summary>
		public bool Exists(int _column, int _row)
		{
			return OffsetCellInfoList.Exists(item => item.Column == _column && item.Row == _row);
		}
		/// <summary>
		/// Осуществляет поиск смещения и возвращает его индекс. Если искомое смещение не найдено, возвращает -1.
		/// </summary>
		public int FindIndex(int _column, int _row)
		{
			return OffsetCellInfoList.FindIndex(item => item.Column == _column && item.Row == _row);
		}

		/// <summary>
		/// Выполняет диагональное отражение всех смещений.
		/// </summary>
		public void DoDiagReflection()
		{
			// Swaps column and row: (2,-1) becomes (-1,2). Applied twice it restores the template.
			List<CellInfo> _offsetCellInfoList = OffsetCellInfoList;
			int _count = _offsetCellInfoList.Count;
			for (int i = 0; i < _count; i++)
			{
				CellInfo _offsetCellInfo = _offsetCellInfoList[i];
				_offsetCellInfoList[i] = new CellInfo(_offsetCellInfo.Row, _offsetCellInfo.Column);
			}
			RefreshMinMaxOffset();
		}
		/// <summary>
		/// Выполняет горизонтальное отражение всех смещений.
		/// </summary>
		public void DoHoriReflection()
		{
			// Negates the column: (2,-1) becomes (-2,-1).
			List<CellInfo> _offsetCellInfoList = OffsetCellInfoList;
			int _count = _offsetCellInfoList.Count;
			for (int i = 0; i < _count; i++)
			{
				CellInfo _offsetCellInfo = _offsetCellInfoList[i];
				_offsetCellInfoList[i] = new CellInfo(-_offsetCellInfo.Column, _offsetCellInfo.Row);
			}
			RefreshMinMaxOffset();
		}
		/// <summary>
		/// Выполняет вертикальное отражение всех смещений.
		/// </summary>
		public void DoVertReflection()
		{
			// Negates the row: (2,-1) becomes (2,1).
			List<CellInfo> _offsetCellInfoList = OffsetCellInfoList;
			int _count = _offsetCellInfoList.Count;
			for (int i = 0; i < _count; i++)
			{
				CellInfo _offsetCellInfo = _offsetCellInfoList[i];
				_offsetCellInfoList[i] = new CellInfo(_offsetCellInfo.Column, -_offsetCellInfo.Row);
			}
			RefreshMinMaxOffset();
		}

		/// <summary>
		/// Копирует список смещений из источника.
		/// </summary>
		public void CopyCellInfoList(OffsetCellTemplate _source)
		{
			// Clears first, then re-adds through Add, so the origin and duplicates in the source
			// are dropped. Passing the template itself empties it before iterating.
			Clear();
			foreach (CellInfo _cellInfo in _source)
				Add(_cellInfo.Column, _cellInfo.Row);
		}

		/// <summary>
		/// Возвращает перечислитель смещений.
		/// </summary>
		public IEnumerator<CellInfo> GetEnumerator()
		{
			return ((IEnumerable<CellInfo>) OffsetCellInfoList).GetEnumerator();
		}
		/// <summary>
		/// Возвращает перечислитель смещений.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<CellInfo>) OffsetCellInfoList).GetEnumerator();
		}

		/// <summary>
		/// Определяет, совпадают ли смещения шаблона со смещениями другого шаблона.
		/// </summary>
		public bool Equals(OffsetCellTemplate other)
		{
			// Bounds are compared first as a cheap reject; they derive from the offsets, so equal
			// sets always have equal bounds.
			if (MinColumnOffset != other.MinColumnOffset || MaxColumnOffset != other.MaxColumnOffset ||
				MinRowOffset != other.MinRowOffset || MaxRowOffset != other.MaxRowOffset)
				return false;
			List<CellInfo> _ownerOffsetCellList = OffsetCellInfoList;
			List<CellInfo> _otherOffsetCellList = other.OffsetCellInfoList;
			int _ownerCount = _ownerOffsetCellList.Count;
			int _otherCount = _otherOffsetCellList.Count;
			if (_ownerCount != _otherCount)
				return false;
			// Order-independent set check: with equal counts and unique offsets, each element
			// found in the other list proves the sets match. A null other throws.
			for (int i = 0; i < _ownerCount; i++)
			{
				CellInfo _ownerCellInfo = _ownerOffsetCellList[i];
				CellInfo _otherCellInfo = _otherOffsetCellList[i];
				if (!_ownerOffsetCellList.Exists(item => item.Column == _otherCellInfo.Column && item.Row == _otherCellInfo.Row) ||
					!_otherOffsetCellList.Exists(item => item.Column == _ownerCellInfo.Column && item.Row == _ownerCellInfo.Row))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Обновляет минимальное и максимальное смещения.
		/// </summary>
		private void RefreshMinMaxOffset()
		{
			// Starting at zero keeps the origin inside the bounds: offsets (2,1) and (3,2) give
			// column range 0..3 and row range 0..2, and an empty list gives all zeros.
			int _minColumnOffset = 0;
			int _maxColumnOffset = 0;
			int _minRowOffset = 0;
			int _maxRowOffset = 0;
			foreach (CellInfo _offsetCellInfo in OffsetCellInfoList)
			{
				if (_offsetCellInfo.Column < _minColumnOffset)
					_minColumnOffset = _offsetCellInfo.Column;
				if (_offsetCellInfo.Column > _maxColumnOffset)
					_maxColumnOffset = _offsetCellInfo.Column;
				if (_offsetCellInfo.Row < _minRowOffset)
					_minRowOffset = _offsetCellInfo.Row;
				if (_offsetCellInfo.Row > _maxRowOffset)
					_maxRowOffset = _offsetCellInfo.Row;
			}
			MinColumnOffset = _minColumnOffset;
			MaxColumnOffset = _maxColumnOffset;
			MinRowOffset = _minRowOffset;
			MaxRowOffset = _maxRowOffset;
		}
	}
}
