// Stand-in for UnityEngine's enums and attributes that the game's code uses.
using System;
namespace UnityEngine
{
    /// <summary>
    /// The members take the implicit values 0 to 4 here, unlike Unity, where these platforms have
    /// other fixed numbers, so casts to or from int do not match Unity's.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer, Android, IPhonePlayer, WindowsPlayer, LinuxPlayer }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }
    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum KeyCode { Return = 13, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum CursorMode { Auto, ForceSoftware }
    public enum SystemLanguage { English = 10 }
    public abstract partial class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// This constructor and those of Tooltip, Range and AddComponentMenu drop their arguments here,
    /// unlike Unity, which keeps them in public fields such as header, tooltip, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string _header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string _tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float _min, float _max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal readonly Type[] m_types; public RequireComponent(Type _type) { m_types = new[] { _type }; } public RequireComponent(Type _type, Type _type2) { m_types = new[] { _type, _type2 }; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string _menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType _loadType) { loadType = _loadType; } public RuntimeInitializeLoadType loadType { get; } }
}
