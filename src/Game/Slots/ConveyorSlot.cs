/*
 * One link of a conveyor chain on a square field. Each slot stores its own id and the id of the
 * slot it feeds. At Start it scans the field's conveyor slots for the one feeding it (source) and
 * the one it feeds (target). When both are found it picks a sprite and flips from the side and
 * adjacency of each neighbour. A field-update-end event arms the slot, and the next DoUpdate moves
 * its chip to the target in a coroutine. The coroutine uses a different animation for an adjacent
 * or a distant target. Start matches on the ids read in Load.
 */
using System.Collections;
using Framework.Events;
using Framework.Types;
using Game.Events;
using Game.Fields;
using Game.Services;
using UnityEngine;

namespace Game.Slots {
					[RequireComponent(typeof(SpriteRenderer))]
					public sealed class ConveyorSlot : Slot, IFieldUpdateEndHandler, IUpdatable {
							/// <summary>
							/// Records whether the target is adjacent or elsewhere. It stays
							/// Unknown when Start finds no target.
							/// </summary>
							private enum ETargetLocation {
									Unknown = 0,
									Near = 0x0400,
									Distant = 0x0800,
							}

							/// <summary>
							/// Set by the field-update-end event and cleared when a move starts, so
							/// one event leads to at most one move.
							/// </summary>
							[SerializeField]
							private bool m_canUpdate;

							[SerializeField]
							[Tooltip("Идентификатор конвейера.")]
							private int m_conveyorId;

							/// <summary>
							/// Filled in by Start from the field's conveyor slots.
							/// </summary>
							[SerializeField, ReadOnly]
							[Tooltip("Исходный конвейер.")]
							private ConveyorSlot m_sourceConveyorSlot;

							[SerializeField]
							[Tooltip("Массив спрайтов.")]
							private Sprite[] m_spriteArray;

							[SerializeField]
							[Tooltip("Идентификатор целевого конвейера.")]
							private int m_targetConveyorId;

							[SerializeField, ReadOnly]
							[Tooltip("Целевой конвейер.")]
							private ConveyorSlot m_targetConveyorSlot;

							[SerializeField, ReadOnly]
							[Tooltip("Флаг относительного местоположения целевого конвейера.")]
							private ETargetLocation m_targetLocation;

							private bool CanUpdate {
									get {
											return m_canUpdate;
									}
									set {
											m_canUpdate = value;
									}
							}

							public int ConveyorId {
									get {
											return m_conveyorId;
									}
									private set {
											m_conveyorId = value;
									}
							}

							public ConveyorSlot SourceConveyorSlot {
									get {
											return m_sourceConveyorSlot;
									}
									private set {
											m_sourceConveyorSlot = value;
									}
							}

							public int TargetConveyorId {
									get {
											return m_targetConveyorId;
									}
									private set {
											m_targetConveyorId = value;
									}
							}

							public ConveyorSlot TargetConveyorSlot {
									get {
											return m_targetConveyorSlot;
									}
									private set {
											m_targetConveyorSlot = value;
									}
							}

							private ETargetLocation TargetLocation {
									get {
											return m_targetLocation;
									}
									set {
											m_targetLocation = value;
									}
							}

							private Sprite[] SpriteArray {
									get {
											if (m_spriteArray.Length == 0) {
														m_spriteArray = new Sprite[] { };
											}
											return m_spriteArray;
									}
							}

							/// <summary>
							/// Registration follows the enabled state, so a disabled slot is not
							/// armed by field updates.
							/// </summary>
							private void OnDisable() {
									IEventServiceProvider eventServiceProvider = EventServiceProvider;
									eventServiceProvider.RemoveListener<IFieldUpdateEndHandler>(this);
							}

							private void OnEnable() {
									IEventServiceProvider eventServiceProvider = EventServiceProvider;
									eventServiceProvider.AddListener<IFieldUpdateEndHandler>(this);
							}

