using UnityEngine;
using Framework.Types;
using Game.Chips;

namespace Game.Fields
{
	/// <summary>
	/// Представляет утилиту поля.
	/// </summary>
	public static class FieldUtility
	{
		#region Statics

		/// <summary>
		/// Доступные для генерации идентификаторы фишек (все).
		/// </summary>
		public static readonly string[] AVAILABLE_CHIP_ID_ARRAY_VALUE_ALL = new string[]
		{
			"Prefabs/Chips/BlueSimpleChip",
			"Prefabs/Chips/GreenSimpleChip",
			"Prefabs/Chips/OrangeSimpleChip",
			"Prefabs/Chips/PurpleSimpleChip",
			"Prefabs/Chips/RedSimpleChip",
			"Prefabs/Chips/YellowSimpleChip",
			"Prefabs/Chips/NeighborChip",
			"Prefabs/Chips/VesselChip",
			"Prefabs/Chips/SplashChip"
		};
		/// <summary>
		/// Доступные для генерации идентификаторы фишек (по умолчанию).
		/// </summary>
		public static readonly string[] AVAILABLE_CHIP_ID_ARRAY_VALUE_DEFAULT = new string[]
		{
			"Prefabs/Chips/BlueSimpleChip",
			"Prefabs/Chips/GreenSimpleChip",
			"Prefabs/Chips/OrangeSimpleChip"
		};
		/// <summary>
		/// Доступные для генерации идентификаторы фишек (ключ).
		/// </summary>
		public static readonly string AVAILABLE_CHIP_ID_ARRAY_KEY = "AvailableChipIdArray";

		/// <summary>
		/// Список вероятностей появления фишек (по умолчанию).
		/// </summary>
		public static readonly float[] CHIP_GENERATION_PROBABILITY_ARRAY_VALUE_DEFAULT = new float[]
		{
			1f,
			1f,
			1f
		};
		/// <summary>
		/// Список вероятностей появления фишек (ключ).
		/// </summary>
		public static readonly string CHIP_GENERATION_PROBABILITY_ARRAY_KEY = "ChipGenerationProbabilityArray";

		/// <summary>
		/// Автоматическая отрисовка поля после решения (по умолчанию).
		/// </summary>
		public static readonly bool AUTO_FILL_VALUE_DEFAULT = true;
		/// <summary>
		/// Автоматическая отрисовка поля после решения (ключ).
		/// </summary>
		public static readonly string AUTO_FILL_KEY = "AutoFill";
		/// <summary>
		/// Уникальная генерация фишек внутри чанка (по умолчанию).
		/// </summary>
		public static readonly bool UNIQUE_CHIP_GENERATION_VALUE_DEFAULT = true;
		/// <summary>
		/// Уникальная генерация фишек внутри чанка (ключ).
		/// </summary>
		public static readonly string UNIQUE_CHIP_GENERATION_KEY = "UniqueChipGeneration";

		/// <summary>
		/// Возвращает доступные для генерации идентификаторы фишек.
		/// </summary>
		public static string[] GetAvailableChipIdArray(Bundle _bundle)
		{
			// On a missing key the default array itself is stored and returned, so any caller that
			// writes into it changes the shared static default for every bundle read later.
			string[] _value;
			if (_bundle.TryGetValue(AVAILABLE_CHIP_ID_ARRAY_KEY, out _value))
				return _value;
			// Writing the default back makes the bundle hold the key from now on, so the next read
			// takes the TryGetValue branch and sees the same instance.
			_bundle.SetValue(AVAILABLE_CHIP_ID_ARRAY_KEY, AVAILABLE_CHIP_ID_ARRAY_VALUE_DEFAULT);
			return AVAILABLE_CHIP_ID_ARRAY_VALUE_DEFAULT;
		}

		/// <summary>
		/// Устанавливает доступные для генерации идентификаторы фишек.
		/// </summary>
		public static void SetAvailableChipIdArray(Bundle _bundle, string[] _value)
		{
			// Stores the given array as is, with no length or null check, so keeping it the same
			// length as the probability array is up to the caller.
			_bundle.SetValue(AVAILABLE_CHIP_ID_ARRAY_KEY, _value);
		}

		/// <summary>
		/// Возвращает список вероятностей появления фишек.
		/// </summary>
		public static float[] GetChipGenerationProbabilityArray(Bundle _bundle)
		{
			// Indices are meant to line up with the chip id array; the defaults are three ids and
			// three weights of 1, so each default chip gets an equal share.
			float[] _value;
			if (_bundle.TryGetValue(CHIP_GENERATION_PROBABILITY_ARRAY_KEY, out _value))
				return _value;
			// The default array is stored by reference here too; editing an element of the
			// returned array alters the default for every bundle.
			_bundle.SetValue(CHIP_GENERATION_PROBABILITY_ARRAY_KEY, CHIP_GENERATION_PROBABILITY_ARRAY_VALUE_DEFAULT);
			return CHIP_GENERATION_PROBABILITY_ARRAY_VALUE_DEFAULT;
		}

		/// <summary>
		/// Устанавливает список вероятностей появления фишек.
		/// </summary>
		public static void SetChipGenerationProbabilityArray(Bundle _bundle, float[] _value)
		{
			_bundle.SetValue(CHIP_GENERATION_PROBABILITY_ARRAY_KEY, _value);
		}

		/// <summary>
		/// Возвращает значение автоматической отрисовки поля после решения.
		/// </summary>
		public static bool GetAutoFill(Bundle _bundle)
		{
			// Missing key falls back to true and persists it, so a first read both returns and
			// stores the default.
			bool _value;
			if (_bundle.TryGetValue(AUTO_FILL_KEY, out _value))
				return _value;
			_bundle.SetValue(AUTO_FILL_KEY, AUTO_FILL_VALUE_DEFAULT);
			return AUTO_FILL_VALUE_DEFAULT;
		}

		/// <summary>
		/// Устанавливает значение автоматической отрисовки поля после решения.
		/// </summary>
		public static void SetAutoFill(Bundle _bundle, bool _value)
		{
			_bundle.SetValue(AUTO_FILL_KEY, _value);
		}

		/// <summary>
		/// Возвращает значение уникальной генерации фишек внутри чанка.
		/// </summary>
		public static bool GetUniqueChipGeneration(Bundle _bundle)
		{
			// Same read-or-store pattern as the other getters: an absent key becomes true in the
			// bundle.
			bool _value;
			if (_bundle.TryGetValue(UNIQUE_CHIP_GENERATION_KEY, out _value))
				return _value;
			_bundle.SetValue(UNIQUE_CHIP_GENERATION_KEY, UNIQUE_CHIP_GENERATION_VALUE_DEFAULT);
			return UNIQUE_CHIP_GENERATION_VALUE_DEFAULT;
		} 

		/// <summary>
		/// Устанавливает значение уникальной генерации фишек внутри чанка.
		/// </summary>
		public static void SetUniqueChipGeneration(Bundle _bundle, bool _value)
		{
			_bundle.SetValue(UNIQUE_CHIP_GENERATION_KEY, _value);
		}

		#endregion
	}
}
