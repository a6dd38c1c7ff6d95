/*
 * Runs the particle system for Duration after Delay, stops emission, and waits until every live
 * particle has died. Only then does it destroy the effect.
 */
using System.Collections;
using UnityEngine;

namespace Game.Effects
{
	[RequireComponent(typeof(ParticleSystem))]
	public sealed class ParticleSystemEffect : Effect
	{
		public override void Play()
		{
			StartCoroutine(PlayRoutine());
		}

		private IEnumerator PlayRoutine()
		{
			var particleSystem = ParticleSystem;
			var delay = Delay;
			var duration = Duration;
			var contentServiceProvider = ContentServiceProvider;

			if (particleSystem.isPlaying)
			{
				// Stopping first makes a system that is already playing restart from the
				// beginning.
				particleSystem.Stop();
			}
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			particleSystem.Play();
			// A non-positive duration stops emission in the same frame that it starts.
			if (duration > 0f)
			{
				yield return new WaitForSeconds(duration);
			}
			particleSystem.Stop();
			if (particleSystem.particleCount > 0)
			{
				yield return new WaitWhile(() => { return particleSystem.particleCount > 0; });
			}

			contentServiceProvider.Destroy(this, true);
		}
	}
}
