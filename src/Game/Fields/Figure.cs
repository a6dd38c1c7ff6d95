using UnityEngine;
using Framework.Types;
using Game.Chips;
using System;
using System.Collections.Generic;

namespace Game.Fields
{
	/// <summary>
	/// Представляет Фигуру, инкапсулирующую Список объектов типа Chip.
	/// </summary>
	[Serializable]
	public sealed class Figure
	{
		/// <summary>
		/// Идентификатор целевой фишки.
		/// </summary>
		[UnityEngine.SerializeField, Tooltip("Идентификатор целевой фишки.")]
		private string m_targetChipId = string.Empty;

		/// <summary>
		/// Список объектов Chip.
		/// </summary>
		[ReadOnly, SerializeField, Tooltip("Список объектов Chip.")]
		private List<Chip> m_chipList;

		/// <summary>
		/// Исходная фишка.
		/// </summary>
		[ReadOnly, SerializeField, Tooltip("Исходная фишка.")]
		private Chip m_sourceChip;

		/// <summary>
		/// Возвращает или задает список объектов Chip.
		/// </summary>
		public List<Chip> ChipList
		{
			get
			{
				// Created on first read so callers can add chips without a null check, including
				// after deserialization left the field null.
				if (m_chipList == null)
					m_chipList = new List<Chip>();
				return m_chipList;
			}
			set
			{
				// Setting null is allowed; the next get replaces it with a fresh empty list.
				m_chipList = value;
			}
		}

		/// <summary>
		/// Возвращает или задает исходную фишку.
		/// </summary>
		public Chip SourceChip
		{
			// Plain field access with no validation; the chip may be null or destroyed.
			get { return m_sourceChip; }
			set { m_sourceChip = value; }
		}

		/// <summary>
		/// Возвращает или задает идентификатор целевой фишки.
		/// </summary>
		public string TargetChipId
		{
			get { return m_targetChipId; }
			set { m_targetChipId = value; }
		}
	}
}