							protected override void OnDrawGizmosSelected() {
									base.OnDrawGizmosSelected();

									Transform targetConveyorSlotTransform = TargetConveyorSlot.transform;
							}

							protected override void Reset() {
									base.Reset();

									ConveyorId = ConveyorSlotUtility.CONVEYOR_ID_VALUE_DEFAULT;
									TargetConveyorId = ConveyorSlotUtility.TARGET_CONVEYOR_ID_VALUE_DEFAULT;
							}

							/// <summary>
							/// Searches only the conveyor slots under this slot's field, and the
							/// first match wins when ids repeat. TargetLocation is decided here
							/// once and not recomputed. A slot missing either link keeps its
							/// current sprite.
							/// </summary>
							private void Start() {
									Cell cell = Cell;
									SquareField squareField = cell.Field;
									ConveyorSlot[] conveyorSlotArray = squareField.GetComponentsInChildren<ConveyorSlot>();
									ConveyorSlot conveyorSlot;
									if (TryFindSourceConveyorSlot(conveyorSlotArray, out conveyorSlot)) {
													SourceConveyorSlot = conveyorSlot;
									}
									if (TryFindTargetConveyorSlot(conveyorSlotArray, out conveyorSlot)) {
													TargetConveyorSlot = conveyorSlot;
													if (IsNear(TargetConveyorSlot)) {
																	TargetLocation = ETargetLocation.Near;
													}
													else {
																	TargetLocation = ETargetLocation.Distant;
													}
									}
									if (SourceConveyorSlot != null &&
											TargetConveyorSlot != null) {
													UpdateSprite();
									}
							}

							/// <summary>
							/// A key missing from the bundle yields 0, and ConveyorSlotUtility also
							/// writes that default back into the bundle.
							/// </summary>
							public override void Load(Bundle _bundle) {
									base.Load(_bundle);

									ConveyorId = ConveyorSlotUtility.GetConveyorId(_bundle);
									TargetConveyorId = ConveyorSlotUtility.GetTargetConveyorId(_bundle);
							}

							#region IFieldUpdateEndHandler implementation
							/// <summary>
							/// Only arms the slot; the chip moves on the next DoUpdate.
							/// </summary>
							void IFieldUpdateEndHandler.OnFieldUpdateEnd() {
									CanUpdate = true;
							}
							#endregion

							#region IUpdatable implementation
							bool IUpdatable.NeedUpdate {
									get {
											return CanUpdate;
									}
							}
							/// <summary>
							/// While the level is missing or IsPartyUp is set, it returns null and
							/// leaves the slot armed, so a later call retries. Otherwise it disarms
							/// first and returns the coroutine so the caller can wait for the move.
							/// </summary>
							YieldInstruction IUpdatable.DoUpdate() {
									if (CanUpdate) {
													Cell cell = Cell;
													SquareField squareField = cell.Field;
													Game.Levels.Level level = squareField.Level;
													if (level == null || level.IsPartyUp) {
																	return null;
													}

													CanUpdate = false;

													return StartCoroutine(DoUpdateRoutine());
									}
									return null;
							}
							#endregion

							/// <summary>
							/// Moves the chip held by this slot from the chip's current slot to the
							/// target. With no chip it ends at once. If a chip is present,
							/// TargetConveyorSlot must be set.
							/// </summary>
							private IEnumerator DoUpdateRoutine() {
									Game.Chips.Chip chip = Chip;
									if (chip != null) {
													Transform chipTransform = chip.transform;

													Slot slot0 = chip.Slot;
													ConveyorSlot slot1 = TargetConveyorSlot;

													Transform slot1Transform = slot1.transform;

													// The old slot is emptied and a frame passes before
													// the target takes the chip, so for one frame
													// neither slot holds it.
													slot0.Chip = null;
													yield return null;

													chip.Slot = slot1;
													chipTransform.SetParent(slot1Transform.transform);

													// The target refuses to keep chips while the
													// animation runs and accepts them again after it
													// ends.
													slot1.CanKeepChip = false;
													slot1.Chip = chip;
													if (TargetLocation == ETargetLocation.Near) {
																	yield return chip.DoAnimationChipMoveByConveyorSlot0(slot1Transform.position, 0.00f);
													}
													else {
																	yield return chip.DoAnimationChipMoveByConveyorSlot1(slot1Transform.position, 0.00f);
													}
													slot1.CanKeepChip = true;
									}
							}

