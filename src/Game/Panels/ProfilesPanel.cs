/*
 * Lists the player profiles as ProfileView rows in a scrollable, toggle-grouped list and lets the
 * player select, create or delete them. Enabling the panel rebuilds the list and subscribes a
 * click-outside handler; disabling it saves the profile service. Both creation and deletion go
 * through OnProfileCreated, which destroys the current rows, builds new ones sized to fit, then
 * scrolls to the row matching the pending selected name. Row events feed the panel: selection
 * stores a pending name that OnSelectProfile later commits, and the delete button asks for
 * confirmation before removing the profile.
 */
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
	/// Панель профилей.
	/// </summary>
	public sealed class ProfilesPanel : Panel, IEscapeKeyReaction
	{
		#region Fields

		[SerializeField]
		private ProfileView m_profileViewPrefab;

		[SerializeField]
		private RectTransform m_profileListView;

		[SerializeField]
		private ToggleGroup m_profileViewGroup;

		[SerializeField]
		private HorizontalOrVerticalLayoutGroup m_profileListLayoutGroup;

		[SerializeField]
		private OutClickReaction m_outClickObject;

		[SerializeField]
		private ScrollRect m_scrollRect;

		/// <summary>
		/// Name last reported by a row's selection event; only OnSelectProfile passes it on to the
		/// profile service.
		/// </summary>
		private string selectProfileName;

		#endregion

		#region Properties

		/// <summary>
		/// Uses the serialized object when assigned, otherwise finds one in the scene on first use
		/// and caches it in the field.
		/// </summary>
		private OutClickReaction OutClickObject
		{
			get
			{
				if (m_outClickObject == null)
				{
					m_outClickObject = FindObjectOfType<OutClickReaction>();
				}
				return m_outClickObject;
			}
		}

		private ProfileView ProfileViewPrefab
		{
			get { return m_profileViewPrefab; }
		}

		private RectTransform ProfileListView
		{
			get { return m_profileListView; }
		}

		private ToggleGroup ProfileViewGroup
		{
			get { return m_profileViewGroup; }
		}

		private string SelectProfileName
		{
			get { return selectProfileName; }
			set { selectProfileName = value; }
		}

		/// <summary>
		/// Falls back to 4 units when no layout group is assigned; InitProfileListView adds this to
		/// every row's height.
		/// </summary>
		private float ProfileListSpacing
		{
			get
			{
				if (m_profileListLayoutGroup == null)
				{
					return 4;
				}
				return m_profileListLayoutGroup.spacing;
			}
		}
		#endregion

		#region Methods

		protected override void OnDisable()
		{
			base.OnDisable();
			var profileService = ProfileServiceProvider;
			profileService.Save();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			OnProfileCreated();

			OutClickObject.OnClickOutRect += OnCloseButtonClick;

		}

		#region IEscapeKeyReaction members

		void IEscapeKeyReaction.React()
		{
			OnCloseButtonClick();
		}
		#endregion
		public void OnCreateNewPlayerButtonClick()
		{
			NewProfilePanel newPlayerpanel = null;
			IUIServiceProvider uiService = UIServiceProvider;
			uiService.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiService.DoShowPanel<NewProfilePanel>(EShowAnimation.SlideFromTopCenter, false, out newPlayerpanel);

			// The new-profile panel reports creation through this event, which rebuilds the list.
			newPlayerpanel.OnPlayerCreatedEvent.AddListener(OnProfileCreated);
		}

		public void OnCloseButtonClick()
		{
			// Decrements the shared rect layer counter and drops the out-click subscription before
			// hiding, then closes the fade panel if one exists.
			GlobalSettings.CurentRectLayer--;
			OutClickObject.OnClickOutRect -= OnCloseButtonClick;
			IUIServiceProvider uiService = UIServiceProvider;
			uiService.DoHidePanel<ProfilesPanel>(EHideAnimation.SlideToBottomCenter);
			FadePanel fadePanel = null;
			if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
			{
				uiService.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
		}

		private void ChangedSelectProfile(string _profileName)
		{
			selectProfileName = _profileName;
		}
		public void OnSelectProfile()
		{
			var profileService = ProfileServiceProvider;
			profileService.SetSelectedProfile(selectProfileName);
		}

		private void OnProfileCreated()
		{
			WipeProfileList();
			InitProfileListView();
		}

		private void ScrollToSelectProfile()
		{
			// Takes the first ProfileView in the scene whose name equals the pending selected
			// name; nothing scrolls when none matches or when no scroll content is set.
			ProfileView[] profiles = FindObjectsOfType<ProfileView>();

			ProfileView selectProfile = null;
			for (int i = 0; i < profiles.Length; i++)
			{
				ProfileView prof = profiles[i];
				if (prof.ProfileName == SelectProfileName)
				{
					selectProfile = prof;
					break;
				}
			}

			if (selectProfile == null)
			{
				return;
			}

			if(m_scrollRect == null || m_scrollRect.content == null)
			{
				return;
			}

			RectTransform content = m_scrollRect.content;
			//positin scroll to selected scroll
			RectTransform rectContTransfom = (RectTransform)content.transform;
			Vector2 sizeContent = rectContTransfom.sizeDelta;
			// The row's world position is taken into the content's local space, and its y is
			// divided by the content height and clamped to 0..1 as the vertical scroll position; y
			// 96 in content 192 high gives 0.5, and a negative y gives 0.
			Vector3 p = rectContTransfom.InverseTransformPoint(selectProfile.transform.position);
			float n =  p.y / sizeContent.y;


			float pos = Mathf.Clamp01(n);	
			m_scrollRect.verticalNormalizedPosition = pos;
		}

		private void OnDeleteProfile(string _profileName)
		{
			MessagePanel messagePanel = null;

			IUIServiceProvider uiService = UIServiceProvider;
			uiService.DoShowPanel<FadePanel>(EShowAnimation.FadeIn,true);
			uiService.DoShowPanel<MessagePanel>(EShowAnimation.SlideFromTopCenter,false, out messagePanel);

			// Only confirm and cancel are offered; both close the fade panel, and only confirm
			// deletes.
			messagePanel.OkButtonEnabled = false;
			messagePanel.ConfirmButtonEnabled = true;
			messagePanel.CancelButtonEnabled = true;

			ILocalizationServiceProvider localizationService = LocalizationServiceProvider;
			messagePanel.HeaderText = localizationService.GetString("profiles_delete_txt_header");
			messagePanel.DescriptionText = localizationService.GetString("profiles_delete_txt_description");
			messagePanel.OnConfirmButtonClickCallback += () =>
			{
				DeleteProfile(_profileName);
				FadePanel fadePanel = null;
				if (ContentServiceProvider.TryGetFadePanel(out fadePanel))
				{
					UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
				}
			};
			messagePanel.OnCancelButtonClickCallback += () =>
			{
				FadePanel fadePanel = null;
				if(ContentServiceProvider.TryGetFadePanel(out fadePanel))
				{
					UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
				}
			};
		}
		private void DeleteProfile(string _profileName)
		{
			IProfileServiceProvider profileService = ProfileServiceProvider;
			// The replacement name is found before deleting, while the profile is still in
			// AllProfileNames so its neighbours can be located.
			string nextProfName = profileService.ProfileName == _profileName
				? GetNextProfileName(_profileName)
				: profileService.ProfileName;
			profileService.DeleteProfile(_profileName);
			// When the active profile is deleted, the next profile is selected, or the previous one
			// when the deleted profile was last; null when it was the only one. Otherwise the
			// active profile stays selected.
			profileService.SetSelectedProfile(nextProfName);
			OnProfileCreated();
		}

		private void InitProfileListView()
		{
			IProfileServiceProvider profileService = ProfileServiceProvider;
			ProfileView profViewPrefab = ProfileViewPrefab;
			RectTransform profListView = ProfileListView;
			ToggleGroup profileViewGroup = ProfileViewGroup;
			

			// The toggle group is not checked here, so rows may be built with no group.
			if (profileService == null || profViewPrefab == null || profListView == null)
			{
				return;
			}

			string curentProfName = profileService.ProfileName;

			float spacing = ProfileListSpacing;
			
			// Keeps the list's width and rebuilds its height from zero by adding each row's height
			// plus spacing; three rows of height 60 with spacing 4 give 192.
			Vector2 size = new Vector2(profListView.sizeDelta.x, 0f);

			foreach (var profName in profileService.AllProfileNames)
			{
				var playerView = Instantiate(profViewPrefab);
				playerView.transform.SetParent(profListView.transform, false);
				playerView.ProfileName = profName;
				playerView.Toggle.group = profileViewGroup;
				playerView.OnProfileSelectedEvent.AddListener(ChangedSelectProfile);
				playerView.OnDeleteButtonClickEvent.AddListener(OnDeleteProfile);

				float height = playerView.HeightElement + spacing;
				size = size + new Vector2(0f, height);
				// The row for the active profile starts switched on.
				if (curentProfName == playerView.ProfileName)
				{
					playerView.Toggle.isOn = true;
				}
			}
			profListView.sizeDelta = size;
			ScrollToSelectProfile();
		}

		private void WipeProfileList()
		{
			RectTransform profListView = ProfileListView;
			if (profListView == null)
			{
				return;
			}

			Transform profListViewTransform = profListView.transform;
			int count = profListViewTransform.childCount;
			// Destroys every child present when the method is called.
			for (int i = 0; i < count; i++)
			{
				Transform childTransform = profListViewTransform.GetChild(i);
				Destroy(childTransform.gameObject);
			}
		}

		/// <summary>
		/// Returns the profile after the given one in AllProfileNames, else the one before it, else
		/// null; with A, B, C, passing C gives B, passing the only profile gives null, and a name
		/// not in the list also gives null.
		/// </summary>
		private string GetNextProfileName(string _profileName)
		{
			IProfileServiceProvider profileService = ProfileServiceProvider;

			string[] allProfName = profileService.AllProfileNames;
			int numProfiles = allProfName.Length;
			for (int i = 0; i < numProfiles; i++)
			{
				if (allProfName[i] != _profileName)
				{
					continue;
				}
				int next = i + 1;
				if (next < numProfiles)
				{
					return allProfName[next];
				}
				int prev = i - 1;
				if (prev >= 0)
				{
					return allProfName[prev];
				}
			}
			return null;
		}
		#endregion
	}
}
