/*
 * Maps screen anchor points (corners, edge midpoints and the centre) onto world positions on this
 * canvas's rectangle. Each read recomputes the position from the current screen size.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Canvas))]
    public sealed class Layout : AComponent
    {
        /// <summary>
        /// Width and height in world units, found as top-right minus bottom-left; the conversion to
        /// Vector2 drops z.
        /// </summary>
        public Vector2 Size => TopRightPosition - BottomLeftPosition;
        public Vector3 MiddleCenterPosition => GetWorldPosition(0.5f * new Vector2(Screen.width, Screen.height));
        public Vector3 TopLeftPosition => GetWorldPosition(new Vector2(0.0f, Screen.height));
        public Vector3 TopCenterPosition => GetWorldPosition(new Vector2(0.5f * Screen.width, Screen.height));
        public Vector3 TopRightPosition => GetWorldPosition(new Vector2(Screen.width, Screen.height));
        public Vector3 MiddleLeftPosition => GetWorldPosition(new Vector2(0.0f, 0.5f * Screen.height));
        public Vector3 MiddleRightPosition => GetWorldPosition(new Vector2(Screen.width, 0.5f * Screen.height));
        public Vector3 BottomLeftPosition => GetWorldPosition(Vector2.zero);
        public Vector3 BottomCenterPosition => GetWorldPosition(new Vector2(0.5f * Screen.width, 0.0f));
        public Vector3 BottomRightPosition => GetWorldPosition(new Vector2(Screen.width, 0.0f));

        private Vector3 GetWorldPosition(Vector2 _screenPosition)
        {
            var result = default(Vector3);

            // Casts the screen point through the canvas's world camera onto the plane of the
            // RectTransform and writes the point where it lands into result.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform, _screenPosition, Canvas.worldCamera, out result);

            return result;
        }
    }
}
