/*
 * Serializable wrapper that holds customer entries as an array copied from an untyped list; a null
 * list yields an empty array.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Data
{
	[Serializable]
	public class CustomerInfoList
	{
		[SerializeField]
		private CustomerInfo[] m_customerInfoArray;

		public CustomerInfoList(IList _data)
		{
			if (_data == null)
			{
				m_customerInfoArray = new CustomerInfo[] { };
			}
			else
			{
				m_customerInfoArray = new CustomerInfo[_data.Count];
				// Copies element references only; CopyTo throws if an element is not a
				// CustomerInfo.
				_data.CopyTo(m_customerInfoArray, 0);
			}
		}

		public int Length
		{
			get
			{
				return CustomerInfoArray.Length;
			}
		}

		public CustomerInfo[] CustomerInfoArray
		{
			get
			{
				// Replaces a null left by deserialization with an empty array.
				if (m_customerInfoArray == null)
				{
					m_customerInfoArray = new CustomerInfo[] { };
				}
				return m_customerInfoArray;
			}
		}
	}
}
