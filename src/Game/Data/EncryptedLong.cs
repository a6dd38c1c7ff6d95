using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Хранит зашифрованный <see cref="long"/>.
	/// </summary>
	[Serializable]
	public class EncryptedLong
	{
		/// <summary>
		/// Зашифрованные данные.
		/// </summary>
		[SerializeField]
		private long m_data;

		/// <summary>
		/// Ключ для шифрования.
		/// </summary>
		private static readonly long KEY = 1003192075855597024;

		public EncryptedLong()
		{
			// A new instance reads back as 0.
			m_data = Crypt(0);
		}

		/// <summary>
		/// Значение.
		/// </summary>
		public long Value
		{
			get
			{
				return Crypt(m_data);
			}
			set
			{
				m_data = Crypt(value);
			}
		}

		/// <summary>
		/// Шифрует указанное значение.
		/// </summary>
		public static long Crypt(long _value)
		{
			// Applying this twice gives back the original value.
			return _value ^ KEY;
		}
	}
}
