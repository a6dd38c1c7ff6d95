/*
 * Yield instruction that keeps a coroutine waiting until the first chip-replace event. It
 * registers as an IChipReplaceHandler when constructed, and the first callback unregisters it and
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
	public sealed class WaitChipReplace : CustomYieldInstruction, IChipReplaceHandler
	{

		public override bool keepWaiting
		{
			get { return IsWaiting; }
		}

		private IEventServiceProvider EventServiceProvider { get; set; }
		private bool IsWaiting { get; set; }

		public WaitChipReplace(IEventServiceProvider _eventServiceProvider)
		{
			EventServiceProvider = _eventServiceProvider;
			IsWaiting = true;

			Enable();
		}

		/// <summary>
		/// Any replacement ends the wait, whatever its arguments.
		/// </summary>
		void IChipReplaceHandler.OnChipReplace(Slot _slot, Chip _chipBegin, Chip _chipEnd, EChipReplaceType _chipReplaceType)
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
				provider.AddListener<IChipReplaceHandler>(this);
			}
		}

		private void Disable()
		{
			var provider = EventServiceProvider;
			if (provider != null)
			{
				provider.RemoveListener<IChipReplaceHandler>(this);
			}
		}
	}
}
