// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (move, scale, rotate, path, punch) and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        #region Transform
        public static Tweener DOMove(this Transform _target, Vector3 _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Vector3 start = _target.position;
                return _ratio => _target.position = start + (_endValue - start) * _ratio;
            });
        }

        public static Tweener DOLocalMove(this Transform _target, Vector3 _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Vector3 start = _target.localPosition;
                return _ratio => _target.localPosition = start + (_endValue - start) * _ratio;
            });
        }

        public static Tweener DOScale(this Transform _target, Vector3 _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Vector3 start = _target.localScale;
                return _ratio => _target.localScale = start + (_endValue - start) * _ratio;
            });
        }

        public static Tweener DOScale(this Transform _target, float _endValue, float _duration)
        {
            return DOScale(_target, new Vector3(_endValue, _endValue, _endValue), _duration);
        }

        /// <summary>
        /// Rotates to the euler angles by the shortest way on each axis.
        /// </summary>
        public static Tweener DORotate(this Transform _target, Vector3 _endValue, float _duration)
        {
            return new Tweener(_target, _duration, () =>
            {
                Vector3 start = _target.rotation.eulerAngles;
                Vector3 change = new Vector3(ShortestAngle(_endValue.x - start.x), ShortestAngle(_endValue.y - start.y), ShortestAngle(_endValue.z - start.z));
                return _ratio => _target.rotation = Quaternion.Euler(start.x + change.x * _ratio, start.y + change.y * _ratio, start.z + change.z * _ratio);
            });
        }

        /// <summary>
        /// Moves through the points, starting from where the target is, at an even speed along the
        /// path; CatmullRom curves through them with _resolution steps between two points.
        /// </summary>
        public static Tweener DOPath(this Transform _target, Vector3[] _path, float _duration, PathType _pathType = PathType.Linear, PathMode _pathMode = PathMode.Full3D, int _resolution = 10)
        {
            return new Tweener(_target, _duration, () =>
            {
                List<Vector3> waypoints = new List<Vector3> { _target.position };
                waypoints.AddRange(_path);
                List<Vector3> points = _pathType == PathType.CatmullRom ? CatmullRom(waypoints, Math.Max(1, _resolution)) : waypoints;
                return _ratio => _target.position = PointAlong(points, _ratio);
            });
        }

        /// <summary>
        /// Shakes the local position toward the punch and back, fading out, and ends where it began.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform _target, Vector3 _punch, float _duration)
        {
            const int vibrato = 10;
            int swings = Math.Max(2, (int)(vibrato * _duration));
            return new Tweener(_target, _duration, () =>
            {
                Vector3 start = _target.localPosition;
                return _ratio => _target.localPosition = start + _punch * (float)(Math.Sin(_ratio * Math.PI * swings) * (1.0 - _ratio));
            });
        }
        #endregion

        #region Component
        /// <summary>
        /// Kills the tweens of this component (completing them first with _complete); returns how many.
        /// </summary>
        public static int DOKill(this Component _target, bool _complete = false)
        {
            return DOTween.Kill(_target, _complete);
        }
        #endregion

        #region Helpers
        private static float ShortestAngle(float _angle)
        {
            _angle %= 360f;
            if (_angle > 180f)
            {
                return _angle - 360f;
            }

            return _angle < -180f ? _angle + 360f : _angle;
        }

        /// <summary>
        /// Catmull-Rom curve through the points, the end points doubled as outer control points.
        /// </summary>
        private static List<Vector3> CatmullRom(List<Vector3> _points, int _resolution)
        {
            List<Vector3> result = new List<Vector3> { _points[0] };
            for (int i = 0; i < _points.Count - 1; i++)
            {
                Vector3 p0 = _points[Math.Max(i - 1, 0)];
                Vector3 p1 = _points[i];
                Vector3 p2 = _points[i + 1];
                Vector3 p3 = _points[Math.Min(i + 2, _points.Count - 1)];
                for (int step = 1; step <= _resolution; step++)
                {
                    float t = (float)step / _resolution;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    result.Add((p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * .5f);
                }
            }

            return result;
        }

        /// <summary>
        /// The point at the ratio of the polyline's length.
        /// </summary>
        private static Vector3 PointAlong(List<Vector3> _points, float _ratio)
        {
            float total = 0f;
            for (int i = 1; i < _points.Count; i++)
            {
                total += Vector3.Distance(_points[i - 1], _points[i]);
            }

            float distance = _ratio * total;
            for (int i = 1; i < _points.Count; i++)
            {
                float length = Vector3.Distance(_points[i - 1], _points[i]);
                if (distance <= length && length > 0f)
                {
                    return _points[i - 1] + (_points[i] - _points[i - 1]) * (distance / length);
                }

                distance -= length;
            }

            return _points[_points.Count - 1];
        }
        #endregion
    }
}
