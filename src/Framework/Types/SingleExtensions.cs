/*
 * Turns floats, singly or per element, into text with Convert.ToString, which uses the current
 * culture's decimal separator; a null array throws.
 */
namespace Framework.Types
{
	using System;

	public static class SingleExtensions
	{
		#region Methods (Public-Static).

		public static string ConvertToString(this float _instance)
		{
			return Convert.ToString(_instance);
		}

		public static string[] ConvertToString(this float[] _instance)
		{
			string[] result = new string[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = Convert.ToString(_instance[i]);
			return result;
		}

		#endregion
	}
}
