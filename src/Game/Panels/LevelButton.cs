/*
 * Drives one level's button on the map. It shows the level number, a box or dish picture for the
 * level's lock and completion state and the stars earned, and it opens the level panel on click.
 * Awake looks up level info by the serialized number and applies it at once unless dynamic loading
 * is on; in that case a caller has to pass level data through ChangeLevelData. Unlock, completion
 * and star counts come from the profile service, while level order and default sprites come from
 * the pack list.
 */
using Framework.Events;
using Game.Editions;
using Game.Levels;
using Game.Services;
using Game.Settings;
using Game.Types;

using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Animator), typeof(Button))]
	public sealed class LevelButton : AComponent
	{
     
        [SerializeField] GlobalSettings m_globalSettnings;

		[Header("Behaviour settings")]
		[SerializeField]
		bool m_isDynamicLoadingData;
		[SerializeField]
		int m_levelNumberValue;

		[Header("UI Settings")]
		[SerializeField]
		GameObject m_avatarPrefab;
		[SerializeField]
		GameObject m_box;
		[SerializeField]
		Image m_boxImage;
		[SerializeField]
		GameObject m_plate;
		[SerializeField]
		Image m_dishImage;
		[SerializeField]
		Text m_levelNumberText;
		[SerializeField]
		GameObject[] m_stars;

		[HideInInspector]
		[SerializeField]
		GameObject m_avatar;

		string m_descriptionKey;
		string m_levelAssetId;

		bool IsDynamicLoadingData
		{
			get
			{
				return m_isDynamicLoadingData;
			}
		}

		GameObject Avatar
		{
			get
			{
				return m_avatar;
			}
			set
			{
				m_avatar = value;
			}
		}
		GameObject AvatarPrefab
		{
			get
			{
				return m_avatarPrefab;
			}
		}
		GameObject Box
		{
			get
			{
				return m_box;
			}
		}
		Image BoxImage
		{
			get
			{
				return m_boxImage;
			}
		}
		GameObject Plate
		{
			get
			{
				return m_plate;
			}
		}
		Image DishImage
		{
			get
			{
				return m_dishImage;
			}
		}

		public string LevelAssetId
		{
			get
			{
				return m_levelAssetId;
			}
			private set
			{
				m_levelAssetId = value;
			}
		}

		PackInfoList PackInfoList
		{
			get
			{
				return GameServiceProvider.PackInfoList;
			}
		}

		public int LevelNumber
		{
			get
			{
				return m_levelNumberValue;
			}
			// Setting the number also writes it to the label in white and adds a Shadow component
			// to the label on every assignment.
			set
			{
				m_levelNumberValue = value;
				if (m_levelNumberText)
				{
					m_levelNumberText.text = m_levelNumberValue.ToString();
                    m_levelNumberText.color = new Color(1f, 1f, 1f);
                    m_levelNumberText.gameObject.AddComponent<Shadow>();
                }
           
			}
		}
		string Description
		{
			get
			{
				return LocalizationServiceProvider.GetString(DescriptionKey);
			}
		}
		string DescriptionKey
		{
			get
			{
				return m_descriptionKey;
			}
			set
			{
				m_descriptionKey = value;
			}
		}

		bool IsAlwaysUnlocked
		{
			get
			{
				return PackInfoList.IsLevelAlwaysUnlocked(LevelAssetId);
			}
		}
		/// <summary>
		/// A stored last-unlocked id decides the answer alone. Without one, only an always-unlocked
		/// level can qualify: it does when it has no next level, or when the next is neither always
		/// unlocked nor unlocked in the profile. With A and B always unlocked and C locked, B is
		/// last because its next is C. A is not, because its next is B.
		/// </summary>
		public bool IsLastUnlockedLevel
		{
			get
			{
				var lastUnlockedLevelAssetId = ProfileServiceProvider.LastUnlockedLevelAssetId;

				if (!string.IsNullOrEmpty(lastUnlockedLevelAssetId))
				{
					return LevelAssetId == lastUnlockedLevelAssetId;
				}

				if (IsAlwaysUnlocked)
				{
					var nextLevelAssetId = PackInfoList.Next(LevelAssetId);

					return string.IsNullOrEmpty(nextLevelAssetId) || (!PackInfoList.IsLevelAlwaysUnlocked(nextLevelAssetId) && !ProfileServiceProvider.IsLevelUnlocked(nextLevelAssetId));
				}

				return false;
			}
		}
		public bool IsLastCompletedLevel
		{
			get
			{
				var lastCompletedLevelAssetId = ProfileServiceProvider.LastCompletedLevelAssetId;

				if(!string.IsNullOrEmpty(lastCompletedLevelAssetId))
				{
					return LevelAssetId == lastCompletedLevelAssetId;
				}

				return false;
			}
		}

		int StarCount
		{
			// Activates the first value stars and hides the rest. With three stars and value 2,
			// indices 0 and 1 show and index 2 hides. Zero or less hides all, and null slots are
			// skipped.
			set
			{
				var computedStars = m_stars;
				if (computedStars == null)
				{
					return;
				}

				int count = computedStars.Length;
				for (int i = 0; i < count; ++i)
				{
					var star = computedStars[i];
					if (star == null)
					{
						continue;
					}

					bool enabled = (i < value);
					star.SetActive(enabled);
				}
			}
		}

		void Awake()
		{
            Button button = Button;
			Button.ButtonClickedEvent onClickEvent = button.onClick;
			onClickEvent.AddListener(OnButtonClick);

			int levelNumber = LevelNumber;

			var levelInfo = PackInfoList.GetLevelInfo(levelNumber);

			if (!IsDynamicLoadingData)
			{
				ChangeLevelData(levelNumber, levelInfo);
			}

			// Stars are filled here from the Awake lookup. A later ChangeLevelData call refreshes
			// them for the assigned level.
			if (levelInfo != null)
			{
				var profileServiceProvider = ProfileServiceProvider;
				int starCount = profileServiceProvider.GetStarsCount(levelInfo.LevelId);
				StarCount = starCount;
			}
		}

		/// <summary>
		/// Null info leaves the button untouched. The number and ids are stored first because the
		/// unlock check and star lookup below read LevelAssetId.
		/// </summary>
		public void ChangeLevelData(int _levelNumber, LevelInfo _levelInfo)
		{
			if (_levelInfo == null)
			{
				return;
			}

			LevelNumber = _levelNumber;
			LevelAssetId = _levelInfo.LevelId;
			DescriptionKey = _levelInfo.DescriptionKey;

			var profileServiceProvider = ProfileServiceProvider;
			
			bool isUnlocked = IsAlwaysUnlocked || profileServiceProvider.IsLevelUnlocked(LevelAssetId);
			SetButtonUnlockedStatus(isUnlocked, _levelInfo);
			SetAvatar();
			StarCount = profileServiceProvider.GetStarsCount(LevelAssetId);
		}

		/// <summary>
		/// An unlocked, complete level shows the dish with its own completed sprite or the pack
		/// default. Every other case shows the box with the opened or closed sprite, including a
		/// complete level with no dish image. The button is only ever made interactable here, never
		/// disabled, so a locked button keeps the state it was given in the prefab.
		/// </summary>
		void SetButtonUnlockedStatus(bool _isUnlocked, LevelInfo _levelInfo)
		{
			Image boxImage = BoxImage;
			Image dishImage = DishImage;

			var packInfoeList = PackInfoList;
			var profileServiceProvider = ProfileServiceProvider;
			bool isComplete = profileServiceProvider.IsLevelComplete(LevelAssetId);

            bool hasDish = _isUnlocked && isComplete;

			if(_isUnlocked)
            {
                GetComponent<Button>().interactable = true;
			}

            if (hasDish && dishImage != null)
            {
                Sprite sprite = (_levelInfo.CompletedSprite == null) ? packInfoeList.DefaultCompletedSprite : _levelInfo.CompletedSprite;

                GetComponent<Button>().spriteState = m_globalSettnings.ComplieteSprite;
                dishImage.sprite = sprite;
			}
			else if (boxImage != null)
			{
				Sprite openedSprite = (_levelInfo.OpenedSprite == null) ? packInfoeList.DefaultOpenedSprite : _levelInfo.OpenedSprite;
				Sprite closedSprite = (_levelInfo.ClosedSprite == null) ? packInfoeList.DefaultClosedSprite : _levelInfo.ClosedSprite;
				Sprite sprite = _isUnlocked ? openedSprite : closedSprite;

                GetComponent<Button>().spriteState = m_globalSettnings.OpenSprite;
                boxImage.sprite = sprite;
			}
		}
		void SetAvatar()
		{
		}

		public void OnButtonClick()
		{
            // Clicks are ignored while the global car-driving flag is on.
            if(m_globalSettnings.CarDriving)
            {
                return;
            }
            var profileServiceProvider = ProfileServiceProvider;
			var uiServiceProvider = UIServiceProvider;

			// When lives are in use and none are left, the lives shop opens instead of the level
			// panel. Otherwise, a locked level does nothing.
			if (Edition.Data.IsUseLivesAndCoins && profileServiceProvider.Lives < 1)
			{
				UIServiceProvider.DoShowLivesShopPanel();
			}
			else
            {
                bool isUnlocked = IsAlwaysUnlocked || profileServiceProvider.IsLevelUnlocked(LevelAssetId);
				if (isUnlocked)
				{
					var localizationServiceProvider = LocalizationServiceProvider;
					// The number and description are copied into locals so the registered
					// providers return the values from this click.
					string levelName = LevelNumber.ToString();
					string levelTask = this.Description;
					localizationServiceProvider.SetString("{level_number}", () =>
					{
						return levelName;
					});
					localizationServiceProvider.SetString("{level_task}", () =>
					{
						return levelTask;
					});

					LevelPanel levelPanel = null;

					uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn);
					uiServiceProvider.DoShowPanel<LevelPanel>(EShowAnimation.SlideFromTopCenter, false, out levelPanel);
					// The panel is shown first and then given the asset id, which it reads later
					// when Play is pressed.
					levelPanel.LevelAssetId = LevelAssetId;
				}
			}
		}
	}
}
