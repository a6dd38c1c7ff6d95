/*
 * Serializable column and row pair; its setters are private, so values come from the constructor
 * or from Unity's serialization of the fields.
 */
using System;
using UnityEngine;

namespace Game.Fields
{
	[Serializable]
	public sealed class CellInfo
	{
		[SerializeField]
		private int m_column;

		[SerializeField]
		private int m_row;

		public int Column { get => m_column; private set => m_column = value; }

		public int Row { get => m_row; private set => m_row = value; }

		public CellInfo(int _column, int _row)
		{
			Column = _column;
			Row = _row;
		}
	}
}
