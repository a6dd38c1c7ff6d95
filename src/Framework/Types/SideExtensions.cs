/*
 * Extension form of SideUtility.ConvertToVector2, returning the same direction vector.
 */
using UnityEngine;

namespace Framework.Types
{
	public static class SideExtensions
	{
		#region Methods (Public-Static).

		public static Vector2 ConvertToVector2(this Side _instance)
		{
			return SideUtility.ConvertToVector2(_instance);
		}

		#endregion
	}
}
