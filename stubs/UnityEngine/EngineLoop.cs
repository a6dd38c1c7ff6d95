// Stand-in for Unity's player loop (stand-in only: EngineLoop, which the host and the tests step) and UnityEngine.Time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop. Step order: Time advances; Start; Update; coroutines; Tick; LateUpdate;
    /// WaitForEndOfFrame waiters; pending Destroy()s.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Raised every frame after the coroutines and before LateUpdate (DOTween advances here).</summary>
        public static event Action Tick;

        /// <summary>Raised by Clear after every object is destroyed and the state is reset.</summary>
        public static event Action Cleared;

        /// <summary>One frame of _deltaTime seconds.</summary>
        public static void Step(float _deltaTime)
        {
            Time.Advance(_deltaTime);
            IsInStep = true;
            try
            {
                MonoBehaviour.RunStarts();
                MonoBehaviour.RunUpdates("Update");
                Coroutine.RunFramePhase();
                Raise(Tick);
                MonoBehaviour.RunUpdates("LateUpdate");
                Coroutine.RunEndOfFramePhase();
                Object.RunPendingDestroys();
            }
            finally
            {
                IsInStep = false;
            }
        }

        /// <summary>True while Step runs a frame.</summary>
        internal static bool IsInStep { get; private set; }

        /// <summary>Destroys every object and resets Time, Input, Screen and Application; then raises Cleared.</summary>
        public static void Clear()
        {
            Coroutine.ClearAll();
            Object.DestroyAll();
            Coroutine.ClearAll();
            MonoBehaviour.ClearAll();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Raise(Cleared);
        }

        /// <summary>
        /// Runs every static method marked [RuntimeInitializeOnLoadMethod] in the assemblies, the
        /// BeforeSceneLoad ones first; an exception in one is logged and the rest still run.
        /// </summary>
        public static void RunRuntimeInitializeMethods(params Assembly[] _assemblies)
        {
            List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> methods = new List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>>();
            foreach (Assembly assembly in _assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute != null && method.GetParameters().Length == 0 && !method.ContainsGenericParameters)
                        {
                            methods.Add(new KeyValuePair<MethodInfo, RuntimeInitializeLoadType>(method, attribute.loadType));
                        }
                    }
                }
            }
            foreach (RuntimeInitializeLoadType loadType in new[] { RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad })
            {
                foreach (KeyValuePair<MethodInfo, RuntimeInitializeLoadType> method in methods)
                {
                    if (method.Value != loadType)
                    {
                        continue;
                    }
                    try
                    {
                        method.Key.Invoke(null, null);
                    }
                    catch (TargetInvocationException exception)
                    {
                        Debug.LogException(exception.InnerException ?? exception);
                    }
                }
            }
        }

        /// <summary>Sends OnApplicationFocus(_focused) to the behaviours active in the hierarchy (stand-in only).</summary>
        public static void SendApplicationFocus(bool _focused)
        {
            MonoBehaviour.SendToAll("OnApplicationFocus", _focused);
        }

        private static void Raise(Action _event)
        {
            if (_event == null)
            {
                return;
            }
            foreach (Action handler in _event.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }

    public static partial class Time
    {
        /// <summary>Time.time kept in double so that float frame times add up without drift.</summary>
        internal static double s_time;

        private static float s_deltaTime;
        private static int s_frameCount;

        public static float deltaTime { get { return s_deltaTime; } }

        public static float time { get { return (float)s_time; } }

        public static int frameCount { get { return s_frameCount; } }

        internal static void Advance(float _deltaTime)
        {
            s_deltaTime = _deltaTime;
            s_time += _deltaTime;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_deltaTime = 0f;
            s_time = 0.0;
            s_frameCount = 0;
        }
    }
}
