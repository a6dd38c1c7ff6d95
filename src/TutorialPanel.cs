/*
 * UI panel for tutorial dialogs and spotlight masks. While enabled it listens for click input on
 * the event service and raises OnClickOnPanel for any click. DisplayDialog clears old masks, sets
 * both characters' emotion sprites, marks the speaker and shows localized text. Masks are copies
 * of a template placed under FadeInAreaTransform at a world position. Helpers size them for a
 * field cell, a booster button or the remaining-customers monitor, and every copy is tracked so
 * DestroyFadeOutObjects can remove it.
 */
using Game.Events;
using Game.Tutorials;
using Game.Slots;
using Game.Panels;
using Game.Chips;

using UnityEngine;
using UnityEngine.UI;
using Framework.Events;
using Game.Fields;
using System;
using System.Collections.Generic;
using Game.Boosters;

public class TutorialPanel : Panel, IInputClickHandler
{

	[Header("Dialog Settings")]
	[SerializeField]
	private CharacterEmotionSettings _emotions;
	[SerializeField]
	private GameObject _dialog;
	[SerializeField]
	private GameObject _ellyPointer;
	[SerializeField]
	private Image _ellyEmotion;
	[SerializeField]
	private GameObject _montyPointer;
	[SerializeField]
	private Image _ellyBack;
	[SerializeField]
	private Image _montyBack;
	[SerializeField]
	private Sprite _speaker;
	[SerializeField]
	private Sprite _listener;
	[SerializeField]
	private Image _montyEmotion;
	[SerializeField]
	private Text _dialogText;

	/// <summary>
	/// Starts with an empty delegate, so Invoke works with no subscribers.
	/// </summary>
	public event Action OnClickOnPanel = delegate { };

	/// <summary>
	/// Root of the fade and the parent of every mask copy.
	/// </summary>
	[SerializeField]
	private Transform m_fadeInAreaTransform;
	/// <summary>
	/// Template cloned for each mask.
	/// </summary>
	[SerializeField]
	private GameObject m_fadeOutArea;

	/// <summary>
	/// Masks created by CreateFadeOutArea, kept for DestroyFadeOutObjects.
	/// </summary>
	private List<GameObject> _fadeOutObjects = new List<GameObject>();
	private RemainingCustomersMonitor _customerMonitor;
	private RectTransform _rect;
	private SquareField m_squareField;
	/// <summary>
	/// Filled on first use only, so buttons created later are not found.
	/// </summary>
	private BoosterButton[] m_boosterButtonArray;

	private BoosterButton[] BoosterButtonArray
	{
		get
		{
			if (m_boosterButtonArray == null)
			{
				m_boosterButtonArray = FindObjectsOfType<BoosterButton>();
			}
			return m_boosterButtonArray;
		}
	}

	private RemainingCustomersMonitor CustomerMonitor
	{
		get
		{
			if (!_customerMonitor)
			{
				_customerMonitor = FindObjectOfType<RemainingCustomersMonitor>();
			}
			return _customerMonitor;
		}
	}
	private SquareField SquareField
	{
		get
		{
			if (m_squareField == null)
			{
				m_squareField = FindObjectOfType<SquareField>();
			}
			return m_squareField;
		}
	}
	public Transform FadeInAreaTransform
	{
		get
		{
			return m_fadeInAreaTransform;
		}
	}
	private GameObject FadeOutArea
	{
		get
		{
			return m_fadeOutArea;
		}
	}
	private RectTransform RectDialog
	{
		get
		{
			if (_rect == null)
			{
				_rect = _dialog.GetComponent<RectTransform>();
			}
			return _rect;
		}
	}


	/// <summary>
	/// Registration follows the enabled state, so clicks are reported only while the panel is
	/// active.
	/// </summary>
	protected override void OnDisable()
	{
		var eventsProvider = EventServiceProvider;
		eventsProvider.RemoveListener<IInputClickHandler>(this);
	}

	protected override void OnEnable()
	{
		var eventsProvider = EventServiceProvider;
		eventsProvider.AddListener<IInputClickHandler>(this);
	}

	/// <summary>
	/// The click position is ignored.
	/// </summary>
	void IInputClickHandler.OnInputClick(Vector3 _position)
	{
		OnClickOnPanel.Invoke();
	}

	/// <summary>
	/// Removes earlier masks and shows the dialog before filling in its content.
	/// </summary>
	public void DisplayDialog(TutorialDialog dialog)
	{
		DestroyFadeOutObjects();
		SetVisiblyDialog(true);

		ECharacters speaker = dialog.Speaker;
		SetEmotions(speaker, dialog.EllyEmotion, dialog.MontyEmotion);
		SetSpeaker(speaker);
		SetText(dialog.LocalizationText);
	}

	public void SetVisiblyDialog(bool visibly)
	{
		_dialog.SetActive(visibly);
	}

	/// <summary>
	/// Destroys every tracked mask object.
	/// </summary>
	public void DestroyFadeOutObjects()
	{
		if (_fadeOutObjects.Count == 0)
		{
			return;
		}
		foreach (GameObject focus in _fadeOutObjects)
		{
			Destroy(focus);
		}
	}
	/// <summary>
	/// Nothing is drawn when no button has this behavior. The disabled tint is set to white so a
	/// non-interactable booster still shows plainly inside its 1.5 by 1.5 mask. ColorBlock is a
	/// struct, so it is copied, changed and assigned back.
	/// </summary>
	public void CreateFadeOutAreaOnBooster(EBoosterBehavior _boosterBehavior)
	{
		BoosterButton boosterButton = null;
		if (FindBoosterButton(_boosterBehavior, out boosterButton))
		{

			Transform boostTransform = boosterButton.Transform;
			Vector3 pos = boostTransform.position;

			Vector3 position = pos;
			Vector2 size = new Vector2(1.5f, 1.5f);

			ColorBlock colors = boosterButton.GetComponent<Button>().colors;
			colors.disabledColor = Color.white;
			boosterButton.GetComponent<Button>().colors = colors;


			CreateFadeOutArea(position, size);

		}

	}

