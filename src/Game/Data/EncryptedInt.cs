using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Хранит зашифрованный <see cref="int"/>.
	/// </summary>
	[Serializable]
	public class EncryptedInt
	{
		/// <summary>
		/// Зашифрованные данные.
		/// </summary>
		[SerializeField]
		private int m_data;

		/// <summary>
		/// Ключ для шифрования.
		/// </summary>
		private static readonly int KEY = 195936478;

		public EncryptedInt()
		{
			// A new instance reads back as 0 instead of the key.
			m_data = Crypt(0);
		}

		/// <summary>
		/// Значение.
		/// </summary>
		public int Value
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
		public static int Crypt(int _value)
		{
			// The same XOR both encodes and decodes, since x ^ k ^ k == x.
			return _value ^ KEY;
		}
	}
}
