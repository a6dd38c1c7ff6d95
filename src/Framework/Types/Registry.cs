/*
 * Keeps one shared, duplicate-free list of instances per MonoBehaviour type T, in order of
 * registration. MainInstance is the earliest registered instance still present, or null when there
 * is none. InstanceArray returns a fresh copy, so callers may change registrations while iterating
 * over it.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Framework.Types
{
	public static class Registry<T> where T : MonoBehaviour
	{
		#region Properties.

		public static T[] InstanceArray
		{
			get
			{
				T[] result = InstanceList.ToArray();
				return result;
			}
		}

		private static List<T> InstanceList
		{
			get
			{
				if (m_instanceList == null) m_instanceList = new List<T>();
				return m_instanceList;
			}
		}

		public static T MainInstance { get { return InstanceList.Count > 0 ? InstanceList[0] : null; } }

		#endregion
		#region Methods (Public-Static).

		public static bool Add(T _instance)
		{
			if (InstanceList.Contains(_instance)) return false;
			InstanceList.Add(_instance);

			return true;
		}

		public static bool Remove(T _instance)
		{
			if (InstanceList.Contains(_instance))
			{
				InstanceList.Remove(_instance);
				return true;
			}

			return false;
		}

		#endregion
		#region Fields (Private-Static).

		private static List<T> m_instanceList;

		#endregion
	}
}
