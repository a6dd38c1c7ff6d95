// Stand-in for UnityEngine's rendering, animation, audio and effect components and assets: plain state holders (art is blank); Camera does the orthographic screen/world arithmetic.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Camera

    public partial class Camera : Behaviour
    {
        private bool m_orthographic;
        private float m_orthographicSize = 5f;
        private Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        private CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
        private int m_cullingMask = -1;
        private RenderTexture m_targetTexture;

        /// <summary>The first enabled camera, active in the hierarchy, whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object obj in s_liveObjects)
                {
                    Camera camera = obj as Camera;
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public Color backgroundColor { get { return m_backgroundColor; } set { m_backgroundColor = value; } }
        public CameraClearFlags clearFlags { get { return m_clearFlags; } set { m_clearFlags = value; } }
        public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
        public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }

        /// <summary>The whole screen (or the target texture) in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                // The viewport is always the whole screen or target texture here, unlike Unity,
                // which scales pixelRect by the camera's normalized viewport rect.
                return m_targetTexture != null ? new Rect(0f, 0f, m_targetTexture.width, m_targetTexture.height) : new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        public float aspect
        {
            get
            {
                Rect rect = pixelRect;
                return rect.height > 0f ? rect.width / rect.height : 1f;
            }
        }

        /// <summary>Orthographic arithmetic: the screen maps onto 2·orthographicSize units of height; z is the distance before the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 _position)
        {
            Rect rect = pixelRect;
            // The orthographic formula is used whatever orthographic holds here, unlike Unity,
            // which projects through the field of view for a perspective camera. For example, on a
            // 1920 by 1080 screen the point (960, 540) gives nx = ny = 0, so the result is the
            // camera's position pushed z along its forward axis.
            float nx = rect.width > 0f ? (_position.x - rect.x) / rect.width * 2f - 1f : 0f;
            float ny = rect.height > 0f ? (_position.y - rect.y) / rect.height * 2f - 1f : 0f;
            Vector3 local = new Vector3(nx * m_orthographicSize * aspect, ny * m_orthographicSize, _position.z);
            return transform.position + transform.rotation * local;
        }
    }

    #endregion

    #region Canvas

    public partial class Canvas : Behaviour
    {
        private RenderMode m_renderMode;
        private Camera m_worldCamera;
        private int m_sortingOrder;

        public RenderMode renderMode { get { return m_renderMode; } set { m_renderMode = value; } }
        public Camera worldCamera { get { return m_worldCamera; } set { m_worldCamera = value; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
    }

    public partial class CanvasGroup : Behaviour
    {
        private float m_alpha = 1f;
        private bool m_interactable = true;
        private bool m_blocksRaycasts = true;

        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
        public bool blocksRaycasts { get { return m_blocksRaycasts; } set { m_blocksRaycasts = value; } }
    }

    /// <summary>Screen points against RectTransforms, through the camera's (orthographic) arithmetic.</summary>
    public static partial class RectTransformUtility
    {
        /// <summary>Where the ray from the screen point meets the rect's plane; false when it runs parallel to it.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform _rect, Vector2 _screenPoint, Camera _cam, out Vector3 _worldPoint)
        {
            Vector3 origin;
            Vector3 direction;
            if (_cam == null)
            {
                origin = new Vector3(_screenPoint.x, _screenPoint.y, -100f);
                direction = Vector3.forward;
            }
            else
            {
                origin = _cam.ScreenToWorldPoint(new Vector3(_screenPoint.x, _screenPoint.y, 0f));
                direction = _cam.transform.rotation * Vector3.forward;
            }
            Vector3 normal = _rect.rotation * Vector3.back;
            float denominator = Vector3.Dot(direction, normal);
            if (Mathf.Abs(denominator) < 1E-06f)
            {
                _worldPoint = Vector3.zero;
                return false;
            }
            float distance = Vector3.Dot(_rect.position - origin, normal) / denominator;
            _worldPoint = origin + direction * distance;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform _rect, Vector2 _screenPoint, Camera _cam)
        {
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(_rect, _screenPoint, _cam, out worldPoint))
            {
                return false;
            }
            Vector3 local = _rect.InverseTransformPoint(worldPoint);
            Rect rect = _rect.rect;
            return local.x >= rect.x && local.x <= rect.x + rect.width && local.y >= rect.y && local.y <= rect.y + rect.height;
        }
    }

    #endregion

    #region Renderers, sprites, textures

    public partial class Renderer : Component
    {
        private int m_sortingOrder;

        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
    }

    public partial class SpriteRenderer : Renderer
    {
        private Sprite m_sprite;
        private Color m_color = Color.white;
        private bool m_flipX;
        private bool m_flipY;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
        public bool flipX { get { return m_flipX; } set { m_flipX = value; } }
        public bool flipY { get { return m_flipY; } set { m_flipY = value; } }
    }

    /// <summary>A sprite over a (blank) texture.</summary>
    public partial class Sprite : Object
    {
        private Rect m_rect;
        private float m_pixelsPerUnit = 100f;

        public Rect rect { get { return m_rect; } }
        public float pixelsPerUnit { get { return m_pixelsPerUnit; } }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot)
        {
            return Create(_texture, _rect, _pivot, 100f);
        }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit)
        {
            // The texture and pivot are dropped here, unlike Unity, where the sprite keeps both
            // and returns them through its texture and pivot properties.
            Sprite sprite = new Sprite();
            sprite.m_rect = _rect;
            sprite.m_pixelsPerUnit = _pixelsPerUnit;
            return sprite;
        }
    }

    public partial class Texture : Object
    {
        private int m_width;
        private int m_height;

        public int width { get { return m_width; } protected set { m_width = value; } }
        public int height { get { return m_height; } protected set { m_height = value; } }
    }

    /// <summary>A blank texture: pixels are not kept.</summary>
    public partial class Texture2D : Texture
    {
        public Texture2D(int _width, int _height, TextureFormat _textureFormat, bool _mipChain)
        {
            width = _width;
            height = _height;
        }

        /// <summary>
        /// Nothing is copied here, unlike Unity, which reads the pixels of the active RenderTexture
        /// into the texture.
        /// </summary>
        public void ReadPixels(Rect _source, int _destX, int _destY)
        {
        }

        /// <summary>
        /// Nothing is uploaded here, unlike Unity, which sends the changed pixels to the graphics
        /// card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int _width, int _height, int _depthBuffer, RenderTextureFormat _format)
        {
            // A new texture is made on each call here, unlike Unity, which can hand back a
            // released texture from its pool of temporaries.
            RenderTexture texture = new RenderTexture();
            texture.width = _width;
            texture.height = _height;
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture _temp)
        {
            // The texture is destroyed at once here, unlike Unity, which returns it to the pool
            // for a later GetTemporary.
            DestroyImmediate(_temp);
        }
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Nothing is drawn here, unlike Unity, which draws a solid box in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 _center, Vector3 _size)
        {
        }
    }

    #endregion

    #region Animation

    /// <summary>Keeps the speed; parameters and states are not animated.</summary>
    public partial class Animator : Behaviour
    {
        private float m_speed = 1f;

        public float speed { get { return m_speed; } set { m_speed = value; } }

        public bool isInitialized { get { return IsAlive(this) && gameObject.activeInHierarchy; } }

        public static int StringToHash(string _name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in _name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void Play(int _stateNameHash, int _layer)
        {
        }

        public void SetTrigger(int _id)
        {
        }

        public void ResetTrigger(int _id)
        {
        }

        public void SetBool(int _id, bool _value)
        {
        }

        public void SetInteger(int _id, int _value)
        {
        }
    }

    public partial struct AnimatorStateInfo
    {
    }

    public partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
        public virtual void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
    }

    #endregion

    #region Audio and effects

    public partial class AudioClip : Object
    {
    }

    /// <summary>Play and Stop set isPlaying; no sound is made; time counts from Play while playing.</summary>
    public partial class AudioSource : Behaviour
    {
        private AudioClip m_clip;
        private float m_volume = 1f;
        [NonSerialized] private bool m_isPlaying;
        [NonSerialized] private double m_playStartTime;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return m_isPlaying; } }
        /// <summary>
        /// Here time keeps growing while isPlaying stays true until Stop. In Unity, a clip that
        /// does not loop stops at its end, and isPlaying then turns false.
        /// </summary>
        public float time { get { return m_isPlaying ? (float)(Time.s_time - m_playStartTime) : 0f; } }

        public void Play()
        {
            m_isPlaying = m_clip != null;
            m_playStartTime = Time.s_time;
        }

        public void Stop()
        {
            m_isPlaying = false;
        }
    }

    /// <summary>Play and Stop set isPlaying; no particles are emitted.</summary>
    public partial class ParticleSystem : Component
    {
        private Color m_startColor = Color.white;
        private float m_startLifetime = 5f;
        [NonSerialized] private bool m_isPlaying;

        public bool isPlaying { get { return m_isPlaying; } }
        public int particleCount { get { return 0; } }
        public Color startColor { get { return m_startColor; } set { m_startColor = value; } }
        public float startLifetime { get { return m_startLifetime; } set { m_startLifetime = value; } }

        public void Play()
        {
            m_isPlaying = true;
        }

        public void Stop()
        {
            m_isPlaying = false;
        }
    }

    #endregion
}
