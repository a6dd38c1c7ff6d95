// Stand-in, temporary: core members the UI and DOTween stand-ins need until engine-core lands (deleted then).
using System;
using System.Collections;
namespace UnityEngine
{
    public partial class Object
    {
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static T[] FindObjectsOfType<T>() where T : Object { return new T[0]; }
    }
    public partial class GameObject { public GameObject(string _name) { } public T AddComponent<T>() where T : Component { return null; } }
    public partial class Component { public Transform transform { get { return null; } } public GameObject gameObject { get { return null; } } public T GetComponent<T>() { return default(T); } }
    public partial class Behaviour { public bool enabled { get; set; } }
    public partial class MonoBehaviour { public Coroutine StartCoroutine(IEnumerator _routine) { return null; } }
    public partial class Transform { public Vector3 position { get; set; } public Vector3 localPosition { get; set; } public Vector3 localScale { get; set; } public Quaternion rotation { get; set; } public Transform parent { get { return null; } } }
    public partial class RectTransform { public Vector2 sizeDelta { get; set; } }
    public partial struct Vector2 { public float x, y; public Vector2(float _x, float _y) { x = _x; y = _y; } }
    public partial struct Vector3
    {
        public float x, y, z;
        public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 v = a - b; return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }
    }
    public partial struct Quaternion { public Vector3 eulerAngles { get { return default(Vector3); } } public static Quaternion Euler(Vector3 _e) { return default(Quaternion); } }
    public partial struct Color { public float r, g, b, a; public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; } public static Color white { get { return new Color(1, 1, 1, 1); } } }
    public partial struct Rect { public float width { get; set; } public float height { get; set; } }
    public partial class Sprite { public Rect rect { get { return default(Rect); } } }
    public partial class CanvasGroup { public float alpha { get; set; } public bool interactable { get; set; } }
    public partial class AudioSource { public float volume { get; set; } }
    public partial class SpriteRenderer { public Color color { get; set; } }
    public static partial class Debug { public static void Log(object _message) { } public static void LogException(Exception _exception) { } }
    public static partial class Time { public static float deltaTime { get; set; } }
    public static partial class EngineLoop { public static event Action Tick; public static event Action Cleared; }
}
