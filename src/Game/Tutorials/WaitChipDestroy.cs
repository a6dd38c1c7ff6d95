/*
 * Yield instruction that keeps a coroutine waiting until the first chip-destroy event. It
 * registers as an IChipDestroyHandler when constructed, and the first callback unregisters it and
 * ends the wait.
 */
using UnityEngine;
using Game.Events;
using Game.Services;
using Game.Slots;
using Game.Chips;
using Game.Types;

namespace Game.Tutorials
{
	public sealed class WaitChipDestroy : CustomYieldInstruction, IChipDestroyHandler
	{

		public override bool keepWaiting
		{
			get { return IsWaiting; }
		}

		private IEventServiceProvider EventServiceProvider { get; set; }
		private bool IsWaiting { get; set; }

		public WaitChipDestroy(IEventServiceProvider _eventServiceProvider)
		{
			EventServiceProvider = _eventServiceProvider;
			IsWaiting = true;

			Enable();
		}

		/// <summary>
		/// Any destroy ends the wait; the slot, chip and destroy type are not checked.
		/// </summary>
		void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
		{
			Disable();
			EventServiceProvider = null;
			IsWaiting = false;
		}

		/// <summary>
		/// With a null provider nothing is registered and keepWaiting stays true.
		/// </summary>
		private void Enable()
		{
			var provider = EventServiceProvider;
			if (provider != null)
			{
				provider.AddListener<IChipDestroyHandler>(this);
			}
		}

		private void Disable()
		{
			var provider = EventServiceProvider;
			if (provider != null)
			{
				provider.RemoveListener<IChipDestroyHandler>(this);
			}
		}
	}
}
