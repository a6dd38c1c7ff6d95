/*
 * Maps each EColor value to a fixed opaque RGB colour; the extension method only forwards to
 * EColorUtility.
 */
using UnityEngine;

namespace Framework.Types
{
	public static class EColorExtension
	{
		#region Methods (Public-Static).

		public static UnityEngine.Color ConvertToColor(this EColor _instance)
		{
			return EColorUtility.ConvertToColor(_instance);
		}

		#endregion
	}

	public static class EColorUtility
	{
		#region Methods (Public-Static).

		public static UnityEngine.Color ConvertToColor(EColor _color)
		{
			UnityEngine.Color result;
			// Matches exact values only, so None, combined flags such as Blue | Red, and any
			// unlisted value fall through to the white default.
			switch (_color)
			{
				// Color32 converts implicitly to Color, scaling each byte into 0..1.
				case EColor.Blue: result = new Color32(139, 242, 255, 255); break;
				case EColor.Green: result = new Color32(222, 255, 126, 255); break;
				case EColor.Orange: result = new Color32(255, 207, 085, 255); break;
				case EColor.Purple: result = new Color32(255, 150, 251, 255); break;
				case EColor.Red: result = new Color32(255, 156, 187, 255); break;
				case EColor.Yellow: result = new Color32(255, 234, 145, 255); break;
				case EColor.Brown: result = new Color32(227, 185, 095, 255);break;
				default: result = new Color32(255, 255, 255, 255); break;
			}
			return result;
		}

		#endregion
	}
}
