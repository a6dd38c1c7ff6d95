// Stand-in for the Cyvatix plugin library's Core module: event-args, IConnection, Singleton, Utils and the SafeInvoke extensions its callers use.
using System;
using UnityEngine;

namespace Cyvatix.Core
{
    /// <summary>
    /// The outcome of an operation that succeeds or fails.
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        public ResultEventArgs(bool _success)
        {
            Success = _success;
        }

        public bool Success { get; }
    }

    /// <summary>
    /// The outcome of an operation on a named item (an ad alias).
    /// </summary>
    public class ActionResultEventArgs : ResultEventArgs
    {
        public ActionResultEventArgs(string _alias, bool _success) : base(_success)
        {
            Alias = _alias;
        }

        public string Alias { get; }
    }

    /// <summary>
    /// A back end that connects on request and reports the result through ConnectResult, at once or later.
    /// </summary>
    public interface IConnection
    {
        event EventHandler<ResultEventArgs> ConnectResult;

        void Connect();
    }

    public class TypeNotExpectedException : Exception
    {
        public TypeNotExpectedException(string _message) : base(_message)
        {
        }
    }

    /// <summary>
    /// Lazy instance created on first access.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T m_instance;

        public static T Instance
        {
            get
            {
                if (m_instance == null) m_instance = new T();
                return m_instance;
            }
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Removes the component: at once when _immediate is true, else at the end of the frame.
        /// </summary>
        public static void DestroyComponent(Component _component, bool _immediate)
        {
            if (_immediate)
            {
                UnityEngine.Object.DestroyImmediate(_component);
            }
            else
            {
                UnityEngine.Object.Destroy(_component);
            }
        }
    }

    /// <summary>
    /// Invoke a delegate only when it has listeners.
    /// </summary>
    public static class DelegateExtensions
    {
        public static void SafeInvoke<T>(this EventHandler<T> _handler, object _sender, T _args)
        {
            if (_handler != null) _handler(_sender, _args);
        }

        public static void SafeInvoke<T>(this Action<T> _action, T _arg)
        {
            if (_action != null) _action(_arg);
        }
    }
}
