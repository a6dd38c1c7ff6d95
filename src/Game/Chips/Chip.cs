/*
 * Abstract base for board pieces. It holds serialized capability flags, a colour, a group id,
 * points and the slot the chip sits in, and it reaches Cell and Field by walking slot→cell→field.
 * Every assignment to Slot stamps the chip from a counter shared by all chips, so MoveIndex orders
 * chips by when they last got a slot. Slot moves by teleport or conveyor raise SortingOrder while
 * moving. Shuffle moves take their duration from path length and a random speed, and the creation
 * animation flies the chip in from a random direction while fading it in, holding the chip's lock
 * throughout.
 */
using System;
using System.Collections;
using DG.Tweening;
using Framework;
using Framework.Events;
using Framework.Types;
using Game.Fields;
using Game.Services;
using Game.Slots;
using Game.Types;
using UnityEngine;

namespace Game.Chips
{
    public abstract class Chip : Entity, IColorChip
    {
        /// <summary>
        /// Bounds of the random speed used for both shuffle phases. Each call draws its own value.
        /// </summary>
        private const float SHUFFLE_SPEED_MIN = 12f;
        private const float SHUFFLE_SPEED_MAX = 16f;

        [SerializeField]
        [Tooltip("Можно взорвать.")]
        private bool m_canBlast;

        [SerializeField]
        [Tooltip("Можно комбинировать.")]
        private bool m_canCombine;

        [SerializeField]
        [Tooltip("Можно матчить.")]
        private bool m_canMatch;

        [SerializeField]
        [Tooltip("Можно двигать под действием гравитации.")]
        private bool m_canMove;

        [SerializeField]
        [Tooltip("Можно перемещать в перемешивания.")]
        private bool m_canReposition;

        [SerializeField]
        [Tooltip("Можно обменивать.")]
        private bool m_canSwap;

        [SerializeField]
        [Tooltip("Цвет.")]
        private EColor m_color;

        [SerializeField]
        [ReadOnly]
        [Tooltip("Компонент Field.")]
        private Field m_field;

        [SerializeField]
        [Tooltip("Идентификатор группы.")]
        private int m_groupId;

        /// <summary>
        /// Static, so one counter is shared by every Chip instance and keeps rising for as long as
        /// the class stays loaded. It is incremented on each Slot assignment.
        /// </summary>
        private static int m_lastMoveIndex;

        /// <summary>
        /// Copy of the shared counter taken at this chip's last Slot assignment. A larger value
        /// means a more recent assignment.
        /// </summary>
        [SerializeField]
        [Tooltip("Индекс движения.")]
        [ReadOnly]
        private int m_moveIndex;

        [SerializeField]
        private Int32Value m_points;

        [SerializeField]
        private Slot m_slot;

        public EColor Color
        {
            get
            {
                return m_color;
            }
        }

        public bool CanBlast
        {
            get
            {
                return m_canBlast;
            }
            set
            {
                m_canBlast = value;
            }
        }

        public bool CanCombine
        {
            get
            {
                return m_canCombine;
            }
            set
            {
                m_canCombine = value;
            }
        }

        public bool CanMatch
        {
            get
            {
                return m_canMatch;
            }
            set
            {
                m_canMatch = value;
            }
        }

        public bool CanMove
        {
            get
            {
                return m_canMove;
            }
            set
            {
                m_canMove = value;
            }
        }

        public bool CanReposition
        {
            get
            {
                return m_canReposition;
            }
            set
            {
                m_canReposition = value;
            }
        }

        public bool CanSwap
        {
            get
            {
                return m_canSwap;
            }
            set
            {
                m_canSwap = value;
            }
        }

        public Cell Cell
        {
            get
            {
                Slot slot = Slot;
                // Returns null when there is no slot, and Field below does the same when there is
                // no cell. Callers such as BoxChip that use Field without a check must only do so
                // while the chip is placed.
                if (slot == null)
                {
                    return null;
                }
                Cell cell = slot.Cell;
                return cell;
            }
        }

