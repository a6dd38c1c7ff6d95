/*
 * Reads and writes a slot's two chip flags in a Bundle under fixed keys. Each getter returns the
 * stored value when present; otherwise it writes the default into the bundle and returns it, so
 * the key exists after the first read.
 */
using Framework.Types;
using Game.Chips;
using UnityEngine;

namespace Game.Slots
{
    public static class SlotUtility
    {
        public static readonly string CAN_GENERATE_CHIP_KEY = "CanGenerateChip";
        public static readonly bool CAN_GENERATE_CHIP_VALUE_DEFAULT = false;

        public static readonly string CAN_KEEP_CHIP_KEY = "CanKeepChip";
        public static readonly bool CAN_KEEP_CHIP_VALUE_DEFAULT = true;
        #region Global methods

        /// <summary>
        /// Возвращает, может ли слот создать фишку.
        /// </summary>
        public static bool GetCanGenerateChip(Bundle _bundle)
        {
            bool value = false;
            if (_bundle.TryGetValue(CAN_GENERATE_CHIP_KEY, out value))

            {
                return value;
            }

            // A missing generate flag becomes false, so a slot creates no chips unless its bundle
            // says so.
            _bundle.SetValue(CAN_GENERATE_CHIP_KEY, CAN_GENERATE_CHIP_VALUE_DEFAULT);
            return CAN_GENERATE_CHIP_VALUE_DEFAULT;
        }
        /// <summary>
        /// Устанавливает, может ли слот создать фишку.
        /// </summary>
        public static void SetCanGenerateChip(Bundle _bundle, bool _value)
        {
            _bundle.SetValue(CAN_GENERATE_CHIP_KEY, _value);
        }

        /// <summary>
        /// Возвращает, может ли слот удерживать фишку.
        /// </summary>
        public static bool GetCanKeepChip(Bundle _bundle)
        {
            bool value = false;
            if (_bundle.TryGetValue(CAN_KEEP_CHIP_KEY, out value))
            {
                return value;
            }

            // Unlike the generate flag, a missing keep flag defaults to true, so slots hold chips
            // unless told otherwise.
            _bundle.SetValue(CAN_KEEP_CHIP_KEY, CAN_KEEP_CHIP_VALUE_DEFAULT);
            return CAN_KEEP_CHIP_VALUE_DEFAULT;
        }
        /// <summary>
        /// Устанавливает, может ли слот удерживать фишку.
        /// </summary>
        public static void SetCanKeepChip(Bundle _bundle, bool _value)
        {
            _bundle.SetValue(CAN_KEEP_CHIP_KEY, _value);
        }

        #endregion
    }
}
