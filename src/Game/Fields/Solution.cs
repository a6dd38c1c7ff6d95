using System;
using Game.Chips;
using Framework.Types;
using UnityEngine;

namespace Game.Fields
{
	/// <summary>
	/// Представляет Решение, содержащее два объекта Chip.
	/// </summary>
	[Serializable]
	public sealed class Solution
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Solution(Chip _firstChip, Chip _secondChip)
		{
			// Either chip may be null; Hint.Show refuses a solution with a null chip.
			FirstChip = _firstChip;
			SecondChip = _secondChip;
		}

		/// <summary>
		/// Первый объект Chip.
		/// </summary>
		[ReadOnly, SerializeField, Tooltip("Первый объект Chip.")]
		private Chip m_firstChip;
		/// <summary>
		/// Второй объект Chip.
		/// </summary>
		[ReadOnly, SerializeField, Tooltip("Второй объект Chip.")]
		private Chip m_secondChip;

		/// <summary>
		/// Возвращает первый объект Chip.
		/// </summary>
		public Chip FirstChip
		{
			get { return m_firstChip; }
			private set { m_firstChip = value; }
		}
		/// <summary>
		/// Возвращает второй объект Chip.
		/// </summary>
		public Chip SecondChip
		{
			get { return m_secondChip; }
			private set { m_secondChip = value; }
		}
	}
}
