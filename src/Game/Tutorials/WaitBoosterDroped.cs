/*
 * Yield instruction that keeps a coroutine waiting until the first booster-drop event. It
 * registers itself as an IBoosterDroped listener when constructed, and the first callback
 * unregisters it and ends the wait.
 */
using UnityEngine;
using Game.Events;
using Game.Services;

namespace Game.Tutorials
{
	public sealed class WaitBoosterDroped : CustomYieldInstruction, IBoosterDroped
	{

		public override bool keepWaiting
		{
			get { return IsWaiting; }
		}

		private IEventServiceProvider EventServiceProvider { get; set; }
		private bool IsWaiting { get; set; }

		public WaitBoosterDroped(IEventServiceProvider _eventServiceProvider)
		{
			EventServiceProvider = _eventServiceProvider;
			IsWaiting = true;

			Enable();
		}

		/// <summary>
		/// The provider is cleared after removal, so later Disable calls do nothing.
		/// </summary>
		void IBoosterDroped.OnBoosterDroped()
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
				provider.AddListener<IBoosterDroped>(this);
			}
		}

		private void Disable()
		{
			var provider = EventServiceProvider;
			if (provider != null)
			{
				provider.RemoveListener<IBoosterDroped>(this);
			}
		}
	}
}
