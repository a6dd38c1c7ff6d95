// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces and the event data they receive.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Data of a pointer event.
    /// </summary>
    public partial class PointerEventData
    {
        #region Properties
        /// <summary>
        /// Screen position of the pointer.
        /// </summary>
        public Vector2 position { get; }
        #endregion
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData _eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData _eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData _eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData _eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData _eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData _eventData); }
}
