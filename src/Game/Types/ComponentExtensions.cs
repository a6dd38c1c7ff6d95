/*
 * Deactivates a component's whole GameObject at once, since Unity only carries out Destroy at the
 * end of the frame.
 */
using UnityEngine;

namespace Game.Types
{
    public static class ComponentExtensions
    {
		public static void DestroyGameObject(this Component _instance)
		{
			GameObject instance = _instance.gameObject;

			instance.SetActive(false);
			Object.Destroy(instance);
		}
	}
}
