using Framework.Types;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game.Settings;
using Game.Types;
using Game.Services;


namespace Game.Panels
{
	/// <summary>
	/// представление профиля
	/// </summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Toggle))]
	public class ProfileView : MonoBehaviour
	{
		#region Fields
		[ReadOnly]
		[SerializeField]
		private string m_profileName;

		[SerializeField]
		private LayoutElement m_layoutElement;

		[SerializeField]
		private Toggle m_toggle;

		[SerializeField]
		private Text m_profileNameText;

		[SerializeField]
		private Button m_deleteButton;

		[SerializeField, HideInInspector]
		private DeleteButtonClick m_onDeleteButtonClickEvent = new DeleteButtonClick();

		[SerializeField, HideInInspector]
		private ProfileSelected m_onProfileSelectedEvent = new ProfileSelected();


		#endregion

		#region Properties

		/// <summary>
		/// Название представляемого профиля.
		/// </summary>
		public string ProfileName
		{
			get { return m_profileName; }
			set
			{
				m_profileName = value;
				// The label is optional; the name is stored even without it.
				if (m_profileNameText != null)
				{
					m_profileNameText.text = value;
				}
			}
		}

		public float HeightElement
		{
			get
			{
				if (m_layoutElement == null)
				{
					// Falls back to 20 units of height when no LayoutElement is assigned.
					return 20;
				}
				return m_layoutElement.preferredHeight;
			}
		}

		/// <summary>
		/// Переключатель.
		/// </summary>
		public Toggle Toggle
		{
			get { return m_toggle; }
		}

		public DeleteButtonClick OnDeleteButtonClickEvent
		{
			get { return m_onDeleteButtonClickEvent; }
		}

		public ProfileSelected OnProfileSelectedEvent
		{
			get { return m_onProfileSelectedEvent; }
		}

		private Button DeleteButton
		{
			get { return m_deleteButton; }
		}

		#endregion
		#region Nested classes

		[Serializable]
		public class DeleteButtonClick : UnityEvent<string> { }

		[Serializable]
		public class ProfileSelected : UnityEvent<string> { }
		#endregion

		public void OnDeleteButtonClick()
		{
			var profileName = ProfileName;
			OnDeleteButtonClickEvent.Invoke(profileName);
		}

		public void OnProfileSelected(bool _selected)
		{
			// Only selection fires the event; the delete button is shown on every row except the
			// selected one.
			if (_selected)
			{
				var profileName = ProfileName;
				OnProfileSelectedEvent.Invoke(profileName);
			}

			Button button = DeleteButton;
			if (button != null)
			{
				GameObject buttonGo = button.gameObject;
				buttonGo.SetActive(!_selected);
			}
		}
	}
}
