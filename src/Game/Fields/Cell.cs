/*
 * Places a field cell at its column and row and links it to its parent field and to the slot among
 * its children.
 */
using Framework.Types;
using Game.Slots;
using UnityEngine;

namespace Game.Fields
{
	[DisallowMultipleComponent]
	public sealed class Cell : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Строка.")]
		private int m_column;

		[SerializeField]
		[Tooltip("Столбец.")]
		private int m_row;

		[SerializeField]
		private SquareField m_field;

		[SerializeField]
		private Slot m_slot;

		[SerializeField]
		private bool m_locked;

		public int Column { get => m_column; set => m_column = value; }

		public SquareField Field { get => m_field; private set => m_field = value; }

		public int Row { get => m_row; set => m_row = value; }

		public Slot Slot
		{
			get
			{
				return m_slot;
			}
			private set
			{
				// Setting the slot also writes it into the field's cache at this cell's
				// coordinates, so Field must already be set.
				m_slot = value;
				int column = Column;
				int row = Row;
				SquareField field = Field;
				Cache cache = field.Cache;
				cache.SetSlot(column, row, value);
			}
		}

		public bool Locked
		{
			get
			{
				return m_locked;
			}
			set
			{
				m_locked = value;
			}
		}

		private void Start()
		{
			SquareField field = Field;
			int columnCount = field.ColumnCount;
			int rowCount = field.RowCount;
			Vector3 vector = new Vector3(columnCount - 1, rowCount - 1);
			int column = Column;
			int row = Row;
			Vector3 a = new Vector3(column, row);
			Vector3 b = 0.5f * vector;
			// Centres the grid on the field's origin at one unit per cell: with 5 columns and 3
			// rows, cell (0, 0) sits at (-2, -1) and cell (4, 2) at (2, 1).
			base.transform.localPosition = a - b;
		}

		public void Initialize()
		{
			SquareField componentInParent = GetComponentInParent<SquareField>();
			Slot componentInChildren = GetComponentInChildren<Slot>();
			Field = componentInParent;
			Slot = componentInChildren;
		}
	}
}
