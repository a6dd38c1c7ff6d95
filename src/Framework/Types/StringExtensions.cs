/*
 * Parses strings, singly or element by element, with System.Convert. A null string gives false or
 * 0, and text that doesn't parse throws FormatException. Ints out of range throw
 * OverflowException, and the array forms stop at the first failure.
 */
namespace Framework.Types
{
	using System;

	public static class StringExtensions
	{
		#region Methods (Public-Static).

		public static bool ConvertToBoolean(this string _instance)
		{
			// Accepts "True" or "False" in any letter case, with surrounding white space allowed.
			return Convert.ToBoolean(_instance);
		}

		public static bool[] ConvertToBoolean(this string[] _instance)
		{
			bool[] result = new bool[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = Convert.ToBoolean(_instance[i]);
			return result;
		}

		public static int ConvertToInt32(this string _instance)
		{
			return Convert.ToInt32(_instance);
		}

		public static int[] ConvertToInt32(this string[] _instance)
		{
			int[] result = new int[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = Convert.ToInt32(_instance[i]);
			return result;
		}

		public static float ConvertToSingle(this string _instance)
		{
			return Convert.ToSingle(_instance);
		}

		public static float[] ConvertToSingle(this string[] _instance)
		{
			float[] result = new float[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = Convert.ToSingle(_instance[i]);
			return result;
		}

		#endregion
	}
}
