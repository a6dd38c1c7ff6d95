/*
 * Implements a chip that turns one random other chip on the field into a configured chip type.
 * This happens on every blast reaction, or on a nearby chip destruction, while the chip is
 * unlocked. It has no counter: DoUpdate plays a sound and goes straight to activation. Activation
 * plays a smoke effect at this chip, then runs this chip's crumple animation and a single
 * replacement side by side. The replacement spawns the generated chip under this chip, flies it to
 * the target over a fixed duration and hands the swap to the field.
 */
using Framework.Events;
using Framework.Types;
using Game.Effects;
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
	public sealed class SprayChip : Chip, IBlastReaction, IChipDestroyHandler
	{
		/// <summary>
		/// Данные для фишки.
		/// </summary>
		[SerializeField]
		private SprayChipSettings m_sprayChipSettings;

		/// <summary>
		/// Идентификатор генерируемой фишки.
		/// </summary>
		[SerializeField]
		[Tooltip("Идентификатор генерируемой фишки.")]
		private string m_generatedChipAssetId;

		/// <summary>
		/// Настройки фишки-распылителя.
		/// </summary>
		private SprayChipSettings SprayChipSettings
		{
			get
			{
				return m_sprayChipSettings;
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
			eventServiceProvider.AddListener<IChipDestroyHandler>(this);
		}

		/// <summary>
		/// Возвращает инструкцию выполнения реакции при взрыве.
		/// </summary>
		YieldInstruction IBlastReaction.DoReact()
		{
			// A locked spray returns null, so the blast caller has nothing to wait on.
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
				// Any destruction type in a nearby slot triggers the spray; the coroutine is
				// started without waiting on it.
				if (field.IsNear(slot, _slot))
				{
					DoUpdate();
				}
			}
		}

		/// <summary>
		/// Targets exclude this chip, chips the settings reject, and chips sharing this spray's own
		/// AssetId, so it never picks a chip of its own kind.
		/// </summary>
		private bool IsSuitableChip(Chip _chip)
		{
			if (_chip == this)
			{
				return false;
			}

			var result = SprayChipSettings.IsSuitableChip(_chip) && _chip.AssetId != AssetId;
			return result;
		}

		private IEnumerator DoActivateRoutine()
		{
			var chip0 = this;
			var chip0Transform = chip0.Transform;
			var chip0TransformPosition = chip0Transform.position;

			var slot = Slot;
			var cell = slot.Cell;
			var field = cell.Field;
			using (AutoLocker.Create(slot))
			using (AutoLocker.Create(chip0))
			{
				// The smoke plays whether or not a target is found; with no suitable chip, the
				// routine ends right after it.
				var effect = field.CreateSmokeEffect(chip0TransformPosition);
				effect.Play();

				using (var chipList = AutoList<Chip>.Create())
				{
					if (field.FillEntityList(chipList, IsSuitableChip))
					{
						var sprayChipSettings = SprayChipSettings;
						var duration = sprayChipSettings.ActivationDuration;

						var chip1 = chipList.GetRandomElement();

						var instruction0 = chip0.DoAnimationCrumple(duration, 0.0f);
						// Both coroutines start before either is awaited, so the crumple and the
						// replacement flight run at the same time.
						var instruction1 = DoChipReplace(chip1);

						yield return instruction0;
						yield return instruction1;
					}
				}
			}
		}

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
				var chip2 = contentServiceProvider.Create<Entity>(chip2AssetId, true) as Chip;

				var chip2Transform = chip2.Transform;
				// Parented with worldPositionStays false, so the new chip starts at this chip's
				// local origin.
				chip2Transform.SetParent(chip0Transform, false);

				using (AutoLocker.Create(chip1))
				using (AutoLocker.Create(chip2))
				{
					var sprayChipSettings = SprayChipSettings;
					var ratio0 = sprayChipSettings.ChipReplaceRatio0;
					var ratio1 = sprayChipSettings.ChipReplaceRatio1;

					var position0 = chip0TransformPosition;
					var position1 = chip1TransformPosition;

					var movement = position1 - position0;
					var movementMagnitude = movement.magnitude;
					// The flight uses the fixed ChipReplaceDuration from settings, whatever the
					// distance between the chips.
					var duration = sprayChipSettings.ChipReplaceDuration;

					// The 1024 sorting offset keeps the flying chip above the board until the swap
					// is done.
					using (AutoSortingOrderOffset.Create(chip2, 1024))
					{
						var instruction0 = chip2.DoAnimationMoveSkew(position0, position1, ratio0, ratio1, duration, 0.0f);
						yield return instruction0;

						var slot1 = chip1.Slot;
						var cell1 = slot1.Cell;
						var field = cell1.Field;
						// The field performs the swap only after the flight ends, tagged as a
						// spray replacement.
						var instruction1 = field.DoChipReplace(chip1, chip2, EChipReplaceType.SPRAY_CHIP, null, 0.0f);
						yield return instruction1;
					}
				}
			}
		}

		private IEnumerator DoUpdateRoutine()
		{
			var audioServiceProvider = AudioServiceProvider;
			audioServiceProvider.PlayEffect("Chips/SprayChip");

			yield return DoActivate();
		}

		private YieldInstruction DoActivate()
		{
			return StartCoroutine(DoActivateRoutine());
		}

		private YieldInstruction DoChipReplace(Chip _chip)
		{
			return StartCoroutine(DoChipReplaceRoutine(_chip));
		}

		private YieldInstruction DoUpdate()
		{
			return StartCoroutine(DoUpdateRoutine());
		}
	}
}