							/// <summary>
							/// The field decides adjacency, not this slot.
							/// </summary>
							private bool IsNear(ConveyorSlot _otherConveyorSlot) {
									Cell cell = Cell;
									SquareField squareField = cell.Field;
									return squareField.IsNear(this, _otherConveyorSlot);
							}

							/// <summary>
							/// Finds the first slot whose ConveyorId equals this slot's
							/// TargetConveyorId; the out value is null when none matches.
							/// </summary>
							private bool TryFindTargetConveyorSlot(ConveyorSlot[] _conveyorSlotArray, out ConveyorSlot _conveyorSlot) {
									if (_conveyorSlotArray.Length > 0) {
													for (int i = 0; i < _conveyorSlotArray.Length; i++) {
																	ConveyorSlot conveyorSlot = _conveyorSlotArray[i];
																	if (conveyorSlot.ConveyorId == TargetConveyorId) {
																					_conveyorSlot = conveyorSlot;
																					return true;
																	}
													}
									}
									_conveyorSlot = null;
									return false;
							}

							/// <summary>
							/// Reverse lookup for the first slot whose TargetConveyorId equals this
							/// slot's ConveyorId, which is the slot feeding this one.
							/// </summary>
							private bool TryFindSourceConveyorSlot(ConveyorSlot[] _conveyorSlotArray, out ConveyorSlot _conveyorSlot) {
									if (_conveyorSlotArray.Length > 0) {
													for (int i = 0; i < _conveyorSlotArray.Length; i++) {
																	ConveyorSlot conveyorSlot = _conveyorSlotArray[i];
																	if (conveyorSlot.TargetConveyorId == ConveyorId) {
																					_conveyorSlot = conveyorSlot;
																					return true;
																	}
													}
									}
									_conveyorSlot = null;
									return false;
							}

