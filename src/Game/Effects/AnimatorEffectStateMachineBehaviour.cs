/*
 * Destroys the Effect on an animator's GameObject when the state carrying this behaviour exits,
 * ending animator-driven effects through the content service.
 */
using UnityEngine;
using Framework.Types;

namespace Game.Effects
{
	public sealed class AnimatorEffectStateMachineBehaviour : StateMachineBehaviour
	{
		private Services.ServiceLocator ServiceLocator { get { return Singleton<Services.ServiceLocator>.Instance; } }
		private Services.IContentServiceProvider ContentServiceProvider { get { return ServiceLocator.ContentServiceProvider; } }
		
		public override void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
		{
			var effect = _animator.GetComponent<Effect>();
			// Animators without an Effect component are left alone.
			if (effect == null)
			{
				return;
			}

			ContentServiceProvider.Destroy(effect, true);
		}
	}
}