        public Field Field
        {
            get
            {
                Cell cell = Cell;
                if (cell == null)
                {
                    return null;
                }
                Field field = cell.Field;
                return field;
            }
        }

        public int GroupId
        {
            get
            {
                return m_groupId;
            }
        }

        public bool IsBusy
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public int MoveIndex
        {
            get
            {
                return m_moveIndex;
            }
        }

        public Int32Value Points
        {
            get
            {
                return m_points;
            }
        }

        public Slot Slot
        {
            get
            {
                return m_slot;
            }
            set
            {
                // The counter increments even when the same slot or null is assigned. If chips A
                // and then B are placed after the counter reached n, A gets n+1 and B gets n+2,
                // and moving A later gives it n+3.
                m_slot = value;

                ++m_lastMoveIndex;
                m_moveIndex = m_lastMoveIndex;
            }
        }

        public override void Initialize()
        {
            // GetComponentInParent also checks this object itself. Assigning through the property
            // stamps a move index even when no Slot is found and null is stored.
            Slot slot = GetComponentInParent<Slot>();
            Slot = slot;
        }

        //---------------------------------------------------------------------
        // Анимации по телепорту слота
        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipMoveByTeleportSlot(Vector3 _endPosition, float _delay = 0f)
        {
            // Three steps passed to DoSeries. The first adds 1024 to SortingOrder so the chip
            // draws above lower-ordered sprites, the second runs the teleport move with its
            // duration from ChipSettings, and the third subtracts the same 1024, so the order is
            // unchanged once all three have run.
            Func<YieldInstruction>[] routines = {
                () =>
                {
                    // Steps that only change sorting return null, since there is nothing to wait
                    // on.
                    SortingOrder += 1024;
                    return null;
                },
                () =>
                {
                    Transform chipTransform = Transform;
                    float chipMoveByTeleportSlotDuration = ChipSettings.ChipMoveByTeleportSlotDuration;
                    YieldInstruction instruction = chipTransform.DoAnimationChipMoveByTeleportSlot(_endPosition, chipMoveByTeleportSlotDuration, _delay);
                    return instruction;
                },
                () =>
                {
                    SortingOrder -= 1024;
                    return null;
                },
            };

            YieldInstruction instruction = this.DoSeries(routines);
            return instruction;
        }

        //---------------------------------------------------------------------
        // Анимации по конвейеру 0
        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipMoveByConveyorSlot0(Vector3 _endPosition, float _delay = 0f)
        {
            // Same raise, move and lower pattern as the teleport animation, with the conveyor-0
            // duration taken from ChipSettings.
            Func<YieldInstruction>[] routines = {
                () =>
                {
                    SortingOrder += 1024;
                    return null;
                },
                () =>
                {
                    Transform chipTransform = Transform;
                    float chipMoveByConveyorSlot0Duration = ChipSettings.ChipMoveByConveyorSlot0Duration;
                    YieldInstruction instruction = chipTransform.DoAnimationChipMoveByConveyorSlot0(_endPosition, chipMoveByConveyorSlot0Duration, _delay);
                    return instruction;
                },
                () =>
                {
                    SortingOrder -= 1024;
                    return null;
                },
            };

            YieldInstruction instruction = this.DoSeries(routines);
            return instruction;
        }

