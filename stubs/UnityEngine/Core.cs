// Stand-in for the Unity engine (UnityEngine): declarations the game's code compiles against.
using System;
namespace UnityEngine
{
    public partial class Object { }
    public partial class GameObject : Object { }
    public partial class Component : Object { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public partial class Transform : Component, System.Collections.IEnumerable { public System.Collections.IEnumerator GetEnumerator() { return null; } }
    public partial class RectTransform : Transform { }
    public partial class ScriptableObject : Object { }
    public partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
        public virtual void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
    }
    public partial class Animator : Behaviour { }
    public partial struct AnimatorStateInfo { }
    public static partial class Application { }
    public enum RuntimePlatform { OSXPlayer, Android, IPhonePlayer, WindowsPlayer, LinuxPlayer }
    public static partial class Debug { }
    public static partial class Gizmos { }
    public static partial class Time { }
    public static partial class Mathf { }
    public static partial class Random { }
    public partial struct Vector2 { }
    public partial struct Vector3 { }
    public partial struct Quaternion { }
    public partial struct Color { }
    public partial struct Color32 { }
    public partial struct Rect { }
    public partial class Camera : Behaviour { }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public partial class Canvas : Behaviour { }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public partial class CanvasGroup : Behaviour { }
    public partial class Renderer : Component { }
    public partial class SpriteRenderer : Renderer { }
    public partial class Sprite : Object { }
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public enum TextureFormat { ARGB32 = 5 }
    public partial class RenderTexture : Texture { }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public partial class TextAsset : Object { }
    public static partial class Resources { }
    public partial class AsyncOperation : YieldInstruction { }
    public partial class AudioClip : Object { }
    public partial class AudioSource : Behaviour { }
    public partial class ParticleSystem : Component { }
    public static partial class Input { }
    public enum KeyCode { None = 0, Return = 13, Escape = 27 }
    public partial struct Touch { }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public static partial class Screen { }
    public partial struct Resolution { }
    public static partial class SleepTimeout { }
    public static partial class Cursor { }
    public enum CursorMode { Auto, ForceSoftware }
    public enum SystemLanguage { English = 10 }
    public static partial class JsonUtility { }
    public partial class WWW : CustomYieldInstruction { public override bool keepWaiting { get { return false; } } }
    public static partial class RectTransformUtility { }
    public partial class YieldInstruction { }
    public sealed partial class Coroutine : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed partial class WaitForSeconds : YieldInstruction { }
    public sealed partial class WaitUntil : CustomYieldInstruction { public override bool keepWaiting { get { return false; } } }
    public sealed partial class WaitWhile : CustomYieldInstruction { public override bool keepWaiting { get { return false; } } }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string _header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string _tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float _min, float _max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type _type) { } public RequireComponent(Type _type, Type _type2) { } public RequireComponent(Type _type, Type _type2, Type _type3) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string _menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { public RuntimeInitializeOnLoadMethodAttribute() { } public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType _loadType) { loadType = _loadType; } public RuntimeInitializeLoadType loadType { get; } }
}
