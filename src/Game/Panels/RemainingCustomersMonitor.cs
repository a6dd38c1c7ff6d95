/*
 * Gives the world position where a pointer should meet this monitor's rectangle: its left edge at
 * the vertical centre.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Game.Panels
{
	/// <summary>
	/// Монитор посетителей до конца уровня.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class RemainingCustomersMonitor : AComponent
	{
		public Vector3 GetPointerPosition()
		{
			Vector2 pivot     = RectTransform.pivot;
			Vector2 size      = RectTransform.sizeDelta;
			Vector3 lossyScale= RectTransform.lossyScale;
			// From the pivot, -pivot.x times the scaled width reaches the left edge and (0.5 -
			// pivot.y) times the scaled height reaches the middle; pivot (0.5, 0.5), size 200 by
			// 100 and scale 1 give offset (-100, 0).
			var posOffset     = new Vector3(   -pivot.x * size.x * lossyScale.x, (0.5f - pivot.y) * size.y * lossyScale.y);
			Vector3 pos       = RectTransform.position + posOffset;
			return pos;
		}
	}
}
