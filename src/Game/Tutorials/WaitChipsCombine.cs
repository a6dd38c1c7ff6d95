/*
 * Yield instruction that keeps a coroutine waiting until the first chips-combine event. It
 * registers as an IChipsCombineHandler when constructed, and the first callback unregisters it and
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
	public sealed class WaitChipsCombine : CustomYieldInstruction, IChipsCombineHandler
	{

		public override bool keepWaiting
		{
			get { return IsWaiting; }
		}

		private IEventServiceProvider EventServiceProvider { get; set; }
		private bool IsWaiting { get; set; }

		public WaitChipsCombine(IEventServiceProvider _eventServiceProvider)
		{
			EventServiceProvider = _eventServiceProvider;
			IsWaiting = true;

			Enable();
		}

		/// <summary>
		/// Any combine ends the wait; the slots, chips and combine type are not checked.
		/// </summary>
		void IChipsCombineHandler.OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType)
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
				provider.AddListener<IChipsCombineHandler>(this);
			}
		}

		private void Disable()
		{
			var provider = EventServiceProvider;
			if (provider != null)
			{
				provider.RemoveListener<IChipsCombineHandler>(this);
			}
		}
	}
}
