/*
 * Plays the animator's show state on layer 0, either at once or after Delay through a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Game.Effects
{
	[RequireComponent(typeof(Animator))]
	public class AnimatorEffect : Effect
	{
		/// <summary>
		/// IsFinished becomes false on Play and returns to true only when the component is
		/// disabled.
		/// </summary>
		private void OnDisable() {
			IsFinished = true;
		}

		public bool IsFinished { get; private set; }
		
		public override void Play()
		{
			float effectDelay = Delay;
			IsFinished = false;
			if (effectDelay > 0f)
			{
				StartCoroutine(PlayRoutine());
			}
			else
			{
				AnimatorPlay();
			}
		}
		private IEnumerator PlayRoutine()
		{
			float delay = Delay;
			yield return new WaitForSeconds(delay);
			AnimatorPlay();
		}
		private void AnimatorPlay()
		{
			Animator.Play(AnimatorConstants.HASH_SHOW, 0);
		}
	}
}
