/*
 * Base component linking a field cell to the chip and substrate it holds. The Chip and Substrate
 * setters also write their value into the field's cache at the cell's column and row, which keeps
 * that cache in step with the slots. Initialize finds the cell among the parents and the chip and
 * substrate among the children. Load reads the generate and keep flags from a level bundle.
 */
using Framework.Types;
using Game.Chips;
using Game.Effects;
using Game.Fields;
using Game.Levels;
using UnityEngine;

namespace Game.Slots {
					[DisallowMultipleComponent]
					public abstract class Slot : Entity {
							[SerializeField]
							[Tooltip("Может сгенерировать фишку.")]
							private bool m_canGenerateChip;

							[SerializeField]
							[Tooltip("Может хранить фишку.")]
							private bool m_canKeepChip;

							[SerializeField]
							private Cell m_cell;

							[SerializeField]
							private Chip m_chip;

							[SerializeField]
							private Substrates.Substrate m_substrate;

							private Effect _blastInSlot = null;

							public Effect BlastInSlot {
									get {
										return _blastInSlot; 
									}
									set {
										_blastInSlot = value;
									}
							}

							public bool CanGenerateChip {
									get {
											return m_canGenerateChip;
									}
									set {
											m_canGenerateChip = value;
									}
							}

							public bool CanKeepChip {
									get {
											return m_canKeepChip;
									}
									set {
											m_canKeepChip = value;
									}
							}

							public Cell Cell {
									get {
											return m_cell;
									}
									private set {
											m_cell = value;
									}
							}

							/// <summary>
							/// Every assignment, null included, goes through Cell and its field to
							/// reach the cache, so Cell must already be set.
							/// </summary>
							public Chip Chip {
									get {
											return m_chip;
									}
									set {
											m_chip = value;

											Cell cell = Cell;
											int column = cell.Column;
											int row = cell.Row;
											SquareField squareField = cell.Field;
											Cache cache = squareField.Cache;
											cache.SetChip(column, row, value);
									}
							}

							/// <summary>
							/// Unlike Chip and Substrate, this returns null when no cell is set
							/// instead of failing.
							/// </summary>
							public Field Field {
									get {
											Cell cell = Cell;
											if (cell == null) {
													return null;
											}
											Field field = cell.Field;
											return field;
									}
							}

							public Substrates.Substrate Substrate {
									get {
											return m_substrate;
									}
									set {
											m_substrate = value;

											Cell cell = Cell;
											int column = cell.Column;
											int row = cell.Row;
											SquareField squareField = cell.Field;
											Cache cache = squareField.Cache;
											cache.SetSubstrate(column, row, value);
									}
							}

							protected override void OnDrawGizmosSelected() {
									base.OnDrawGizmosSelected();

									Chip chip = Chip;
									// Green when the slot holds a chip, black when it is empty.
									Gizmos.color = chip == null ? Color.black : Color.green;
									Gizmos.DrawCube(transform.position, Vector3.one * 0.25f);
							}

							protected override void Reset() {
									base.Reset();

									CanGenerateChip = SlotUtility.CAN_GENERATE_CHIP_VALUE_DEFAULT;
									CanKeepChip = SlotUtility.CAN_KEEP_CHIP_VALUE_DEFAULT;
							}

							public override void Initialize() {
									Cell cell = GetComponentInParent<Cell>();
									Chip chip = GetComponentInChildren<Chip>();
									Substrates.Substrate substrate = GetComponentInChildren<Substrates.Substrate>();

									// Cell is assigned first because the Chip and Substrate
									// setters reach the cache through it.
									Cell = cell;
									Chip = chip;
									Substrate = substrate;
							}

							public override void Load(Bundle _bundle) {
									base.Load(_bundle);

									CanGenerateChip = SlotUtility.GetCanGenerateChip(_bundle);
									CanKeepChip = SlotUtility.GetCanKeepChip(_bundle);
							}
					}
}
