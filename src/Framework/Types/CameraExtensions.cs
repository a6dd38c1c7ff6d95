/*
 * Extension-method forms of the four CameraUtility size queries; each passes the camera straight
 * through, so they behave exactly as the static calls do.
 */
using UnityEngine;

namespace Framework.Types
{
	public static class CameraExtensions
	{
		#region Methods (Public-Static).

		public static float GetHeightExpand(this Camera _instance)
		{
			return CameraUtility.GetHeightExpand(_instance);
		}

		public static float GetHeightShrink(this Camera _instance)
		{
			return CameraUtility.GetHeightShrink(_instance);
		}

		public static float GetWidthExpand(this Camera _instance)
		{
			return CameraUtility.GetWidthExpand(_instance);
		}

		public static float GetWidthShrink(this Camera _instance)
		{
			return CameraUtility.GetWidthShrink(_instance);
		}

		#endregion
	}
}
