using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// Хранит зашифрованный <see cref="float"/>.
	/// </summary>
	[Serializable]
	public class EncryptedFloat
	{
		/// <summary>
		/// Зашифрованные данные.
		/// </summary>
		[SerializeField]
		private float m_data;

		/// <summary>
		/// Ключ для шифрования.
		/// </summary>
		private static readonly int KEY = 233573856;

		/// <summary>
		/// Тип объединения значений.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct FloatAsInt
		{
			/// <summary>
			/// Значение типа <see cref="float"/>.
			/// </summary>
			[FieldOffset(0)]
			public float f;

			/// <summary>
			/// Значение типа <see cref="int"/>.
			/// </summary>
			[FieldOffset(0)]
			public int i;
		}

		public EncryptedFloat()
		{
			m_data = Crypt(0);
		}

		/// <summary>
		/// Значение.
		/// </summary>
		public float Value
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
		public static float Crypt(float _value)
		{
			// The int field is cleared first so the struct is fully assigned; both fields share
			// the same four bytes.
			FloatAsInt fai;
			fai.i = 0;
			fai.f = _value;
			// XOR on the raw bits, so calling Crypt twice restores the original value exactly.
			fai.i ^= KEY;
			return fai.f;
		}
	}
}
