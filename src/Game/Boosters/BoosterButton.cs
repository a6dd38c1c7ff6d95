/*
 * Drives one booster's UI button: it shows the remaining uses, decides whether a click activates
 * the booster or opens the shop, and applies the booster's effect to the Field. Uses are split
 * between Count0, which is loaded from and written back to the profile, and Count1, a local bonus
 * pool that is spent first. Any change to either count refreshes the count text and the button
 * state. In Automatic mode a click spends a use at once; in other modes it toggles the static
 * Current selection, and ActivateBooster(Chip) applies the effect to a chosen chip and spends the
 * use. Profile change events and pause events arrive through listeners registered in OnEnable.
 */
using Framework.Events;
using Framework.Types;
using Game.Audio;
using Game.Chips;
using Game.Editions;
using Game.Events;
using Game.Fields;
using Game.NEW.Data;
using Game.Panels;
using Game.Services;
using Game.Settings;
using Game.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Boosters
{
	/// <summary>
	/// Компонент, представляющий кнопку бустера.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public sealed class BoosterButton : AComponent, IBoosterRemainingUsesChangeHandler, IPauseHandler
	{
		#region Constants
		private const int ULTRA_BLAST_RADIUS = 2;
		#endregion

		#region Fields
		#region Properties
		[SerializeField]
		private Sprite m_bannerSprite;

		[SerializeField]
		private EBoosterBehavior m_boosterBehavior = EBoosterBehavior.CrossBlast;

		[SerializeField]
		private EBoosterMode m_boosterMode = EBoosterMode.Automatic;

		[SerializeField]
		[Tooltip("Количество. Синхронизируется с профилем.")]
		private int m_count0;

		[SerializeField]
		[Tooltip("Бонусное количество. Не синхронизируется с профилем.")]
		private int m_count1;

		[SerializeField]
		private Text m_countText;

		/// <summary>
		/// Shared by all booster buttons, so at most one button is the selected booster at a time.
		/// </summary>
		private static BoosterButton m_current;
		#endregion

		#region Fields
		[SerializeField]
		private string m_boosterId;

		[SerializeField]
		private string m_boosterDescriptionLocalizationKey;

		[SerializeField]
		private string m_boosterNameLocalizationKey;

		[SerializeField]
		private string m_analyticsAlias;

		[SerializeField]
		[ReadOnly]
		private Graphic m_boosterIcon;

		[SerializeField]
		private Int32Value m_price;

		[SerializeField]
		private Sprite m_selectedSprite;
		/// <summary>
		/// Sprite the Image showed before selection, saved in ShowAsSelect and restored in
		/// ShowAsUnselected.
		/// </summary>
		private Sprite m_unselectedSprite;

		[SerializeField]
		[Tooltip("Кнопка покупки дополнительных использований данного бустера.")]
		private GameObject m_addButtonGameObject;

		[SerializeField]
		[Tooltip("Указатель на кнопку количества бустеров")]
		private GameObject m_buttonCount;

		[SerializeField]
		[ReadOnly]
		private Field m_field;

		[SerializeField]
		private AudioClipInfo m_activateAudioClipInfo;

		[SerializeField]
		private GlobalSettings m_globalSettings;

		[SerializeField]
		private Slider m_fillSlider;
		#endregion
		#endregion

		#region Properties
		#region Properties
		private Sprite BannerSprite {
			get { return m_bannerSprite; }
		}

		public Sprite SelectedSprite {
			get { return m_selectedSprite; }
		}

		public EBoosterBehavior BoosterBehavior {
			get {
				return m_boosterBehavior;
			}
		}

		public EBoosterMode BoosterMode {
			get { return m_boosterMode; }
		}

		/// <summary>
		/// Setting either count refreshes the text and interactability at once, so the assignments
		/// in Awake and in the event handler update the UI too.
		/// </summary>
		public int Count0 {
			get { return m_count0; }
			set {
				m_count0 = value;
				UpdateCountTextValue();
				UpdateBoosterButtonInteractability();
			}
		}

		public int Count1 {
			get { return m_count1; }
			set {
				m_count1 = value;
				UpdateCountTextValue();
				UpdateBoosterButtonInteractability();
			}
		}

		private Text CountText {
			get { return m_countText; }
		}

		/// <summary>
		/// Gives an empty string on read, and ignores writes, when no Text is assigned.
		/// </summary>
		private string CountTextValue {
			get {
				Text countText = CountText;
				string result = (countText == null) ? string.Empty : countText.text;

				return result;
			}
			set {
				Text countText = CountText;
				if(countText != null) {
					countText.text = value;
				}
			}
		}

		/// <summary>
		/// The previous button reverts to its saved sprite before the new one shows its selected
		/// sprite, and only then is the static field replaced; assigning null just deselects.
		/// </summary>
		public static BoosterButton Current {
			get { return m_current; }
			set {

				BoosterButton previousBoosterButton = m_current;
				BoosterButton newBoosterButton = value;

				if(previousBoosterButton != null) {
					previousBoosterButton.ShowAsUnselected();
				}

				if(newBoosterButton != null) {
					newBoosterButton.ShowAsSelect();
				}

				m_current = value;
			}
		}

		/// <summary>
		/// True when Count0 + Count1 is above zero; it is recomputed only in
		/// UpdateBoosterButtonInteractability.
		/// </summary>
		private bool IsActivable { get; set; }
		#endregion

		#region Fields
		#region Properties
		public string BoosterId {
			get { return m_boosterId; }
		}

		private string BoosterDescriptionLocalizationKey {
			get { return m_boosterDescriptionLocalizationKey; }
		}

		private string BoosterNameLocalizationKey {
			get { return m_boosterNameLocalizationKey; }
		}

		private string AnalyticsAlias {
			get { return m_analyticsAlias; }
		}

		private Graphic BoosterIcon {
			get { return Button.targetGraphic; }
		}
		#endregion
		#region Properties
		/// <summary>
		/// Found in the scene on first use and cached.
		/// </summary>
		private Field Field {
			get {
				if(m_field == null) {
					m_field = FindObjectOfType<Field>();
				}

				return m_field;
			}
		}

		private AudioClipInfo ActivateAudioClipInfo {
			get { return m_activateAudioClipInfo; }
		}

		private Int32Value Price {
			get { return m_price; }
		}

		private bool IsDesktop {
			get {
				if (Edition.HasData) {
					return Edition.Data.IsDesktop;
				} else {
					return false;
				}
			}
		}

		private bool IsPaused { get; set; }
		#endregion
		#endregion
		#endregion

		#region Methods
		#region Unity
		/// <summary>
		/// Registration is paired with OnDisable, so a disabled button gets no profile or pause
		/// events.
		/// </summary>
		private void OnEnable() {
			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.AddListener<IBoosterRemainingUsesChangeHandler>(this);
			eventServiceProvider.AddListener<IPauseHandler>(this);
		}

		private void OnDisable() {
			IEventServiceProvider eventServiceProvider = EventServiceProvider;

			eventServiceProvider.RemoveListener<IBoosterRemainingUsesChangeHandler>(this);
			eventServiceProvider.RemoveListener<IPauseHandler>(this);
		}

		/// <summary>
		/// Starts from the profile's stored uses; Count1 keeps its serialized value.
		/// </summary>
		private void Awake() {

			int remainingUses = ProfileServiceProvider.GetRemainingBoosterUses(BoosterId);
			Count0 = remainingUses;
		}

		protected override void OnValidate() {
			base.OnValidate();
		}
		#endregion

		#region IBoosterRemainingUsesChangeHandler
		/// <summary>
		/// Events for other boosters are ignored; for this booster the profile's new total replaces
		/// Count0, which also refreshes the UI.
		/// </summary>
		void IBoosterRemainingUsesChangeHandler.OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType) {
			
			string boosterId = BoosterId;
			if(boosterId != _boosterId) {
				return;
			}


			Count0 = _remainingUses;
		}
		#endregion

		#region IPauseHandler
		void IPauseHandler.OnPause(bool value) {
			IsPaused = value;
		}
		#endregion

		/// <summary>
		/// Applies this button's effect to the chip through the Field, then clears the selection,
		/// spends one use and plays the activation sound. TwoMagnetChips on a chip that is already
		/// a MagnetChip, or a behaviour with no case, returns early and spends nothing.
		/// </summary>
		public void ActivateBooster(Chip _chip) {

			EBoosterBehavior boosterBehavior = BoosterBehavior;
			switch(boosterBehavior) {
				case EBoosterBehavior.CrossBlast: {

					Field field = Field;
					field.ApplyCrossBlastBooster(_chip);

					break;
				}

				case EBoosterBehavior.TwoMagnetChips: {

					if (_chip is MagnetChip) {
						return;
					}

					Field field = Field;
					field.ApplyChangeChipOnMagnet(_chip);

					break;
				}

				case EBoosterBehavior.UltraBlast: {

					Field field = Field;
					field.ApplyUltraBlastBooster(_chip, ULTRA_BLAST_RADIUS);

					break;
				}

				default: {
					Debug.LogErrorFormat("Не была добавлена поддержка эффекта {0}", boosterBehavior);
					return;
				}
			}

			Current = null;

			CountDecrease();
			AudioServiceProvider.PlayEffect(ActivateAudioClipInfo);
		}

		/// <summary>
		/// When edition data turns lives and coins off, an empty booster ignores the click; in
		/// every other case an empty booster opens the shop instead.
		/// </summary>
		public void OnBoosterButtonClick() {
			if (Edition.HasData && !Edition.Data.IsUseLivesAndCoins) {
				if (IsActivable) {
					OnActivateBoosterClick();
				}
			} else {
				if (IsActivable) {
					OnActivateBoosterClick();
				} else {
					OnAddButtonClick();
				}
			}
		}

		private void OnActivateBoosterClick() {

			Field field = Field;
			// Clicks are ignored while the field is locked.
			if(field.IsLocked) {
				return;
			}

			EBoosterMode boosterMode = BoosterMode;
			switch(boosterMode) {
				// Automatic boosters spend a use immediately and leave nothing selected; in other
				// modes a second click on the selected button deselects it.
				case EBoosterMode.Automatic:
					ActivateBooster();
					Current = null;
					break;
				default:
					Current = (Current == this) ? null : this;
					break;
			}
		}

		/// <summary>
		/// Shows a fade panel and then the shop panel, and raises the add-booster event with this
		/// id (CooldownButton registers as an IClickOnAddBooster listener). It then fills the shop
		/// with this booster's banner, texts, coin price and one free booster per watched video.
		/// </summary>
		private void OnAddButtonClick() {

			Sprite bannerSprite = BannerSprite;

			IUIServiceProvider uiServiceProvider = UIServiceProvider;
			uiServiceProvider.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
			uiServiceProvider.DoShowPanel<BoostersShopPanel>(EShowAnimation.SlideFromTopCenter, false, out BoostersShopPanel boostersShopPanel);

			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnAddBoosterClick(BoosterId);

			Int32Value price = Price;
			int priceVal = price.Value;
			boostersShopPanel.BannerImageSprite = bannerSprite;
			boostersShopPanel.BoosterId = BoosterId;
			boostersShopPanel.BoosterDescriptionLocalizationKey = BoosterDescriptionLocalizationKey;
			boostersShopPanel.BoosterNameLocalizationKey = BoosterNameLocalizationKey;
			boostersShopPanel.AnalyticsAlias = AnalyticsAlias;
			boostersShopPanel.AdditionalDescription = string.Empty;
			boostersShopPanel.CoinsPrice = priceVal;
			boostersShopPanel.FreeBoostersPerVideo = 1;
		}

		private void ShowAsSelect() {

			Image targetImage = GetComponent<Image>();

			if(targetImage != null) {

				m_unselectedSprite = targetImage.sprite;
				targetImage.sprite = SelectedSprite;
			}
		}

		private void ShowAsUnselected() {
			
			Image targetImage = GetComponent<Image>();

			if(targetImage != null) {
				targetImage.sprite = m_unselectedSprite;
			}
		}

		/// <summary>
		/// Automatic path: no field method is called; it spends one use and plays the activation
		/// sound.
		/// </summary>
		private void ActivateBooster() {

			bool result = true;

			if(result) {
				CountDecrease();
			} else {
				ShowBoosterFailMessage();
			}

			AudioServiceProvider.PlayEffect(ActivateAudioClipInfo);
		}
		
		/// <summary>
		/// Bonus uses go first; e.g. with Count1 = 1 and Count0 = 3, the first spend drops Count1
		/// to 0 and leaves the profile untouched, and the next writes 2 to the profile as a
		/// DECREASE.
		/// </summary>
		private void CountDecrease() {

			if(Count1 > 0) {
				Count1--;
			} else {
				string boosterId = BoosterId;

				IProfileServiceProvider profileServiceProvider = ProfileServiceProvider;

				int remainingUses = profileServiceProvider.GetRemainingBoosterUses(boosterId);
				remainingUses--;
				profileServiceProvider.SetRemainingBoosterUses(boosterId, remainingUses, EBoosterRemainingUsesChangeType.DECREASE);
			}
		}

		private void UpdateCountTextValue() {

			int count0 = Count0;
			int count1 = Count1;

			int totalCount = count0 + count1;
			CountTextValue = totalCount.ToString();
		}

		/// <summary>
		/// E.g. Count0 0 and Count1 2 give a total of 2, so the button is activable. With lives and
		/// coins off, an empty total hides the count object and disables the Button, and a
		/// non-empty total re-enables the Button. Otherwise the add button is shown exactly when
		/// the total is 0.
		/// </summary>
		private void UpdateBoosterButtonInteractability() {

			int count0 = Count0;
			int count1 = Count1;

			int totalCount = count0 + count1;
			bool isActivable = (totalCount > 0);

			IsActivable = isActivable;

			if (Edition.HasData && !Edition.Data.IsUseLivesAndCoins) {
				if (!IsActivable) {
					m_buttonCount.SetActive(false);
					gameObject.GetComponent<Button>().interactable = false;
				} else {
					GetComponent<Button>().interactable = true;
				}
			} else {
				SetAddButtonVisibility(!isActivable);
			}
		}

		/// <summary>
		/// Logs an error and changes nothing if the add button is not assigned.
		/// </summary>
		private void SetAddButtonVisibility(bool _isVisible) {

			if(m_addButtonGameObject == null) {
				Debug.LogError("Не задан указатель на кнопку покупки дополнительных использований данного бустера.");
				return;
			}

			m_addButtonGameObject.SetActive(_isVisible);
		}

		/// <summary>
		/// Shows a localized failure message with an empty title and a callback that does nothing.
		/// </summary>
		private void ShowBoosterFailMessage() {
			IUIServiceProvider uiServiceProvider = UIServiceProvider;
			string localizedString = LocalizationServiceProvider.GetString("level_txt_booster_fail");
			uiServiceProvider.DoShowMessagePanel(string.Empty, localizedString, () => { });
		}
		#endregion
	}
}
