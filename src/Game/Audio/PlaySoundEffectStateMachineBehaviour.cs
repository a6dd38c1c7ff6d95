/*
 * Plays one fixed clip when an animator state is entered and another when it is exited, through
 * the base class's audio service; an unassigned clip makes that callback do nothing.
 */
using Game.NEW.Data;
using UnityEngine;

namespace Game.Audio
{
	/// <summary>
	/// Компонент для создания анимаций. Позволяет воспроизвести назначенный аудио клип при переходах в состояния создаваемых анимаций.
	/// </summary>
	public sealed class PlaySoundEffectStateMachineBehaviour : AStateMachineBehaviour
	{
		#region Fields
		#region Properties
		[SerializeField]
		private AudioClipInfo m_onStateEnterClip;

		[SerializeField]
		private AudioClipInfo m_onStateExitClip;
		#endregion
		#endregion

		#region Properties
		private AudioClipInfo OnStateEnterClip {
			get { return m_onStateEnterClip; }
		}

		private AudioClipInfo OnStateExitClip {
			get { return m_onStateExitClip; }
		}
		#endregion

		#region Methods
		#region StateMachineBehaviour
		/// <summary>
		/// Unlike the random variant, the same AudioClipInfo is passed to PlayEffect on every entry
		/// and exit.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (OnStateEnterClip == null) {
				return;
			}

			AudioServiceProvider.PlayEffect(OnStateEnterClip);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (OnStateExitClip == null) {
				return;
			}

			AudioServiceProvider.PlayEffect(OnStateExitClip);
		}
		#endregion
		#endregion
	}
}
