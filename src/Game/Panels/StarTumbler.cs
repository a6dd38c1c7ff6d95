/*
 * A star image that raises its FocusEvent when pressed, or when the pointer enters it with the
 * left button held, so a drag across stars reports each one; Show and Hide toggle it by alpha
 * alone.
 */
namespace Game.Panels
{
	using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.UI;

	/// <summary>
	/// Звезда, реагирующая на нажатие и наведение.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class StarTumbler : AComponent, IPointerEnterHandler, IPointerDownHandler
	{
        public class FocusEvent : UnityEvent<StarTumbler> { }

        private FocusEvent m_event;
        public FocusEvent Event
        {
            get
            {
                // The event is created on first access, so listeners can subscribe without any
                // setup call.
                if (m_event == null)
                {
                    m_event = new FocusEvent();
                }
                return m_event;
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData _eventData)
        {
            if (Input.GetMouseButton(0))
            {
                Event.Invoke(this);
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            Event.Invoke(this);
        }

        public void Show()
        {
            var color = Image.color;
            // Only alpha changes, so the tint set on the image is kept.
            color.a = 1.0f;
            Image.color = color;
        }

        public void Hide()
        {
            var color = Image.color;
            color.a = 0.0f;
            Image.color = color;
        }
	}
}
