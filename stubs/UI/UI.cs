// Stand-in for UnityEngine.UI: the UI components the game's code uses, as state holders; Button.onClick and Toggle groups really act.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    #region Selectables
    /// <summary>
    /// Base of the interactive UI elements.
    /// </summary>
    public partial class Selectable : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Unity's Selectable also stops its CanvasGroup walk at a group with ignoreParentGroups
        /// set; this stub's IsInteractable walks to the root regardless.
        /// </summary>
        [SerializeField] private bool m_interactable = true;
        [SerializeField] private Graphic m_targetGraphic;
        [SerializeField] private ColorBlock m_colors;
        [SerializeField] private SpriteState m_spriteState;
        #endregion

        #region Properties
        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_targetGraphic; }
        }

        public ColorBlock colors
        {
            get { return m_colors; }
            set { m_colors = value; }
        }

        public SpriteState spriteState
        {
            get { return m_spriteState; }
            set { m_spriteState = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Interactable, and no enabled CanvasGroup above it (itself included) blocks interaction.
        /// </summary>
        public bool IsInteractable()
        {
            if (!m_interactable)
            {
                return false;
            }

            for (Transform parent = transform; parent != null; parent = parent.parent)
            {
                CanvasGroup group = parent.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gives the element the focus; there is no event system or on-screen keyboard here, so
        /// nothing follows from it.
        /// </summary>
        public void Select() { }
        #endregion
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent { }

        #region Fields
        [SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        #endregion

        #region Properties
        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
        }
        #endregion
    }

    public partial class Toggle : Selectable
    {
        #region Fields
        [SerializeField] private bool m_isOn;
        [SerializeField] private ToggleGroup m_group;
        #endregion

        #region Properties
        /// <summary>
        /// Turning a toggle of a group on turns the other toggles of that group off.
        /// </summary>
        public bool isOn
        {
            get { return m_isOn; }
            // Unlike Unity, no onValueChanged event is raised here. A group's allowSwitchOff
            // setting also cannot keep the last toggle of a group on, so setting false always
            // turns the toggle off.
            set
            {
                if (m_isOn == value)
                {
                    return;
                }

                m_isOn = value;
                if (m_isOn && m_group != null)
                {
                    m_group.NotifyToggleOn(this);
                }
            }
        }

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                m_group = value;
                if (m_isOn && m_group != null)
                {
                    m_group.NotifyToggleOn(this);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Groups toggles so that one at most is on; its toggles are the active ones that name it.
    /// </summary>
    public partial class ToggleGroup : MonoBehaviour
    {
        #region Methods
        internal void NotifyToggleOn(Toggle _toggle)
        {
            foreach (Toggle toggle in FindObjectsOfType<Toggle>())
            {
                if (toggle != _toggle && toggle.group == this)
                {
                    toggle.isOn = false;
                }
            }
        }
        #endregion
    }

    public partial class Slider : Selectable
    {
        #region Fields
        [SerializeField] private float m_value;
        #endregion

        #region Properties
        /// <summary>
        /// Clamped to the slider's range, 0 to 1 (Unity's default; the game sets no other).
        /// </summary>
        public float value
        {
            get { return m_value; }
            // Unlike Unity, there are no minValue, maxValue or wholeNumbers, and setting the value
            // raises no onValueChanged event.
            set { m_value = Math.Clamp(value, 0f, 1f); }
        }
        #endregion
    }

    public partial class InputField : Selectable
    {
        #region Fields
        [SerializeField] private string m_text = string.Empty;
        #endregion

        #region Properties
        public string text
        {
            get { return m_text; }
            // Unlike Unity's InputField, setting the text raises no onValueChanged event.
            set { m_text = value ?? string.Empty; }
        }
        #endregion
    }

    [Serializable]
    public partial struct ColorBlock
    {
        #region Fields
        [SerializeField] private Color m_disabledColor;
        #endregion

        #region Properties
        public Color disabledColor
        {
            get { return m_disabledColor; }
            set { m_disabledColor = value; }
        }
        #endregion
    }

    [Serializable]
    public partial struct SpriteState
    {
        #region Fields
        [SerializeField] private Sprite m_highlightedSprite;
        [SerializeField] private Sprite m_pressedSprite;
        #endregion

        #region Properties
        public Sprite highlightedSprite
        {
            get { return m_highlightedSprite; }
            set { m_highlightedSprite = value; }
        }

        public Sprite pressedSprite
        {
            get { return m_pressedSprite; }
            set { m_pressedSprite = value; }
        }
        #endregion
    }
    #endregion

    #region Graphics
    public abstract partial class Graphic : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Color m_color = Color.white;
        #endregion

        #region Properties
        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
        #endregion
    }

    public partial class Image : Graphic
    {
        #region Fields
        [SerializeField] private Sprite m_sprite;
        #endregion

        #region Properties
        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sizes the rect to the sprite's size in pixels.
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rect = rectTransform;
            if (m_sprite != null && rect != null)
            {
                // Unity's SetNativeSize also sets anchorMax to anchorMin and divides the sprite
                // size by the pixels-per-unit ratio. This stub leaves the anchors as they are and
                // copies the pixel size as it is.
                rect.sizeDelta = new Vector2(m_sprite.rect.width, m_sprite.rect.height);
            }
        }
        #endregion
    }

    public partial class Text : Graphic
    {
        #region Fields
        [SerializeField] private string m_text = string.Empty;
        #endregion

        #region Properties
        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
        #endregion
    }

    public partial class Shadow : MonoBehaviour { }
    #endregion

    #region Layout
    public partial class CanvasScaler : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Vector2 m_referenceResolution = new Vector2(800f, 600f);
        [SerializeField] private float m_matchWidthOrHeight;
        #endregion

        #region Properties
        public Vector2 referenceResolution
        {
            get { return m_referenceResolution; }
            set { m_referenceResolution = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_matchWidthOrHeight; }
            set { m_matchWidthOrHeight = value; }
        }
        #endregion
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        #region Fields
        [SerializeField] private float m_spacing;
        #endregion

        #region Properties
        public float spacing
        {
            get { return m_spacing; }
        }
        #endregion
    }

    public partial class LayoutElement : MonoBehaviour
    {
        #region Fields
        [SerializeField] private float m_preferredHeight = -1f;
        #endregion

        #region Properties
        /// <summary>
        /// -1 when not set, as in Unity.
        /// </summary>
        public float preferredHeight
        {
            get { return m_preferredHeight; }
        }
        #endregion
    }

    public partial class ScrollRect : MonoBehaviour
    {
        #region Fields
        [SerializeField] private RectTransform m_content;
        [SerializeField] private bool m_horizontal = true;
        /// <summary>
        /// Unlike Unity, these are plain stored values. Setting one moves no content, and reading
        /// one does not follow where the content is.
        /// </summary>
        private float m_horizontalNormalizedPosition;
        private float m_verticalNormalizedPosition;
        #endregion

        #region Properties
        public RectTransform content
        {
            get { return m_content; }
        }

        public bool horizontal
        {
            get { return m_horizontal; }
            set { m_horizontal = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_horizontalNormalizedPosition; }
            set { m_horizontalNormalizedPosition = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_verticalNormalizedPosition; }
            set { m_verticalNormalizedPosition = value; }
        }
        #endregion
    }
    #endregion
}