	/// <summary>
	/// Places a 2 by 2 mask one unit to the right of the monitor's pointer position.
	/// </summary>
	public void CreateFadeOutAreaOnRemainingCustomersMonitor()
	{
		RemainingCustomersMonitor remmonitor = CustomerMonitor;
		Vector3 position = CustomerMonitor.GetPointerPosition();

		position += Vector3.right;

		Vector2 size = new Vector2(2f, 2f);

		CreateFadeOutArea(position, size);
	}

	/// <summary>
	/// The 1 by 1 cell size is scaled by the field's world scale. At field scale 0.8 the mask is
	/// 0.8 by 0.8 in world units before CreateFadeOutArea adjusts it for the panel.
	/// </summary>
	public void CreateFadeOutAreaOnCell(int _column, int _row)
	{
		SquareField sfield = SquareField;

		Transform sTransform = sfield.Transform;
		Vector3 sTransformScale = sTransform.lossyScale;

		Cell cell = sfield.GetCell(_column, _row);

		Transform cellTransform = cell.transform;


		Vector3 position = cellTransform.position;

		Vector2 size = new Vector2(1f, 1f);
		size.Scale(sTransformScale);



		CreateFadeOutArea(position, size);
	}

	/// <summary>
	/// Places a mask at a world position; the size is divided by this panel's world scale so the
	/// mask keeps the requested size on screen. Example: a size of 2 at panel scale 0.5 becomes a
	/// sizeDelta of 4.
	/// </summary>
	public void CreateFadeOutArea(Vector3 _position, Vector2 _size)
	{

		var transform = Transform;
		var transformLossy = transform.lossyScale;

		float scaleX = transformLossy.x;
		float scaleY = transformLossy.y;

		// instantiate
		GameObject focus = CreateFadeOutArea();

		// store
		_fadeOutObjects.Add(focus);

		// get rect
		RectTransform rectTransform = focus.transform as RectTransform;

		// Scales by the inverse of the panel's lossy scale. The position assigned next is in world
		// space, so only the size needs this.
		Vector2 decompresFactor = new Vector2(1 / scaleX, 1 / scaleY);
		Vector2 size = Vector2.Scale(_size, decompresFactor);

		// setup rect
		rectTransform.position = _position;
		rectTransform.sizeDelta = size;


	}

	/// <summary>
	/// Clones the template under the fade root. With worldPositionStays false, the template keeps
	/// its local layout relative to the new parent.
	/// </summary>
	private GameObject CreateFadeOutArea()
	{
		Transform _transform = FadeInAreaTransform;
		GameObject _original = FadeOutArea;

		var focus = Instantiate(_original);
		var transform = focus.transform;

		transform.SetParent(_transform, false);

		return focus;
	}

	/// <summary>
	/// Returns the first cached button with the behavior; otherwise returns false with null.
	/// </summary>
	private bool FindBoosterButton(EBoosterBehavior _boosterBehavior, out BoosterButton _boosterButton)
	{
		BoosterButton[] buttonArray = BoosterButtonArray;
		int length = buttonArray.Length;

		if (length > 0)
		{
			for (int i = 0; i < length; i++)
			{
				var button = buttonArray[i];

				EBoosterBehavior buttonBehavior = button.BoosterBehavior;

				if (buttonBehavior == _boosterBehavior)
				{
					_boosterButton = button;
					return true;
				}
			}
		}

		_boosterButton = null;
		return false;
	}

	/// <summary>
	/// Any character other than Elly is treated as Monty. The speaker gets the pointer and the
	/// speaker sprite, and the other character gets the listener sprite.
	/// </summary>
	private void SetSpeaker(ECharacters characterName)
	{

		bool isElly = characterName == ECharacters.Elly;

		if (isElly)
		{
			_montyPointer.SetActive(false);
			_ellyPointer.SetActive(true);
			_ellyBack.sprite = _speaker;
			_montyBack.sprite = _listener;

		}
		else
		{
			_ellyPointer.SetActive(false);
			_montyPointer.SetActive(true);
			_montyBack.sprite = _speaker;
			_ellyBack.sprite = _listener;
		}
	}

	/// <summary>
	/// Both characters' emotion sprites are set every time, whoever speaks.
	/// </summary>
	private void SetEmotions(ECharacters speaker, ECharacterEmotion ellyEmotionName, ECharacterEmotion montyEmotionName)
	{
		Sprite ellyEmotion = _emotions.GetEmotionsSprite(ECharacters.Elly, ellyEmotionName);
		Sprite montyEmotion = _emotions.GetEmotionsSprite(ECharacters.Monty, montyEmotionName);

		_ellyEmotion.sprite = ellyEmotion;
		_montyEmotion.sprite = montyEmotion;
	}

	/// <summary>
	/// The dialog holds a localization key, which is resolved here through
	/// LocalizationServiceProvider.
	/// </summary>
	private void SetText(string localizationKey)
	{
		var provider = LocalizationServiceProvider;

		string text = provider.GetString(localizationKey);
		_dialogText.text = text;
	}



}
