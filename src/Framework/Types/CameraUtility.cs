/*
 * Derives a height or width value from an orthographic camera's size, choosing the formula by
 * whether the main game view is wider than it is tall. Expand and Shrink are opposites: where one
 * returns orthographicSize unchanged, the other divides or multiplies it by the camera aspect.
 */
using UnityEngine;

namespace Framework.Types
{
	public static class CameraUtility
	{
		#region Methods (Public-Static).

		public static float GetHeightExpand(Camera _camera)
		{
			Vector2 sizeOfGameView = Utility.GetSizeOfMainGameView();
			float orthographicSize = _camera.orthographicSize;
			// Example: a 1920x1080 view with aspect 1.78 and size 5 gives 5 / 1.78 ≈ 2.81, while a
			// portrait or square view gives 5.
			float configuratedHeight = (sizeOfGameView.x > sizeOfGameView.y) ? orthographicSize / _camera.aspect : orthographicSize;
			return configuratedHeight;
		}

		public static float GetHeightShrink(Camera _camera)
		{
			Vector2 sizeOfGameView = Utility.GetSizeOfMainGameView();
			float orthographicSize = _camera.orthographicSize;
			float configuratedHeight = (sizeOfGameView.x > sizeOfGameView.y) ? orthographicSize : orthographicSize / _camera.aspect;
			return configuratedHeight;
		}

		public static float GetWidthExpand(Camera _camera)
		{
			Vector2 sizeOfGameView = Utility.GetSizeOfMainGameView();
			float orthographicSize = _camera.orthographicSize;
			float configuratedWidth = (sizeOfGameView.x > sizeOfGameView.y) ? orthographicSize : orthographicSize * _camera.aspect;
			return configuratedWidth;
		}

		public static float GetWidthShrink(Camera _camera)
		{
			Vector2 sizeOfGameView = Utility.GetSizeOfMainGameView();
			float orthographicSize = _camera.orthographicSize;
			float configuratedWidth = (sizeOfGameView.x > sizeOfGameView.y) ? orthographicSize * _camera.aspect : orthographicSize;
			return configuratedWidth;
		}

		#endregion
	}
}
