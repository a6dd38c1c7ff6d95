/*
 * Static helpers for coroutines, debug drawing, random values and shuffling. The DoSeriesRoutine
 * overloads run a series of steps inside one coroutine. The Debug methods drop out of builds
 * without the listed symbols. Most random helpers draw from UnityEngine.Random's shared state;
 * GetPseudoRandomElement instead uses a System.Random that the caller supplies.
 */
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

namespace Framework
{
    public static class Utility
    {
        /// <summary>
        /// Each factory is called only when the coroutine reaches it, so a step can build its wait
        /// from state left by earlier steps; a null result is skipped without costing a frame.
        /// </summary>
        public static IEnumerator DoSeriesRoutine(params Func<YieldInstruction>[] _array)
        {
            int arrayLenght = _array.Length;
            if (arrayLenght > 0)
            {
                for (int i = 0; i < arrayLenght; i++)
                {
                    var element = _array[i];
                    var yieldInstruction = element();

                    if (yieldInstruction != null)
                    {
                        yield return yieldInstruction;
                    }
                }
            }
        }

        public static IEnumerator DoSeriesRoutine(IList<Func<YieldInstruction>> _list)
        {
            // The count is read once, so items appended after the routine starts never run.
            int listCount = _list.Count;
            if (listCount > 0)
            {
                for (int i = 0; i < listCount; i++)
                {
                    var item = _list[i];
                    var yieldInstruction = item();
                
                    if (yieldInstruction != null)
                    {
                        yield return yieldInstruction;
                    }
                }
            }
        }

        /// <summary>
        /// With Conditional, both the call and the evaluation of its arguments are removed when
        /// neither DEVELOPMENT_BUILD nor UNITY_EDITOR is defined.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugDrawLine2D(Vector2 _beginPosition, Vector2 _endPosition, Color _color)
        {
            UnityEngine.Debug.DrawLine(_beginPosition, _endPosition, _color);
        }

        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugDrawLine2D(Vector2 _beginPosition, Vector2 _endPosition, Color _color, float _duration)
        {
            UnityEngine.Debug.DrawLine(_beginPosition, _endPosition, _color, _duration);
        }

        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugDrawBox2D(Vector2 _position, float _size, Color _color, float _duration)
        {
            // _size is a half-extent: a box at (0, 0) with size 1 has corners (1, 1), (1, -1),
            // (-1, -1), (-1, 1), drawn edge by edge.
            UnityEngine.Debug.DrawLine(_position + new Vector2(_size, _size), _position + new Vector2(_size, -_size), _color, _duration);
            UnityEngine.Debug.DrawLine(_position + new Vector2(_size, -_size), _position + new Vector2(-_size, -_size), _color, _duration);
            UnityEngine.Debug.DrawLine(_position + new Vector2(-_size, -_size), _position + new Vector2(-_size, _size), _color, _duration);
            UnityEngine.Debug.DrawLine(_position + new Vector2(-_size, _size), _position + new Vector2(_size, _size), _color, _duration);
        }
        
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugInvoke(Action _action)
        {
            _action();
        }

        public static float GetDuration(float _distance, float _velocity)
        {
            // Zero velocity returns 0 instead of dividing; otherwise 10 units at 2 per second
            // gives 5.
            if (_velocity == 0f)
            {
                return 0f;
            }
            else
            {
                var duration = _distance / _velocity;
                return duration;
            }
        }

        public static bool GetRandomBoolean()
        {
            // Integer Range excludes its upper bound, and the parity of the drawn value picks the
            // result.
            return (UnityEngine.Random.Range(0, int.MaxValue) % 2) == 1;
        }

        public static T GetRandomElement<T>(IList<T> _list)
        {
            // The index is the wide draw modulo the count; an empty list makes this a modulo by
            // zero, which throws DivideByZeroException.
            int index = UnityEngine.Random.Range(0, int.MaxValue) % _list.Count;
            var element = _list[index];
            return element;
        }

        public static T GetRandomElement<T>(T[] _array)
        {
            int index = UnityEngine.Random.Range(0, int.MaxValue) % _array.Length;
            var element = _array[index];
            return element;
        }

        public static T GetPseudoRandomElement<T>(IList<T> _array, System.Random seedRandom)
        {
            // Next excludes its upper bound, keeping the index in [0, Count); the same seed
            // repeats the same picks.
            int index = seedRandom.Next(0, _array.Count);
            var element = _array[index];
            return element;
        }

        /// <summary>
        /// Returns random integer within a specified range [0;max]
        /// </summary>
        public static int GetRandomInt32(int _max)
        {
            // Integer Range excludes its maximum, so [-1, _max - 1] shifted by one is [0, _max];
            // _max 3 yields 0 to 3.
            return UnityEngine.Random.Range(-1, _max) + 1;
        }

        public static int GetRandomInt32(int _min, int _max)
        {
            // The same shift makes both _min and _max reachable.
            return UnityEngine.Random.Range(_min - 1, _max) + 1;
        }

        public static float GetRandomSingle(float _max)
        {
            return UnityEngine.Random.Range(0f, _max);
        }

        public static float GetRandomSingle(float _min, float _max)
        {
            return UnityEngine.Random.Range(_min, _max);
        }

        public static Vector2 GetSizeOfMainGameView()
        {
            // Reads the game view size from a non-public editor method found by reflection, so it
            // depends on the UnityEditor assembly being loadable.
            var type = Type.GetType("UnityEditor.GameView,UnityEditor");
            var methodInfo = type.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
            var value = methodInfo.Invoke(null, null);
            var resolution = (Vector2)value;
            return resolution;
        }

        public static void Shuffle<T>(IList<T> _list, int _count)
        {
            var list = _list;
            int listCount = list.Count;

            // _count caps the number of swap attempts, while indices come from the whole list: 5
            // items with _count 10 make 5 attempts, and a draw where a equals b swaps nothing.
            int count = Mathf.Min(listCount, _count);
            if (count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    int a = UnityEngine.Random.Range(0, listCount);
                    int b = UnityEngine.Random.Range(0, listCount);

                    if (a != b)
                    {
                        var aValue = list[a];
                        list[a] = list[b];
                        list[b] = aValue;
                    }
                }
            }
        }

    }

}