        //---------------------------------------------------------------------
        // Анимации по конвейеру 1
        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipMoveByConveyorSlot1(Vector3 _endPosition, float _delay = 0f)
        {
            // Identical to conveyor 0 except that the move and its duration come from the
            // conveyor-1 variants.
            Func<YieldInstruction>[] routines = {
                () =>
                {
                    SortingOrder += 1024;
                    return null;
                },
                () =>
                {
                    Transform chipTransform = Transform;
                    float chipMoveByConveyorSlot1Duration = ChipSettings.ChipMoveByConveyorSlot1Duration;
                    YieldInstruction instruction = chipTransform.DoAnimationChipMoveByConveyorSlot1(_endPosition, chipMoveByConveyorSlot1Duration, _delay);
                    return instruction;
                },
                () =>
                {
                    SortingOrder -= 1024;
                    return null;
                },
            };

            YieldInstruction instruction = this.DoSeries(routines);
            return instruction;
        }

        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipShuffleBegin(Vector3[] _path, float _delay = 0f)
        {
            Transform chipTransform = Transform;

            // Speed is drawn anew between 12 and 16 on each call and passed with the path's total
            // distance to Utility.GetDuration.
            float distance = _path.GetDistance();
            float speed = Utility.GetRandomSingle(SHUFFLE_SPEED_MIN, SHUFFLE_SPEED_MAX);
            float duration = Utility.GetDuration(distance, speed);
            YieldInstruction instruction = chipTransform.DoAnimationChipShuffleBegin(_path, duration, _delay);

            return instruction;
        }

        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipShuffleEnd(Vector3[] _path, float _delay = 0f)
        {
            // Mirrors the begin phase but draws its own random speed, so the two phases of one
            // chip's shuffle need not share a speed.
            float distance = _path.GetDistance();
            float speed = Utility.GetRandomSingle(SHUFFLE_SPEED_MIN, SHUFFLE_SPEED_MAX);
            float duration = Utility.GetDuration(distance, speed);
            Transform chipTransform = Transform;
            YieldInstruction instruction = chipTransform.DoAnimationChipShuffleEnd(_path, duration, _delay);

            return instruction;
        }

        //---------------------------------------------------------------------
        public float AnimationChipCreateDuration
        {
            get
            {
                // Fixed at half a second. DoAnimationChipCreate always passes this value, so from
                // there the animated branch of the routine always runs.
                return 0.5f;
            }
        }

        //---------------------------------------------------------------------
        private IEnumerator DoAnimationChipCreateRoutine(float _duration, float _delay)
        {
            Chip chip = this;
            // The chip stays locked from before the delay until both the move and the fade have
            // finished.
            using (AutoLocker.Create(chip))
            {
                // Задержка
                if (_delay > 0f)
                {
                    yield return new WaitForSeconds(_delay);
                }

                if (_duration > 0f)
                {
                    // Рассчитываем направление
                    float x = Utility.GetRandomSingle(-1f, 1f);
                    float y = Utility.GetRandomSingle(-1f, 1f);
                    Vector3 direction = new Vector3(x, y);
                    // x and y are each drawn in -1..1 and normalized, so the start lies 3 units
                    // from the parent's origin along a random heading; (0.6, -0.8) starts at (1.8,
                    // -2.4).
                    direction.Normalize();

                    Transform chipTransform = chip.Transform;
                    Vector3 chipTransformLocalePosition = chipTransform.localPosition;
                    // Задаём стартовую позицию
                    chipTransform.localPosition = direction * 3f;

                    // Перемещаем к позиции
                    Vector3 localPosition0 = direction * 3f;
                    // The target is the local position the chip had before being moved to the
                    // start, so it lands back where it was placed.
                    Vector3 localPosition1 = chipTransformLocalePosition;
                    Tweener move = chipTransform.DOLocalMove(localPosition1, _duration).SetEase(Ease.OutExpo);
                    // The fade starts before the wait on the move, so both run together over the
                    // same duration. Yielding on the move and then on the fade ends only once both
                    // are done.
                    YieldInstruction instruction = chip.DoAnimationColorA(0f, 1f, _duration);
                    yield return move.WaitForCompletion();
                    yield return instruction;
                }
            }
        }

        //---------------------------------------------------------------------
        public YieldInstruction DoAnimationChipCreate(float _delay)
        {
            float animationChipCreateDuration = AnimationChipCreateDuration;
            // Runs the routine on this chip and returns the Coroutine, so callers can wait for the
            // fly-in to finish.
            YieldInstruction instruction = StartCoroutine(DoAnimationChipCreateRoutine(animationChipCreateDuration, _delay));

            return instruction;
        }
    }
}
