using Framework.Events;
using Framework.Types;
using Game.Events;
using Game.Services;
using Game.Slots;
using Game.Types;

namespace Game.Chips
{
	/// <summary>
	/// Destroys itself when an adjacent chip is cleared by a match or a transform.
	/// </summary>
	public sealed class NeighborChip : Chip, IChipDestroyHandler
	{
		/// <summary>
		/// Called when the object becomes enabled and active.
		/// </summary>
		void OnEnable()
		{
			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.AddListener<IChipDestroyHandler>(this);
		}

		/// <summary>
		/// Called when the behaviour becomes disabled or inactive.
		/// </summary>
		void OnDisable()
		{
			var eventServiceProvider = EventServiceProvider;
			eventServiceProvider.RemoveListener<IChipDestroyHandler>(this);
		}

		/// <summary>
		/// Вызывается при уничтожении фишки.
		/// </summary>
		void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
		{
			if (!((ILockable)this).IsLocked)
			{
				// Other destroy types, including its own MATCH_NEAR, are ignored, so one
				// NeighborChip's destruction does not cascade to the next.
				switch (_chipDestroyType)
				{
					case EChipDestroyType.MATCH:
					case EChipDestroyType.TRANSFORM:
						{
							var field = Field;
							var slot = Slot;
							if (field.IsNear(slot, _slot))
							{
								var audioServiceProvider = AudioServiceProvider;
								audioServiceProvider.PlayEffect("Chips/NeighborChip");

								// Short delay before this chip is destroyed; the MATCH_NEAR type
								// keeps it from retriggering neighbours.
								field.DoChipDestroy(this, EChipDestroyType.MATCH_NEAR, null, 0.1f);
							}
						}
						break;
				}
			}
		}
	}
}
