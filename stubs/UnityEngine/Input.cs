// Stand-in for UnityEngine's Input and Touch: the mouse and keys that the host or a test sets (stand-in-only setters), no touches; Down/Up are true only in the frame they are set for.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        #region Fields

        private static readonly HashSet<int> s_heldButtons = new HashSet<int>();
        private static readonly Dictionary<int, int> s_buttonDownFrames = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> s_buttonUpFrames = new Dictionary<int, int>();
        private static readonly HashSet<KeyCode> s_heldKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> s_keyDownFrames = new Dictionary<KeyCode, int>();
        private static Touch[] s_touches = new Touch[0];

        #endregion

        #region Queries

        /// <summary>Settable (stand-in only).</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Settable (stand-in only).</summary>
        public static bool mousePresent { get; set; }

        /// <summary>Settable (stand-in only).</summary>
        public static bool touchSupported { get; set; }

        public static bool GetMouseButton(int _button)
        {
            return s_heldButtons.Contains(_button);
        }

        public static bool GetMouseButtonDown(int _button)
        {
            return IsThisFrame(s_buttonDownFrames, _button);
        }

        public static bool GetMouseButtonUp(int _button)
        {
            return IsThisFrame(s_buttonUpFrames, _button);
        }

        public static bool GetKeyDown(KeyCode _key)
        {
            return IsThisFrame(s_keyDownFrames, _key);
        }

        public static int touchCount { get { return s_touches.Length; } }

        public static Touch GetTouch(int _index)
        {
            return s_touches[_index];
        }

        #endregion

        #region Setters (stand-in only)

        /// <summary>Presses or releases a mouse button: GetMouseButtonDown / Up is true in this frame (between frames: the next one).</summary>
        public static void SetMouseButton(int _button, bool _pressed)
        {
            if (_pressed == s_heldButtons.Contains(_button))
            {
                return;
            }
            if (_pressed)
            {
                s_heldButtons.Add(_button);
                s_buttonDownFrames[_button] = EventFrame;
            }
            else
            {
                s_heldButtons.Remove(_button);
                s_buttonUpFrames[_button] = EventFrame;
            }
        }

        /// <summary>Presses or releases a key: GetKeyDown is true in this frame (between frames: the next one).</summary>
        public static void SetKey(KeyCode _key, bool _pressed)
        {
            if (_pressed && !s_heldKeys.Contains(_key))
            {
                s_keyDownFrames[_key] = EventFrame;
            }
            if (_pressed)
            {
                s_heldKeys.Add(_key);
            }
            else
            {
                s_heldKeys.Remove(_key);
            }
        }

        #endregion

        /// <summary>The frame an event set now belongs to: inside a Step the current one, between Steps the next.</summary>
        private static int EventFrame
        {
            get { return EngineLoop.IsInStep ? Time.frameCount : Time.frameCount + 1; }
        }

        private static bool IsThisFrame<T>(Dictionary<T, int> _frames, T _key)
        {
            int frame;
            return _frames.TryGetValue(_key, out frame) && frame == EventFrame;
        }

        internal static void Reset()
        {
            s_heldButtons.Clear();
            s_buttonDownFrames.Clear();
            s_buttonUpFrames.Clear();
            s_heldKeys.Clear();
            s_keyDownFrames.Clear();
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            mousePresent = true;
            touchSupported = false;
        }

        static Input()
        {
            Reset();
        }
    }

    /// <summary>A touch; none is ever made (Input.touchCount stays 0).</summary>
    public partial struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }
}
