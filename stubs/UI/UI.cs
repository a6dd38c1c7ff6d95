// Stand-in for UnityEngine.UI, .Events, .EventSystems, .Serialization, .Audio, .Analytics and DG.Tweening: declarations the game's code compiles against.
using System;
namespace UnityEngine.Serialization { [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string _oldName) { } } }
namespace UnityEngine.Audio { public partial class AudioMixer : Object { } }
namespace UnityEngine.Analytics { public static partial class Analytics { } public enum AnalyticsResult { Ok } }
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);
    public abstract partial class UnityEventBase { }
    public partial class UnityEvent : UnityEventBase { }
    public abstract partial class UnityEvent<T0> : UnityEventBase { }
}
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData { }
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData _eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData _eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData _eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData _eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData _eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData _eventData); }
}
namespace UnityEngine.UI
{
    public partial class Selectable : MonoBehaviour { }
    public partial class Button : Selectable { public partial class ButtonClickedEvent : Events.UnityEvent { } }
    public partial class CanvasScaler : MonoBehaviour { }
    public partial struct ColorBlock { }
    public abstract partial class Graphic : MonoBehaviour { }
    public abstract partial class MaskableGraphic : Graphic { }
    public abstract partial class HorizontalOrVerticalLayoutGroup : MonoBehaviour { }
    public partial class Image : MaskableGraphic { }
    public partial class InputField : Selectable { }
    public partial class LayoutElement : MonoBehaviour { }
    public partial class ScrollRect : MonoBehaviour { }
    public partial class Shadow : MonoBehaviour { }
    public partial class Slider : Selectable { }
    public partial struct SpriteState { }
    public partial class Text : MaskableGraphic { }
    public partial class Toggle : Selectable { }
    public partial class ToggleGroup : MonoBehaviour { }
}
namespace DG.Tweening
{
    public static partial class DOTween { }
    public abstract partial class Tween { }
    public abstract partial class Tweener : Tween { }
    public sealed partial class Sequence : Tween { }
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, OutExpo, InOutCirc }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public static partial class ShortcutExtensions { }
    public static partial class TweenSettingsExtensions { }
    public static partial class TweenExtensions { }
}
