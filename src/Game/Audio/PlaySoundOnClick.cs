/*
 * Plays a random clip from a configured list when the pointer clicks this UI object. This happens
 * only if a Selectable target is known and currently interactable.
 */
using Framework.Types;
using Framework.Events;
using Game.NEW.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Audio
{
	/// <summary>
	/// Компонент для воспроизведения аудио клипов при нажатии на UI элемент.
	/// </summary>
	[DisallowMultipleComponent]
	public sealed class PlaySoundOnClick : AComponent, IPointerClickHandler
	{
		#region Fields
		#region Properties

		[SerializeField]
		private List<AudioClipInfo> m_audioClipInfoList;

		[SerializeField]
		[ReadOnly]
		private Selectable m_targetElement;
		#endregion
		#endregion

		#region Properties
		/// <summary>
		/// Never returns null: a missing list becomes an empty one, and an empty list makes clicks
		/// silent.
		/// </summary>
		private List<AudioClipInfo> AudioClipInfoList {
			get {
				if(m_audioClipInfoList == null) {
					m_audioClipInfoList = new List<AudioClipInfo>();
				}

				return m_audioClipInfoList;
			}
		}

		private Selectable TargetElement {
			get { return m_targetElement; }
		}
		#endregion

		#region Methods
		#region Unity
		/// <summary>
		/// The target is looked up only here, during editor validation, from the Selectable on the
		/// same GameObject; if it is still missing at run time, clicks play nothing.
		/// </summary>
		protected override void OnValidate() {
			base.OnValidate();

			if(m_targetElement == null) {
				m_targetElement = GetComponent<Selectable>();
			}
		}
		#endregion

		#region IPointerClickHandler
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
			if(TargetElement == null) {
				return;
			}

			if(!TargetElement.IsInteractable()) {
				return;
			}
			
			List<AudioClipInfo> AudioClipsInfoList = AudioClipInfoList;
			if(AudioClipsInfoList.Count <= 0) {
				return;
			}

			AudioServiceProvider.PlayEffect(AudioClipsInfoList.GetRandomElement());
		}
		#endregion
		#endregion
	}
}
