using Framework.Types;

namespace Game.Fields
{
    /// <summary>
    /// Класс утилита квадратного поля.
    /// </summary>
    public static class SquareFieldUtility
    {
        #region Константы.
        /// <summary>
        /// Ключ количества фишек в столбце.
        /// </summary>
        public static readonly string COLUMN_COUNT_KEY = "ColumnCount";
        /// <summary>
        /// Значение количества фишек в столбце по умаолчанию.
        /// </summary>
        public static readonly int COLUMN_COUNT_VALUE_DEFAULT = 5;
        /// <summary>
        /// Минимальное значение количества фишек в столбце.
        /// </summary>
        public static readonly int COLUMN_COUNT_VALUE_MIN = 3;
        /// <summary>
        /// Максимальное значение количества фишек в столбце.
        /// </summary>
        public static readonly int COLUMN_COUNT_VALUE_MAX = 9;

        /// <summary>
        /// Ключ количества фишек в строке.
        /// </summary>
        public static readonly string ROW_COUNT_KEY = "RowCount";
        /// <summary>
        /// Значение количества фишек в строке по умолчанию.
        /// </summary>
        public static readonly int ROW_COUNT_VALUE_DEFAULT = 5;
        /// <summary>
        /// Минимальное значение количества фишек в строке.
        /// </summary>
        public static readonly int ROW_COUNT_VALUE_MIN = 3;
        /// <summary>
        /// Максимальное значение количества фишек в строке.
        /// </summary>
        public static readonly int ROW_COUNT_VALUE_MAX = 9;
        #endregion

        #region Функции.
        /// <summary>
        /// Возвращает значение количества фишек в столбце.
        /// </summary>
        /// <param name="_bundle">Пакет данных.</param>
        public static int GetColumnCount(Bundle _bundle)
        {
            int result;

            // A missing key writes the default back into the bundle, so a read can change the
            // bundle.
            if (_bundle.TryGetValue(COLUMN_COUNT_KEY, out result)) { return result; }

            _bundle.SetValue(COLUMN_COUNT_KEY, COLUMN_COUNT_VALUE_DEFAULT);
            return COLUMN_COUNT_VALUE_DEFAULT;
        }

        /// <summary>
        /// Записывает значение количества фишек в столбце.
        /// </summary>
        /// <param name="_bundle">Пакет данных.</param>
        /// <param name="_value">Значение количества фишек в столбце.</param>
        public static void SetColumnCount(Bundle _bundle, int _value)
        {
            // The value is stored as is; it is not clamped to
            // COLUMN_COUNT_VALUE_MIN..COLUMN_COUNT_VALUE_MAX.
            _bundle.SetValue(COLUMN_COUNT_KEY, _value);
        }

        /// <summary>
        /// Возвращает значение количества фишек в строке.
        /// </summary>
        /// <param name="_bundle">Пакет данных.</param>
        public static int GetRowCount(Bundle _bundle)
        {
            int result;

            // As with columns, a missing key stores the default of 5.
            if (_bundle.TryGetValue(ROW_COUNT_KEY, out result)) { return result; }

            _bundle.SetValue(ROW_COUNT_KEY, ROW_COUNT_VALUE_DEFAULT);
            return ROW_COUNT_VALUE_DEFAULT;
        }

        /// <summary>
        /// Записывает значение количества фишек в строке.
        /// </summary>
        /// <param name="_bundle">Пакет данных.</param>
        /// <param name="_value">Значение количества фишек в строке.</param>
        public static void SetRowCount(Bundle _bundle, int _value)
        {
            // Not clamped to ROW_COUNT_VALUE_MIN..ROW_COUNT_VALUE_MAX.
            _bundle.SetValue(ROW_COUNT_KEY, _value);
        }
        #endregion
    }
}
