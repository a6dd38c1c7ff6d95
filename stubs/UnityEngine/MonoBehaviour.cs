// Stand-in for UnityEngine's MonoBehaviour: the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus) sent by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        #region Fields

        [NonSerialized] private bool m_didAwake;
        [NonSerialized] private bool m_didStart;
        [NonSerialized] private bool m_isEnabledSent;

        /// <summary>Every behaviour not destroyed yet, in creation order (the update order).</summary>
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();

        #endregion

        public MonoBehaviour()
        {
            s_behaviours.Add(this);
        }

        #region Lifecycle

        internal void SendAwakeAndEnable()
        {
            if (!m_didAwake)
            {
                m_didAwake = true;
                Messages.Send(this, "Awake");
            }
            SendEnable();
        }

        internal void SendEnable()
        {
            if (m_didAwake && !m_isEnabledSent && enabled && IsAlive(this) && gameObject.activeInHierarchy)
            {
                m_isEnabledSent = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal void SendDisable()
        {
            if (m_isEnabledSent)
            {
                m_isEnabledSent = false;
                Messages.Send(this, "OnDisable");
            }
        }

        internal void SendDestroy()
        {
            s_behaviours.Remove(this);
            if (m_didAwake && !m_isDestroyed)
            {
                Messages.Send(this, "OnDestroy");
            }
        }

        /// <summary>Start, before the first Update, for every enabled behaviour active in the hierarchy.</summary>
        internal static void RunStarts()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
                {
                    if (!behaviour.m_didStart && behaviour.m_isEnabledSent && IsAlive(behaviour))
                    {
                        behaviour.m_didStart = true;
                        started = true;
                        IEnumerator routine = Messages.Send(behaviour, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            behaviour.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        /// <summary>Sends _message (Update or LateUpdate) to every started, enabled and active behaviour.</summary>
        internal static void RunUpdates(string _message)
        {
            // Behaviours run in creation order here, and no script execution order applies; in
            // Unity, the project's Script Execution Order settings decide which scripts run first.
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour.m_didStart && behaviour.m_isEnabledSent && IsAlive(behaviour))
                {
                    Messages.Send(behaviour, _message);
                }
            }
        }

        /// <summary>Sends an application message (OnApplicationFocus) to behaviours active in the hierarchy.</summary>
        internal static void SendToAll(string _message, object _argument)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (IsAlive(behaviour) && behaviour.gameObject.activeInHierarchy)
                {
                    Messages.Send(behaviour, _message, _argument);
                }
            }
        }

        internal static void ClearAll()
        {
            s_behaviours.Clear();
        }

        #endregion

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (_routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!IsAlive(this) || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, _routine);
        }

        public void StopCoroutine(Coroutine _routine)
        {
            if (_routine != null && _routine.m_owner == this)
            {
                _routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this);
        }

        #endregion

        public static void print(object _message)
        {
            Debug.Log(_message);
        }
    }

    /// <summary>Finds and calls message methods (public or private, declared on the type or a base) by name.</summary>
    internal static class Messages
    {
        private const BindingFlags c_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the message if the target's type has it; an exception is logged. Returns the method's result.</summary>
        public static object Send(object _target, string _message, params object[] _arguments)
        {
            MethodInfo method = Find(_target.GetType(), _message, _arguments.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(_target, _arguments.Length == 0 ? null : _arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException ?? exception);
            }
            return null;
        }

        private static MethodInfo Find(Type _type, string _message, int _argumentsCount)
        {
            MethodInfo method;
            if (s_methods.TryGetValue((_type, _message), out method))
            {
                return method;
            }
            for (Type type = _type; type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject); type = type.BaseType)
            {
                foreach (MethodInfo candidate in type.GetMethods(c_flags))
                {
                    if (candidate.Name == _message && !candidate.IsGenericMethodDefinition && candidate.GetParameters().Length == _argumentsCount)
                    {
                        method = candidate;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            s_methods[(_type, _message)] = method;
            return method;
        }
    }
}
