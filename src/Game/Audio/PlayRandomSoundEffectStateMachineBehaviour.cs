/*
 * Plays a randomly chosen clip from the enter list when an animator state is entered, and one from
 * the exit list when it is left. A null or empty list makes that callback do nothing.
 */
using Game.NEW.Data;
using UnityEngine;

namespace Game.Audio
{
	/// <summary>
	/// Компонент для создания анимаций. Позволяет воспроизвести случайный аудио клип заранее создаваемых аудио клипов при переходах в состояния создаваемых анимаций.
	/// </summary>
	public sealed class PlayRandomSoundEffectStateMachineBehaviour : AStateMachineBehaviour
	{
		#region Fields
		#region Properties
		[SerializeField]
		private AudioClipInfo[] m_onStateEnterClips;

		[SerializeField]
		private AudioClipInfo[] m_onStateExitClips;
		#endregion
		#endregion

		#region Properties
		/// <summary>
		/// Each read draws a new index with Random.Range, whose integer upper bound is exclusive,
		/// so any of the Length entries can come back; null means the array is null or empty.
		/// </summary>
		private AudioClipInfo OnStateEnterClip {
			get {
				if (m_onStateEnterClips == null || m_onStateEnterClips.Length <= 0) {
					return null;
				}

				int clipsLength = m_onStateEnterClips.Length;
				int randomIndex = Random.Range(0, clipsLength);
				return m_onStateEnterClips [randomIndex];
			}
		}

		private AudioClipInfo OnStateExitClip {
			get {
				if (m_onStateExitClips == null || m_onStateExitClips.Length <= 0) {
					return null;
				}

				int clipsLength = m_onStateExitClips.Length;
				int randomIndex = Random.Range(0, clipsLength);
				return m_onStateExitClips [randomIndex];
			}
		}
		#endregion

		#region Methods
		#region StateMachineBehaviour
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// The property is read twice, so the null check and PlayEffect use two separate random
			// draws from the same non-empty array.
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