							/// <summary>
							/// sourceSide is the direction from the source to this slot, and
							/// targetSide is the direction from this slot to the target. With both
							/// neighbours adjacent, indices 0 and 1 cover the same side in and out,
							/// and 2 and 3 cover turns. Adjacent-in only uses 6 or 7, adjacent-out
							/// only uses 4 or 5, and neither uses 8 or 9. flipX and flipY mirror
							/// these for the other directions. Here the flips are only ever set to
							/// true.
							/// </summary>
							private void UpdateSprite() {
									bool isNear0 = IsNear(SourceConveyorSlot);

									Transform sourceConveyorSlotTransform = SourceConveyorSlot.transform;
									Vector3 _normalizedDeltaPosition0 = transform.position - sourceConveyorSlotTransform.position;
									Side sourceSide = _normalizedDeltaPosition0.ConvertToSide();

									bool isNear1 = IsNear(TargetConveyorSlot);

									Transform targetConveyorSlotTransform = TargetConveyorSlot.transform;
									Vector3 _normalizedDeltaPosition1 = targetConveyorSlotTransform.position - transform.position;
									Side targetSide = _normalizedDeltaPosition1.ConvertToSide();

									// Stays 0 for any side pair not listed below, for example
									// source TopCenter with target BottomCenter.
									int spriteIndex = 0;

									if (isNear0) {
													if (isNear1) {
																	if (sourceSide == Side.BottomCenter) {
																					if (targetSide == Side.BottomCenter) {
																									spriteIndex = 0;
																					}
																					else if (targetSide == Side.MiddleLeft) {
																									spriteIndex = 2;
																									SpriteRenderer spriteRenderer = GetSpriteRenderer();
																									spriteRenderer.flipX = true;
																					}
																					else if (targetSide == Side.MiddleRight) {
																									spriteIndex = 2;
																					}

																					// Applies to every BottomCenter source, so flips
																					// combine. A MiddleLeft target ends with index 2 and
																					// both flipX and flipY set.
																					SpriteRenderer spriteRenderer1 = GetSpriteRenderer();
																					spriteRenderer1.flipY = true;
																	}
																	else if (sourceSide == Side.MiddleLeft) {
																					if (targetSide == Side.BottomCenter) {
																									spriteIndex = 3;
																					}
																					else if (targetSide == Side.MiddleLeft) {
																									spriteIndex = 1;
																					}
																					else if (targetSide == Side.TopCenter) {
																									spriteIndex = 3;
																									SpriteRenderer spriteRenderer = GetSpriteRenderer();
																									spriteRenderer.flipY = true;
																					}

																					// Applies to every MiddleLeft source. A TopCenter
																					// target thus gives index 3 with both flips.
																					SpriteRenderer spriteRenderer1 = GetSpriteRenderer();
																					spriteRenderer1.flipX = true;
																	}
																	else if (sourceSide == Side.MiddleRight) {
																					if (targetSide == Side.BottomCenter) {
																									spriteIndex = 3;
																					}
																					else if (targetSide == Side.MiddleRight) {
																									spriteIndex = 1;
																					}
																					else if (targetSide == Side.TopCenter) {
																									spriteIndex = 3;
																									SpriteRenderer spriteRenderer = GetSpriteRenderer();
																									spriteRenderer.flipY = true;
																					}
																	}
																	else if (sourceSide == Side.TopCenter) {
																					if (targetSide == Side.MiddleLeft) {
																									spriteIndex = 2;
																									SpriteRenderer spriteRenderer = GetSpriteRenderer();
																									spriteRenderer.flipX = true;
																					}
																					else if (targetSide == Side.MiddleRight) {
																									spriteIndex = 2;
																					}
																					else if (targetSide == Side.TopCenter) {
																									spriteIndex = 0;
																					}
																	}
													}
													else {
																	if (sourceSide == Side.BottomCenter) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipY = true;
																					spriteIndex = 6;
																	}
																	else if (sourceSide == Side.MiddleLeft) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipX = true;
																					spriteIndex = 7;
																	}
																	else if (sourceSide == Side.MiddleRight) {
																					spriteIndex = 7;
																	}
																	else if (sourceSide == Side.TopCenter) {
																					spriteIndex = 6;
																	}
													}
									}
									else {
													if (isNear1) {
																	if (targetSide == Side.BottomCenter) {
																					spriteIndex = 4;
																	}
																	else if (targetSide == Side.MiddleLeft) {
																					spriteIndex = 5;
																	}
																	else if (targetSide == Side.MiddleRight) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipX = true;
																					spriteIndex = 5;
																	}
																	else if (targetSide == Side.TopCenter) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipY = true;
																					spriteIndex = 4;
																	}
													}
													else {
																	if (sourceSide == Side.BottomCenter) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipY = true;
																					spriteIndex = 8;
																	}
																	else if (sourceSide == Side.MiddleLeft) {
																					SpriteRenderer spriteRenderer = GetSpriteRenderer();
																					spriteRenderer.flipX = true;
																					spriteIndex = 9;
																	}
																	else if (sourceSide == Side.MiddleRight) {
																					spriteIndex = 9;
																	}
																	else if (sourceSide == Side.TopCenter) {
																					spriteIndex = 8;
																	}
													}
									}

									// An index past the end of the array clears the sprite instead
									// of throwing.
									Sprite sprite = spriteIndex < SpriteArray.Length ? SpriteArray[spriteIndex] : null;
									SpriteRenderer spriteRenderer2 = GetSpriteRenderer();
									spriteRenderer2.sprite = sprite;
							}
					}
}
