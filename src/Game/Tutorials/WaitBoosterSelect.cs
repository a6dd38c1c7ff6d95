/*
 * Yield instruction, polled every frame, that waits until BoosterButton.Current is a button with
 * the given behavior. It keeps waiting while nothing is selected or while another booster is.
 */
using UnityEngine;
using Game.Events;
using Game.Services;
using Game.Boosters;

namespace Game.Tutorials
{
	public sealed class WaitBoosterSelect : CustomYieldInstruction
	{
		public override bool keepWaiting
		{
			get
			{
				BoosterButton curentButton = BoosterButton.Current;
				if (curentButton == null)
				{
					return true;
				}
				EBoosterBehavior buttonBehavior = curentButton.BoosterBehavior;
				EBoosterBehavior behavior = BoosterBehavior;

				return buttonBehavior != behavior;
			}
		}

		private EBoosterBehavior BoosterBehavior { get; set; }

		public WaitBoosterSelect(EBoosterBehavior _boosterBehavior)
		{
			BoosterBehavior = _boosterBehavior;
		}
	}
}
