/*
 * Adds bool, int and float overloads to Bundle by converting values to and from strings. Setters
 * store the text from the ConvertToString extensions, and getters parse stored text with the
 * StringExtensions converters. Scalars and arrays use separate lists, so a value stored as int[]
 * is not seen by the int getter.
 */
namespace Framework.Types
{
	public static class BundleExtensions
	{
		#region Methods (Public-Static).

		public static void SetValue(this Bundle _instance, string _key, bool _value)
		{
			// Any conversion exception is swallowed, leaving the bundle unchanged without
			// signalling the caller.
			try
			{
				string valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static void SetValue(this Bundle _instance, string _key, bool[] _value)
		{
			// A null array throws inside ConvertToString and is ignored here, so nothing is
			// stored.
			try
			{
				string[] valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static void SetValue(this Bundle _instance, string _key, int _value)
		{
			try
			{
				string valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static void SetValue(this Bundle _instance, string _key, int[] _value)
		{
			try
			{
				string[] valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static void SetValue(this Bundle _instance, string _key, float _value)
		{
			try
			{
				string valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static void SetValue(this Bundle _instance, string _key, float[] _value)
		{
			try
			{
				string[] valueConv = _value.ConvertToString();
				_instance.SetValue(_key, valueConv);
			}
			catch { }
		}

		public static bool TryGetValue(this Bundle _instance, string _key, out bool _value)
		{
			string value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				// A parse failure becomes false with the default value; for example, a stored
				// "yes" makes Convert.ToBoolean throw, so this returns false and false.
				try { _value = value.ConvertToBoolean(); return true; }
				catch { _value = false; return false; }
			}
			else
			{
				_value = false;
				return false;
			}
		}

		public static bool TryGetValue(this Bundle _instance, string _key, out bool[] _value)
		{
			string[] value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				try { _value = value.ConvertToBoolean(); return true; }
				catch { _value = null; return false; }
			}
			else
			{
				_value = null;
				return false;
			}
		}

		public static bool TryGetValue(this Bundle _instance, string _key, out int _value)
		{
			string value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				// Example: a stored "42" yields 42 and true, while "4.2" throws FormatException
				// and gives 0 and false.
				try { _value = value.ConvertToInt32(); return true; }
				catch { _value = 0; return false; }
			}
			else
			{
				_value = 0;
				return false;
			}
		}

		public static bool TryGetValue(this Bundle _instance, string _key, out int[] _value)
		{
			string[] value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				// One bad element fails the whole array: the result is null and false, not a
				// partial array.
				try { _value = value.ConvertToInt32(); return true; }
				catch { _value = null; return false; }
			}
			else
			{
				_value = null;
				return false;
			}
		}

		/// <summary>
		/// Parsing uses Convert.ToSingle with the current culture, as ConvertToString did when
		/// storing, so text written under one culture's decimal separator may not parse under
		/// another.
		/// </summary>
		public static bool TryGetValue(this Bundle _instance, string _key, out float _value)
		{
			string value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				try { _value = value.ConvertToSingle(); return true; }
				catch { _value = 0; return false; }
			}
			else
			{
				_value = 0;
				return false;
			}
		}

		public static bool TryGetValue(this Bundle _instance, string _key, out float[] _value)
		{
			string[] value = null;
			if (_instance.TryGetValue(_key, out value))
			{
				try { _value = value.ConvertToSingle(); return true; }
				catch { _value = null; return false; }
			}
			else
			{
				_value = null;
				return false;
			}
		}

		#endregion
	}
}
