/*
 * Maps a Side to a grid direction whose x and y are each -1, 0 or 1.
 */
using UnityEngine;

namespace Framework.Types
{
	public static class SideUtility
	{
		#region Methods (Public-Static).

		public static Vector2 ConvertToVector2(Side _side)
		{
			switch (_side)
			{
				case Side.None: return Vector2.zero;

				// Corners are not normalized: TopLeft gives (-1, 1), with a length of about 1.41.
				case Side.TopLeft: return Vector2.up + Vector2.left;
				case Side.TopCenter: return Vector2.up;
				case Side.TopRight: return Vector2.up + Vector2.right;

				case Side.MiddleLeft: return Vector2.left;
				case Side.MiddleRight: return Vector2.right;

				case Side.BottomLeft: return Vector2.down + Vector2.left;
				case Side.BottomCenter: return Vector2.down;
				case Side.BottomRight: return Vector2.down + Vector2.right;

				// Any value not listed, including combinations, gives zero.
				default: return Vector2.zero;
			}
		}

		#endregion
	}
}
