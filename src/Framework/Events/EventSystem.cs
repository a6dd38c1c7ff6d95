/*
 * Calls an action on every component of type T attached to a GameObject, in the order
 * GetComponents returns them; with none attached, nothing runs.
 */
using System;
using UnityEngine;

namespace Framework.Events
{
	public static class EventSystem<T> where T : IEventHandler
	{
		#region Methods (Public-Static).

		public static void Execute(GameObject _gameObject, Action<T> _action)
		{
			T[] componentArray = _gameObject.GetComponents<T>();

			int componentCount = componentArray.Length;
			if (componentCount > 0)
			{
				for (int i = 0; i < componentCount; i++)
				{
					T component = componentArray[i];
					_action.Invoke(component);
				}
			}
		}

		#endregion
	}
}
