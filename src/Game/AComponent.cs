using Framework.Types;
using Game.Settings;
using Game.Chips;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public abstract class AComponent : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField] Animator m_animator;
        [HideInInspector]
        [SerializeField] Button m_button;
        [HideInInspector]
        [SerializeField] Camera m_camera;
        [HideInInspector]
        [SerializeField] Canvas m_canvas;
        [HideInInspector]
        [SerializeField] CanvasGroup m_canvasGroup;
        [HideInInspector]
        [SerializeField] CanvasScaler m_canvasScaler;
        [HideInInspector]
        [SerializeField] Graphic m_graphic;
        [HideInInspector]
        [SerializeField] Image m_image;
        [HideInInspector]
        [SerializeField] ParticleSystem m_particleSystem;
        [HideInInspector]
        [SerializeField] RectTransform m_rectTransform;
        [HideInInspector]
        [SerializeField] SpriteRenderer m_spriteRenderer;
        [HideInInspector]
        [SerializeField] Text m_text;
        [HideInInspector]
        [SerializeField] Transform m_transform;

        protected AComponent() { }

        public IAdServiceProvider AdServiceProvider
        {
            get
            {
                return ServiceLocator.AdServiceProvider;
            }
        }

        public IAnalyticsServiceProvider AnalyticsServiceProvider
        {
            get
            {
                return ServiceLocator.AnalyticsServiceProvider;
            }
        }

        public Animator Animator
        {
            get
            {
                return m_animator;
            }
            private set
            {
                m_animator = value;
            }
        }

        public Button Button
        {
            get
            {
                return m_button;
            }
            private set
            {
                m_button = value;
            }
        }

        public IContentServiceProvider ContentServiceProvider
        {
            get
            {
                return ServiceLocator.ContentServiceProvider;
            }
        }

        public IAudioServiceProvider AudioServiceProvider
        {
            get
            {
                return ServiceLocator.AudioServiceProvider;
            }
        }

        public Camera Camera
        {
            get
            {
                if (m_camera == null)
                {
                    m_camera = FindObjectOfType<Camera>();
                }

                return m_camera;
            }
            private set
            {
                m_camera = value;
            }
        }

        public Canvas Canvas
        {
            get
            {
                return m_canvas;
            }
            private set
            {
                m_canvas = value;
            }
        }

        public CanvasGroup CanvasGroup
        {
            get
            {
                return m_canvasGroup;
            }
            private set
            {
                m_canvasGroup = value;
            }
        }

        public CanvasScaler CanvasScaler
        {
            get
            {
                return m_canvasScaler;
            }
            private set
            {
                m_canvasScaler = value;
            }
        }

        public Graphic Graphic
        {
            get
            {
                return m_graphic;
            }
            private set
            {
                m_graphic = value;
            }
        }

        public ChipSettings ChipSettings
        {
            get
            {
                return GameSettingsTEMP.ChipSettings;
            }
        }

        public IEventServiceProvider EventServiceProvider
        {
            get
            {
                return ServiceLocator.EventServiceProvider;
            }
        }

        public IGameServiceProvider GameServiceProvider
        {
            get
            {
                return ServiceLocator.GameServiceProvider;
            }
        }

        public GameSettings GameSettingsTEMP
        {
            get
            {
                return GameServiceProvider.GameSettings;
            }
        }

        public ILocalizationServiceProvider LocalizationServiceProvider
        {
            get
            {
                return ServiceLocator.LocalizationServiceProvider;
            }
        }


        public Image Image
        {
            get
            {
                return m_image;
            }
            private set
            {
                m_image = value;
            }
        }

        public ParticleSystem ParticleSystem
        {
            get
            {
                return m_particleSystem;
            }
            private set
            {
                m_particleSystem = value;
            }
        }

        public IProfileServiceProvider ProfileServiceProvider
        {
            get
            {
                return ServiceLocator.ProfileServiceProvider;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                return m_rectTransform;
            }
            private set
            {
                m_rectTransform = value;
            }
        }

        public ServiceLocator ServiceLocator
        {
            get
            {
                return Singleton<ServiceLocator>.Instance;
            }
        }

        public IStoreServiceProvider StoreServiceProvider
        {
            get
            {
                return ServiceLocator.StoreServiceProvider;
            }
        }

        public Text Text
        {
            get
            {
                return m_text;
            }
            private set
            {
                m_text = value;
            }
        }

        public Transform Transform
        {
            get
            {
                return m_transform;
            }
            private set
            {
                m_transform = value;
            }
        }

        public IUIServiceProvider UIServiceProvider
        {
            get
            {
                return ServiceLocator.UIServiceProvider;
            }
        }

        protected virtual void OnDrawGizmos()
        {
        }

        protected virtual void OnDrawGizmosSelected()
        {
        }

        protected virtual void OnValidate()
        {

#if DEVELOPMENT_BUILD || UNITY_EDITOR
            CacheComponent(ref m_animator);
            CacheComponent(ref m_button);
            CacheComponent(ref m_camera);
            CacheComponent(ref m_canvas);
            CacheComponent(ref m_canvasGroup);
            CacheComponent(ref m_canvasScaler);
            CacheComponent(ref m_graphic);
            CacheComponent(ref m_image);
            CacheComponent(ref m_particleSystem);
            CacheComponent(ref m_rectTransform);
            CacheComponent(ref m_text);
            CacheComponent(ref m_transform);
#endif

        }

        protected virtual void Reset()
        {
        }

        private void CacheComponent<T>(ref T _component) where T : Component
        {
            var component = GetComponent<T>();

            if (component != _component)
            {
                _component = component;
            }
        }

    }

}
