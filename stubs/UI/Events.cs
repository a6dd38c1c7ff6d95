// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents that really call their runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    /// <summary>
    /// Base of the UnityEvents. Listeners are the ones added in code; the persistent ones of the
    /// Inspector do not exist here.
    /// </summary>
    [Serializable]
    public abstract partial class UnityEventBase
    {
        #region Fields
        private readonly List<Delegate> m_listeners = new List<Delegate>();
        #endregion

        #region Methods
        /// <summary>
        /// Number of listeners wired in the Inspector: none can be, so 0.
        /// </summary>
        public int GetPersistentEventCount()
        {
            return 0;
        }

        /// <summary>
        /// Removes every listener added in code.
        /// </summary>
        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        protected void AddDelegate(Delegate _listener)
        {
            m_listeners.Add(_listener);
        }

        /// <summary>
        /// Removes every entry of the listener (same target and method), like Unity.
        /// </summary>
        protected void RemoveDelegate(Delegate _listener)
        {
            m_listeners.RemoveAll(_entry => _entry.Equals(_listener));
        }

        /// <summary>
        /// The listeners as they are when the invoke starts: ones added or removed during it count
        /// from the next invoke.
        /// </summary>
        protected Delegate[] GetDelegates()
        {
            return m_listeners.ToArray();
        }
        #endregion
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        #region Methods
        public void AddListener(UnityAction _call)
        {
            AddDelegate(_call);
        }

        public void RemoveListener(UnityAction _call)
        {
            RemoveDelegate(_call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in GetDelegates())
            {
                ((UnityAction)listener)();
            }
        }
        #endregion
    }

    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        #region Methods
        public void AddListener(UnityAction<T0> _call)
        {
            AddDelegate(_call);
        }

        public void Invoke(T0 _arg0)
        {
            foreach (Delegate listener in GetDelegates())
            {
                ((UnityAction<T0>)listener)(_arg0);
            }
        }
        #endregion
    }
}
