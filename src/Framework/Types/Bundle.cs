/*
 * Serializable store of string values and string-array values, each looked up by key in its own
 * list, so the same key may appear once in each. Setters overwrite the first entry whose key
 * matches or append a new one, and getters report whether the key was found. Both lists are
 * created lazily, so a bundle still works when it is deserialized with null lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Types
{
	[Serializable]
	public sealed class Bundle
	{
		#region Properties.

		/// <summary>
		/// Never returns null: a null backing list is replaced by an empty one on first read.
		/// </summary>
		public List<Element> ElementList
		{
			get
			{
				if (m_elementList == null) m_elementList = new List<Element>();
				return m_elementList;
			}
			set
			{
				m_elementList = value;
			}
		}

		public List<ElementArray> ElementArrayList
		{
			get
			{
				if (m_elementArrayList == null) m_elementArrayList = new List<ElementArray>();
				return m_elementArrayList;
			}
			set
			{
				m_elementArrayList = value;
			}
		}

		#endregion
		#region Methods (Public).

		public void SetValue(string _key, string _value)
		{
			// Linear search where the first match wins; a null key matches only an entry stored
			// with a null key.
			Element element = ElementList.Find((Element x) => { return x.Key == _key; });
			if (element == null)
			{
				element = new Element();
				element.Key = _key;
				element.Value = _value;
				ElementList.Add(element);
			}
			else
			{
				element.Value = _value;
			}
		}

		public void SetValue(string _key, string[] _value)
		{
			ElementArray element = ElementArrayList.Find((ElementArray x) => { return x.Key == _key; });
			if (element == null)
			{
				element = new ElementArray();
				element.Key = _key;
				// The caller's array is stored by reference, so later edits to that array change
				// the stored value.
				element.Value = _value;
				ElementArrayList.Add(element);
			}
			else
			{
				element.Value = _value;
			}
		}

		/// <summary>
		/// Reports false and null when no entry has the key; a stored null value still returns
		/// true.
		/// </summary>
		public bool TryGetValue(string _key, out string _value)
		{
			Element element = ElementList.Find((Element x) => { return x.Key == _key; });
			if (element == null)
			{
				_value = null;
				return false;
			}
			else
			{
				_value = element.Value;
				return true;
			}
		}

		public bool TryGetValue(string _key, out string[] _value)
		{
			ElementArray elementArray = ElementArrayList.Find((ElementArray x) => { return x.Key == _key; });
			if (elementArray == null)
			{
				_value = null;
				return false;
			}
			else
			{
				_value = elementArray.Value;
				return true;
			}
		}

		/// <summary>
		/// Order-sensitive: two bundles with the same pairs in a different order compare unequal,
		/// because entries are matched by index.
		/// </summary>
		public override bool Equals(object _object)
		{
			if (!(_object is Bundle)) return false;
			Bundle that = _object as Bundle;

			List<Element> elementList = that.ElementList;
			if (ElementList.Count != elementList.Count) return false;
			for (int i = 0; i < ElementList.Count; i++)
			{
				Element element0 = ElementList[i];
				Element element1 = elementList[i];

				if (element0.Key != element1.Key || element0.Value != element1.Value) return false;
			}

			List<ElementArray> elementArrayList = that.ElementArrayList;
			if (ElementArrayList.Count != elementArrayList.Count) return false;
			for (int i = 0; i < ElementArrayList.Count; i++)
			{
				ElementArray elementArray0 = ElementArrayList[i];
				ElementArray elementArray1 = elementArrayList[i];

				// Array entries are compared with ElementArray.Equals, so their contents are
				// compared rather than their references.
				if (!elementArray0.Equals(elementArray1)) return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion
		#region Nested types.

		[Serializable]
		public class Element : KeyValue<string, string>
		{

		}

		[Serializable]
		public class ElementArray : KeyValue<string, string[]>
		{
			/// <summary>
			/// Compares keys, then array lengths, then each string in order, so {"a","b"} and
			/// {"b","a"} differ.
			/// </summary>
			public override bool Equals(object _object)
			{
				if (!(_object is ElementArray)) return false;
				ElementArray that = _object as ElementArray;

				if (Key != that.Key) return false;

				string[] valueArray = that.Value;
				if(Value.Length != valueArray.Length) return false;
				for (int i = 0; i < Value.Length; i++)
				{
					string value0 = Value[i];
					string value1 = valueArray[i];
					if (value0 != value1) return false;
				}

				return true;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}

		#endregion
		#region Fields (Private).

		[SerializeField, Tooltip("Список объектов Element.")]
		private List<Element> m_elementList;

		[SerializeField, Tooltip("Список объектов ElementArray.")]
		private List<ElementArray> m_elementArrayList;

		#endregion
	}
}
