/*
 * Turns ints, singly or per element, into decimal text with Convert.ToString and the current
 * culture; a null array throws.
 */
namespace Framework.Types
{
	using System;

	public static class Int32Extensions
	{
		#region Methods (Public-Static).

		public static string ConvertToString(this int _instance)
		{
			return Convert.ToString(_instance);
		}

		public static string[] ConvertToString(this int[] _instance)
		{
			string[] result = new string[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = Convert.ToString(_instance[i]);
			return result;
		}

		#endregion
	}
}
