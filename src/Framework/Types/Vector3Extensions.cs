/*
 * Turns a vector's x and y into a compass-style Side and measures polylines. Both direction
 * methods take the angle with Atan2, move negative angles into [0, 360) and test it against fixed
 * degree bands. The z component is ignored there. GetDistance adds up the straight segment lengths
 * between consecutive points.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Framework.Types
{
    public static class Vector3Extensions
    {
        public static Side ConvertToSide(this Vector3 _instance)
        {
            var radian = Mathf.Atan2(_instance.y, _instance.x);
            var degree = radian * Mathf.Rad2Deg;

            // Atan2 returns (-180, 180], so adding 360 to negatives puts every angle in [0, 360)
            // and lets each band below be one interval.
            if (degree < 0f)
            {
                degree += 360f;
            }

            // Eight 45-degree sectors centred on the axes and diagonals, each open at its lower
            // bound: (1, 1) gives 45 degrees and TopRight, while exactly 22.5 falls through to
            // MiddleRight.
            if (degree > 22.5f && degree <= 67.5f)
            {
                return Side.TopRight;
            }

            if (degree > 67.5f && degree <= 112.5f)
            {
                return Side.TopCenter;
            }

            if (degree > 112.5f && degree <= 157.5f)
            {
                return Side.TopLeft;
            }

            if (degree > 157.5f && degree <= 202.5f)
            {
                return Side.MiddleLeft;
            }

            if (degree > 202.5f && degree <= 247.5f)
            {
                return Side.BottomLeft;
            }

            if (degree > 247.5f && degree <= 292.5f)
            {
                return Side.BottomCenter;
            }

            if (degree > 292.5f && degree <= 337.5f)
            {
                return Side.BottomRight;
            }

            // Catches angles above 337.5 or up to 22.5, including a zero vector, whose Atan2 is 0.
            return Side.MiddleRight;
        }

        public static Side ConvertToCrossSide(this Vector3 _instance)
        {
            var radian = Mathf.Atan2(_instance.y, _instance.x);
            var degree = radian * Mathf.Rad2Deg;

            if (degree < 0f)
            {
                degree += 360f;
            }

            // Four 70-degree sectors around the axes with 20-degree gaps between them; an angle in
            // a gap, such as the 45 degrees of (1, 1), returns None.
            if (degree > 55f && degree <= 125f)
            {
                return Side.TopCenter;
            }

            if (degree > 145f && degree <= 215f)
            {
                return Side.MiddleLeft;
            }

            if (degree > 235f && degree <= 305f)
            {
                return Side.BottomCenter;
            }

            // This band wraps past 0, so it is tested as two ranges.
            if ((degree > 325f && degree <= 360f) || (degree >= 0f && degree <= 35f))
            {
                return Side.MiddleRight;
            }

            return Side.None;
        }

        /// <summary>
        /// Get length in waypoints.
        /// </summary>
        public static float GetDistance(this Vector3[] _instance)
        {
            int waypointsCount = _instance.Length;
            // Fewer than two points give 0; for (0,0,0), (3,4,0), (3,4,12) the segments are 5 and
            // 12, so the result is 17.
            if (waypointsCount > 1)
            {
                float distance = 0f;
                for (int i = 1; i < waypointsCount; i++)
                {
                    var prev = _instance[i - 1];
                    var current = _instance[i];
                    var distanceVector = current - prev;

                    float segmentDistance = distanceVector.magnitude;
                    distance += segmentDistance;
                }

                return distance;
            }

            return 0f;
        }

    }
}
