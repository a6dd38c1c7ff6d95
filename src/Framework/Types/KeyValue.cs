/*
 * Mutable key/value pair with serialized private fields; it compares by reference unless a
 * subclass overrides Equals.
 */
using UnityEngine;

namespace Framework.Types
{
	public class KeyValue<TKey, TValue>
	{
		#region Properties.

		[SerializeField, Tooltip("Ключ.")]
		private TKey m_key;

		public TKey Key { get { return m_key; } set { m_key = value; } }

		[SerializeField, Tooltip("Значение.")]
		private TValue m_value;

		public TValue Value { get { return m_value; } set { m_value = value; } }

		#endregion
	}
}
