using Framework.Types;
using Game.Chips;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fields
{
    /// <summary>
    /// Класс фрагмента поля с яйчейками Chip.
    /// </summary>
    public sealed class SquareFieldFragment
    {
        #region Поля.
        /// <summary>
        /// Масштяив фрагмента поля c яйчейками Chip.
        /// </summary>
        private Chip[,] m_chipArray;
        /// <summary>
        /// Масштяив фрагмента поля c яйчейками Chip.
        /// Копия который нельзя менять.
        /// </summary>
        private Chip[,] m_chipArrayImmutable;
        #endregion

        #region Конструкторы.
        /// <summary>
        /// Min values start at int.MaxValue and max values at int.MinValue, so the first chip found
        /// sets both; with no chips they stay inverted and every template check fails.
        /// </summary>
        public SquareFieldFragment(int _columnCount, int _rowCount)
        {
            ColumnCount = _columnCount;
            RowCount = _rowCount;

            ChipCount = 0;

            MinColumn = int.MaxValue;
            MaxColumn = int.MinValue;

            MinRow = int.MaxValue;
            MaxRow = int.MinValue;
        }
        #endregion

        #region Свойства.
        /// <summary>
        /// Масштяив фрагмента поля c яйчейками Chip.
        /// </summary>
        public Chip[,] ChipArray
        {
            get
            {
                // Created lazily at the fragment size, so indexing works before any array is
                // assigned.
                if (m_chipArray == null) { m_chipArray = new Chip[ColumnCount, RowCount]; }

                return m_chipArray;
            }
            set
            {
                // An array of another size is ignored silently, leaving the old array, counts and
                // bounds unchanged.
                if (ColumnCount != value.GetLength(0) || RowCount != value.GetLength(1)) { return; }

                m_chipArray = value;
                // Only references are copied, so the immutable grid keeps the original chips even
                // after ExcludeFigure clears cells of ChipArray, but it holds the same Chip
                // objects.
                m_chipArrayImmutable = new Chip[ColumnCount, RowCount];
                System.Array.Copy(value, m_chipArrayImmutable, ColumnCount * RowCount);

                // Counts and bounds are rebuilt from scratch, so values from an earlier array
                // never leak in.
                ChipCount = 0;

                MinColumn = int.MaxValue;
                MaxColumn = int.MinValue;

                MinRow = int.MaxValue;
                MaxRow = int.MinValue;

                for (int column = 0; column < ColumnCount; column++)
                {
                    for (int row = 0; row < RowCount; row++)
                    {
                        // For a 5x5 array with chips only at (1,2) and (3,4), this gives ChipCount
                        // 2, columns 1..3 and rows 2..4.
                        if (ChipArray[column, row] != null)
                        {
                            ChipCount += 1;

                            if (column < MinColumn) { MinColumn = column; }
                            if (column > MaxColumn) { MaxColumn = column; }

                            if (row < MinRow) { MinRow = row; }
                            if (row > MaxRow) { MaxRow = row; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Масштяив фрагмента поля c яйчейками Chip.
        /// Копия который нельзя менять.
        /// </summary>
        public Chip[,] ChipArrayImmutable
        {
            get
            {
                if (m_chipArrayImmutable == null) { m_chipArrayImmutable = new Chip[ColumnCount, RowCount]; }

                return m_chipArrayImmutable;
            }
        }

        /// <summary>
        /// Количество столбцов.
        /// </summary>
        public int ColumnCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Количество строк.
        /// </summary>
        public int RowCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Количество фишек.
        /// </summary>
        public int ChipCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Мининальный столбец, где есть фишка.
        /// </summary>
        public int MinColumn
        {
            get;
            private set;
        }
        /// <summary>
        /// Максимальный столбец, где есть фишка.
        /// </summary>
        public int MaxColumn
        {
            get;
            private set;
        }

        /// <summary>
        /// Мининальная строка, где есть фишка.
        /// </summary>
        public int MinRow
        {
            get;
            private set;
        }
        /// <summary>
        /// Максимальная строка, где есть фишка.
        /// </summary>
        public int MaxRow
        {
            get;
            private set;
        }

        /// <summary>
        /// Возвращает фишку из массива по указанным координатам.
        /// </summary>
        /// <param name="column">Столбец.</param>
        /// <param name="row">Строка.</param>
        public Chip this[int column, int row]
        {
            get { return ChipArray[column, row]; }
        }
        #endregion

        #region Функции.
        /// <summary>
        /// Совпадает ли фрагмент с шаблоном.
        /// </summary>
        /// <param name="_template">Шаблон.</param>
        /// <param name="_column">Столбеи (0; ColumnMax).</param>
        /// <param name="_row">Строка (0; RowMax).</param>
        private bool CheckTemplate(OffsetCellTemplate _template, int _column, int _row)
        {
            // Rejects a template before any cell is read: the fragment must hold at least as many
            // chips, and every offset cell, placed at the anchor, must fall inside the occupied
            // bounding box. This also keeps the later array lookups in range as long as the bounds
            // stay inside the array.
            return _template.ChipCount <= ChipCount && (_column + _template.MinColumnOffset >= MinColumn) && (_column + _template.MaxColumnOffset <= MaxColumn) && (_row + _template.MinRowOffset >= MinRow) && !(_row + _template.MaxRowOffset > MaxRow);
        }

        /// <summary>
        /// Пытается найти фигуру в фрагменте по указанному шаблону.
        /// </summary>
        /// <param name="_template">Шаблон.</param>
        /// <param name="_targetChipId">Идентификатор цели.</param>
        /// <param name="_column">Столбеи (0; ColumnMax).</param>
        /// <param name="_row">Строка (0; RowMax).</param>
        /// <param name="_ignoreIfColorless">Игнорировать, если бесцветная?</param>
        /// <param name="_figure">При успешном выполнении, найденная фигура.</param>
        /// <returns>Успешно ли найдена фигура.</returns>
        public bool TryFindFigure(OffsetCellTemplate _template, string _targetChipId, int _column, int _row, bool _ignoreIfColorless, out Figure _figure)
        {
            // Uses ChipArray, which reflects exclusions, so chips already taken by another figure
            // break the match.
            if (!CheckTemplate(_template, _column, _row))
            {
                _figure = null;
                return false;
            }

            // Новый список для записи фишек фигуры.
            _figure = new Figure();
            _figure.TargetChipId = _targetChipId;
            List<Chip> _chipList = _figure.ChipList;

            // Проверяем фишку в которую мы переносим фишку, если она не совпадает с цветом в шаблоне или цвет бесцветный, то уходим.
            Chip _sourceChip = ChipArray[_column, _row];
            // The anchor cell must hold a matchable chip; with the flag set, a colourless anchor
            // also fails.
            if (_sourceChip == null || !_sourceChip.CanMatch || (_ignoreIfColorless && _sourceChip.Color == EColor.None))
            {
                _figure = null;
                return false;
            }

            _figure.SourceChip = _sourceChip;
            _chipList.Add(_sourceChip);

            List<CellInfo> _list = _template.OffsetCellInfoList;
            int _listCount = _list.Count;
            for (int i = 0; i < _listCount; i++)
            {
                CellInfo _item = _list[i];
                // The offset cells are only required to be non-null here; their colour and
                // CanMatch are not checked.
                Chip _templateChip = ChipArray[_column + _item.Column, _row + _item.Row];

                // Если фишка из шаблона отсутствует, то уходим.
                if (_templateChip == null)
                {
                    _figure = null;
                    return false;
                }

                _chipList.Add(_templateChip);
            }

            // Never true while the anchor is added first; kept as a guard so an empty figure is
            // never returned.
            if (_chipList.Count == 0)
            {
                _figure = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Пытается найти фигуру в фрагменте по указанному шаблону.
        /// Накладывает фишки на поле. (Не рекомендуется использовать в симуляции!)
        /// </summary>
        /// <param name="_template">Шаблон.</param>
        /// <param name="_targetChipId">Идентификатор цели.</param>
        /// <param name="_column">Столбеи (0; ColumnMax).</param>
        /// <param name="_row">Строка (0; RowMax).</param>
        /// <param name="_ignoreIfColorless">Игнорировать, если бесцветная?</param>
        /// <param name="_figure">При успешном выполнении, найденная фигура.</param>
        /// <returns>Успешно ли найдена фигура.</returns>
        public bool TryFindFigureOverlay(OffsetCellTemplate _template, string _targetChipId, int _column, int _row, bool _ignoreIfColorless, out Figure _figure)
        {
            // Matches against the original grid, so templates may overlap chips that earlier
            // figures already took.
            if (!CheckTemplate(_template, _column, _row))
            {
                _figure = null;
                return false;
            }

            // Новый список для записи фишек фигуры.
            _figure = new Figure();
            _figure.TargetChipId = _targetChipId;
            List<Chip> _chipList = _figure.ChipList;

            // Проверяем фишку в которую мы переносим фишку, если она не совпадает с цветом в шаблоне или цвет бесцветный, то уходим.
            Chip _sourceChipImmutable = ChipArrayImmutable[_column, _row];
            // The anchor is judged by the original chip even if its cell has since been cleared.
            if (_sourceChipImmutable == null || !_sourceChipImmutable.CanMatch || (_ignoreIfColorless && _sourceChipImmutable.Color == EColor.None))
            {
                _figure = null;
                return false;
            }

            _figure.SourceChip = _sourceChipImmutable;
            // A chip is added to the figure only if it is still present in the current grid, so
            // chips shared with an earlier figure are not counted twice.
            if (_sourceChipImmutable == ChipArray[_column, _row]) { _chipList.Add(_sourceChipImmutable); }

            List<CellInfo> _list = _template.OffsetCellInfoList;
            int _listCount = _list.Count;
            for (int i = 0; i < _listCount; i++)
            {
                CellInfo _item = _list[i];
                Chip _templateChipImmutable = ChipArrayImmutable[_column + _item.Column, _row + _item.Row];

                // Если фишка из шаблона отсутствует, то уходим.
                if (_templateChipImmutable == null)
                {
                    _figure = null;
                    return false;
                }

                if (_templateChipImmutable == ChipArray[_column + _item.Column, _row + _item.Row]) { _chipList.Add(_templateChipImmutable); }
            }

            // Reachable here: if every cell of the match was already excluded, there is nothing
            // new and the match is dropped.
            if (_chipList.Count == 0)
            {
                _figure = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Исключить фишки фигуры из этого фрагмента.
        /// </summary>
        /// <param name="_figure">Фигура.</param>
        public void ExcludeFigure(Figure _figure)
        {
            List<Chip> _chipList = _figure.ChipList;

            // Only the occupied bounding box is scanned; the bounds are not shrunk afterwards, so
            // later checks still use the box from the last assignment.
            for (int column = MinColumn; column < MaxColumn + 1; column++)
            {
                for (int row = MinRow; row < MaxRow + 1; row++)
                {
                    Chip _chip = ChipArray[column, row];

                    // Если в ячейке есть фишка и она входит в сфигуру, то убираем ее.
                    if (_chip != null && _chipList.Contains(_chip)) { ChipArray[column, row] = null; }
                }
            }
        }
        #endregion
    }
}
