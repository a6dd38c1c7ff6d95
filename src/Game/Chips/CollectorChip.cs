/*
 * Implements a chip that charges up from nearby chip destructions and blasts, then turns up to
 * three other chips on the field into a configured chip type. While enabled it listens for
 * chip-destroy events. Each qualifying event or blast reaction runs DoUpdate, which plays a sound
 * and either advances the space counter and redraws the sprite, or, once the counter is full,
 * resets it and activates. Activation collects suitable chips, starts one replacement coroutine
 * per pick and waits for all of them. Each replacement spawns the generated chip under this chip,
 * flies it to the target and asks the field to swap it in.
 */
using Framework.Events;
using Framework.Types;
using Game.Events;
using Game.Fields;
using Game.Services;
using Game.Settings;
using Game.Slots;
using Game.Types;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Chips
{
	public sealed class CollectorChip : Chip, IBlastReaction, IChipDestroyHandler
	{
		/// <summary>
		/// Данные для фишки.
		/// </summary>
		[SerializeField]
		private CollectorChipSettings m_collectorChipSettings;

		/// <summary>
		/// Идентификатор генерируемой фишки.
		/// </summary>
		[SerializeField]
		[Tooltip("Идентификатор генерируемой фишки.")]
		private string m_generatedChipAssetId;

		/// <summary>
		/// Счетчик места.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		[Tooltip("Счетчик места.")]
		private Int32Counter m_spaceCounter;

		/// <summary>
		/// Массив спрайтов.
		/// </summary>
		[SerializeField]
		[Tooltip("Массив спрайтов.")]
		private Sprite[] m_spriteArray;

		/// <summary>
		/// Минимальное значение количества клеток.
		/// </summary>
		private const int SPACE_MIN = 0;

		/// <summary>
		/// Максимальное значение количества клеток.
		/// </summary>
		private const int SPACE_MAX = 3;

		/// <summary>
		/// Настройки коллекторной фишки.
		/// </summary>
		private CollectorChipSettings CollectorChipSettings
		{
			get
			{
				return m_collectorChipSettings;
			}
		}

		/// <summary>
		/// Генерируемый идентификатор фишки.
		/// </summary>
		private string GeneratedChipAssetId
		{
			get
			{
				return m_generatedChipAssetId;
			}
		}

		/// <summary>
		/// Счетчик выполняемых действий.
		/// </summary>
		private Int32Counter SpaceCounter
		{
			get
			{
				// Created on demand so a counter exists even when no serialized instance was
				// assigned; OnValidate and Start then set its bounds.
				if (m_spaceCounter == null)
				{
					m_spaceCounter = new Int32Counter();
				}
				return m_spaceCounter;
			}
		}

		/// <summary>
		/// Максимальное значение количества клеток.
		/// </summary>
		public int SpaceMax
		{
			get
			{
				return SPACE_MAX;
			}
		}

		/// <summary>
		/// Минимальное значение количества клеток.
		/// </summary>
		public int SpaceMin
		{
			get
			{
				return SPACE_MIN;
			}
		}

		/// <summary>
		/// Массив спрайтов.
		/// </summary>
		private Sprite[] SpriteArray
		{
			get
			{
				if (m_spriteArray.Length == 0)
				{
					m_spriteArray = new Sprite[] { };
				}
				return m_spriteArray;
			}
		}

		/// <summary>
		/// Called when the behaviour becomes disabled or inactive.
		/// </summary>
		private void OnDisable()
		{
			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.RemoveListener<IChipDestroyHandler>(this);
		}

		/// <summary>
		/// Called when the object becomes enabled and active.
		/// </summary>
		private void OnEnable()
		{
			var eventServiceProvider = EventServiceProvider;
			// Registration is paired with OnDisable, so a disabled collector stops reacting to
			// destructions elsewhere on the field.
			eventServiceProvider.AddListener<IChipDestroyHandler>(this);
		}

		/// <summary>
		/// Called when a script is loaded or a value change in the Inspector (Editor only).
		/// </summary>
		protected override void OnValidate()
		{
			base.OnValidate();

			var spaceCounter = SpaceCounter;
			spaceCounter.MinValue = SpaceMin;
			spaceCounter.MaxValue = SpaceMax;

			// Bounds are assigned before Clamp so the value is clamped against SpaceMin..SpaceMax
			// rather than the counter's earlier limits.
			spaceCounter.Clamp();
		}

		/// <summary>
		/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
		/// </summary>
		private void Start()
		{
			var spaceCounter = SpaceCounter;
			spaceCounter.MinValue = SpaceMin;
			spaceCounter.MaxValue = SpaceMax;

			// Same bounds as in OnValidate, applied at runtime before the first sprite is chosen
			// from the counter.
			spaceCounter.Clamp();

			UpdateSprite();
		}

		/// <summary>
		/// Возвращает инструкцию выполнения реакции при взрыве.
		/// </summary>
		YieldInstruction IBlastReaction.DoReact()
		{
			// A locked collector returns null, so the blast caller gets nothing to wait on;
			// otherwise it waits on the whole update coroutine.
			if (((ILockable)this).IsLocked)
			{
				return null;
			}
			return DoUpdate();
		}

		/// <summary>
		/// Вызывается при уничтожении фишки.
		/// </summary>
		void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
		{
			if (!((ILockable)this).IsLocked)
			{
				var field = Field;
				var slot = Slot;
				// Only destructions in a slot the field considers near this one count; the started
				// coroutine is not awaited here.
				if (field.IsNear(slot, _slot))
				{
					DoUpdate();
				}
			}
		}

		/// <summary>
		/// Maps the counter's fill fraction onto the sprite array: index = floor((length - 1) *
		/// current / max). With four sprites and max 3, a value of 2 gives floor(3 * 0.667) = 2,
		/// and a value of 3 gives the last sprite. An empty array gives k = 0 and index 0, which
		/// fails the bounds check, so the sprite is set to null.
		/// </summary>
		private void UpdateSprite()
		{
			var spriteRenderer = GetSpriteRenderer(0);
			if (spriteRenderer != null)
			{
				var spaceCounter = SpaceCounter;
				var procent = spaceCounter.CurrentValue / (float)spaceCounter.MaxValue;

				var spriteArray = SpriteArray;
				var spriteArrayLength = spriteArray.Length;

				// Clamping keeps k at zero for an empty array instead of -1.
				int k = Mathf.Clamp(spriteArrayLength - 1, 0, int.MaxValue);

				int index = Mathf.FloorToInt(k * procent);
				var sprite = index < spriteArrayLength ? spriteArray[index] : null;
				spriteRenderer.sprite = sprite;
			}
		}

		/// <summary>
		/// Filter for activation targets: excludes this chip, chips of the same Color as the
		/// collector, chips the settings reject, and chips that already are the generated asset, so
		/// a converted chip is not picked again.
		/// </summary>
		private bool IsSuitableChip(Chip _chip)
		{
			if (_chip == this)
			{
				return false;
			}
			if (Color == _chip.Color)
			{
				return false;
			}
			var result = CollectorChipSettings.IsSuitableChip(_chip) && _chip.AssetId != m_generatedChipAssetId;
			return result;
		}

		/// <summary>
		/// Locks the slot and this chip while targets are chosen and replaced. If the field yields
		/// no suitable chips, nothing else happens; otherwise up to SPACE_MAX distinct chips are
		/// picked at random, so five candidates give three replacements and two candidates give
		/// two.
		/// </summary>
		private IEnumerator DoActivateRoutine()
		{
			var slot = Slot;
			var cell = slot.Cell;
			var field = cell.Field;
			using (AutoLocker.Create(slot))
			using (AutoLocker.Create(this))
			using (var chipList = AutoList<Chip>.Create())
			{
				if (field.FillEntityList(chipList, IsSuitableChip))
				{
					using (var instructionList = AutoList<YieldInstruction>.Create())
					{
						var collectorChipSettings = CollectorChipSettings;
						var duration = collectorChipSettings.ActivationDuration;
						var ratio = collectorChipSettings.ActivationRatio;

						// Redraws after DoUpdateRoutine reset the counter, so the collector shows
						// its emptied state while the replacements run.
						UpdateSprite();

						// Up to three picks; each picked chip is removed so it is not chosen
						// twice.
						for (var i = 0; i < SPACE_MAX && chipList.Count > 0; i++)
						{
							var chip = chipList.GetRandomElement();
							var instruction = DoChipReplace(chip);
							instructionList.Add(instruction);
							chipList.Remove(chip);
						}

						// All replacement coroutines are already running; DoWait waits on them
						// together, so they animate in parallel.
						var instructionListCount = instructionList.Count;
						if (instructionListCount > 0)
						{
							yield return this.DoWait(instructionList);
						}
						else
						{
							yield return null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Positions are captured before any animation, so the flight goes from where this chip and
		/// the target stood when the routine started.
		/// </summary>
		private IEnumerator DoChipReplaceRoutine(Chip _chip1)
		{
			var contentServiceProvider = ContentServiceProvider;

			var chip0 = this;
			var chip0Transform = chip0.Transform;
			var chip0TransformPosition = chip0Transform.position;

			var chip1 = _chip1;
			var chip1Transform = chip1.Transform;
			var chip1TransformPosition = chip1Transform.position;

			using (AutoLocker.Create(chip0))
			{
				var chip2AssetId = GeneratedChipAssetId;
				// The new chip is parented to this chip with worldPositionStays false, so it
				// starts at the collector's local origin before moving.
				var chip2 = contentServiceProvider.Create<Entity>(chip2AssetId, true) as Chip;

				var chip2Transform = chip2.Transform;
				chip2Transform.SetParent(chip0Transform, false);
				using (AutoLocker.Create(chip1))
				using (AutoLocker.Create(chip2))
				{
					var collectorChipSettings = CollectorChipSettings;
					var velocity = collectorChipSettings.ChipReplaceVelocity;
					var ratio0 = collectorChipSettings.ChipReplaceRatio0;
					var ratio1 = collectorChipSettings.ChipReplaceRatio1;

					var position0 = chip0TransformPosition;
					var position1 = chip1TransformPosition;

					var movement = position1 - position0;
					var movementMagnitude = movement.magnitude;
					// Flight duration comes from the world distance and the configured velocity,
					// so farther targets take longer.
					var duration = Framework.Utility.GetDuration(movementMagnitude, velocity);

					// Raises the flying chip's sorting order by 1024 for the move so it draws
					// above the board; the offset ends with the using block.
					using (AutoSortingOrderOffset.Create(chip2, 1024))
					{
						var instruction0 = chip2.DoAnimationMoveSkew(position0, position1, ratio0, ratio1, duration, 0.0f);
						yield return instruction0;

						var slot1 = chip1.Slot;
						var cell1 = slot1.Cell;
						var field = cell1.Field;
						// The swap happens only after the flight finishes; chip1 and chip2 stay
						// locked until the field's replacement completes.
						var instruction1 = field.DoChipReplace(chip1, chip2, EChipReplaceType.COLLECTOR_CHIP, null, 0.0f);
						yield return instruction1;
					}
				}
			}
		}

		/// <summary>
		/// Non-activating step: with the slot and chip locked, it shows the sprite for the
		/// incremented counter and finishes after one frame.
		/// </summary>
		private IEnumerator DoIterateRoutine()
		{
			var chip = this;

			var slot = Slot;

			using (AutoLocker.Create(slot))
			using (AutoLocker.Create(chip))
			{
				var collectorChipSettings = CollectorChipSettings;
				var duration = collectorChipSettings.IterationDuration;
				var ratio = collectorChipSettings.IterationRatio;

				UpdateSprite();

				yield return null;
			}
		}

		/// <summary>
		/// Picks one of two sound effects at random, then either resets a full counter and
		/// activates, or increments it and iterates. The increment happens before DoIterate, so the
		/// redrawn sprite reflects the new value.
		/// </summary>
		private IEnumerator DoUpdateRoutine()
		{
			var audioServiceProvider = AudioServiceProvider;
			audioServiceProvider.PlayEffect(Framework.Utility.GetRandomBoolean() ? "Chips/CollectorChip0" : "Chips/CollectorChip1");

			var spaceCounter = SpaceCounter;
			if (spaceCounter.IsFull)
			{
				spaceCounter.Reset();
				yield return DoActivate();
			}
			else
			{
				spaceCounter.CurrentValue++;
				yield return DoIterate();
			}
		}

		/// <summary>
		/// Each Do* wrapper starts its routine as a separate coroutine on this MonoBehaviour and
		/// returns the Coroutine so callers can yield on it.
		/// </summary>
		private YieldInstruction DoActivate()
		{
			return StartCoroutine(DoActivateRoutine());
		}

		private YieldInstruction DoChipReplace(Chip _chip)
		{
			return StartCoroutine(DoChipReplaceRoutine(_chip));
		}

		private YieldInstruction DoIterate()
		{
			return StartCoroutine(DoIterateRoutine());
		}

		private YieldInstruction DoUpdate()
		{
			return StartCoroutine(DoUpdateRoutine());
		}
	}
}
