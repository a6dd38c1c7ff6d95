/*
 * Turns bools, singly or element by element, into the text Convert.ToString gives, "True" or
 * "False"; a null array throws.
 */
namespace Framework.Types
{
	public static class BooleanExtensions
	{
		#region Methods (Public-Static).

		public static string ConvertToString(this bool _instance)
		{
			return System.Convert.ToString(_instance);
		}

		public static string[] ConvertToString(this bool[] _instance)
		{
			string[] result = new string[_instance.Length];
			for (int i = 0; i < _instance.Length; i++) result[i] = System.Convert.ToString(_instance[i]);
			return result;
		}

		#endregion
	}
}
