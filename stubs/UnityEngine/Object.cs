// Stand-in for UnityEngine's object model: Object (lifetime, Unity's null rule, Instantiate, Destroy, Find), ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        #region Fields

        [NonSerialized] private string m_name;
        [NonSerialized] private int m_instanceId;
        [NonSerialized] internal bool m_isDestroyed;
        [NonSerialized] private bool m_isDestroyPending;

        private static int s_lastInstanceId;

        /// <summary>Every object not destroyed yet, in creation order.</summary>
        internal static readonly List<Object> s_liveObjects = new List<Object>();

        private static readonly List<Object> s_pendingDestroys = new List<Object>();

        #endregion

        public Object()
        {
            // Ids count up from 1 here, while Unity gives objects made at run time negative ids
            // that count down. GetHashCode returns this id.
            m_instanceId = ++s_lastInstanceId;
            m_name = string.Empty;
            s_liveObjects.Add(this);
        }

        #region Properties

        public string name
        {
            get { return NameOwner.m_name; }
            set { NameOwner.m_name = value ?? string.Empty; }
        }

        /// <summary>The object that holds the name: a component shares its GameObject's.</summary>
        internal virtual Object NameOwner { get { return this; } }

        #endregion

        #region Unity's null rule

        /// <summary>True for a reference to an object that has not been destroyed.</summary>
        internal static bool IsAlive(Object _object)
        {
            return !ReferenceEquals(_object, null) && !_object.m_isDestroyed;
        }

        public static bool operator ==(Object _x, Object _y)
        {
            bool xAlive = IsAlive(_x);
            bool yAlive = IsAlive(_y);
            if (!xAlive || !yAlive)
            {
                return !xAlive && !yAlive;
            }
            return ReferenceEquals(_x, _y);
        }

        public static bool operator !=(Object _x, Object _y)
        {
            return !(_x == _y);
        }

        public static implicit operator bool(Object _exists)
        {
            return IsAlive(_exists);
        }

        public override bool Equals(object _other)
        {
            Object other = _other as Object;
            if (other == null && _other != null && !(_other is Object))
            {
                return false;
            }
            return this == other;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object _original)
        {
            if (ReferenceEquals(_original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return ObjectCloner.Clone(_original);
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Instantiate((Object)_original);
        }

        #endregion

        #region Destroy

        /// <summary>Destroys the object at the end of the current frame (EngineLoop.Step).</summary>
        public static void Destroy(Object _object)
        {
            if (!IsAlive(_object) || _object.m_isDestroyPending)
            {
                return;
            }
            if (_object is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            _object.m_isDestroyPending = true;
            s_pendingDestroys.Add(_object);
        }

        public static void DestroyImmediate(Object _object)
        {
            if (!IsAlive(_object))
            {
                return;
            }
            if (_object is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            _object.DestroyNow();
        }

        /// <summary>Sends the end-of-life messages and marks the object (and what it owns) destroyed.</summary>
        internal virtual void DestroyNow()
        {
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            if (!m_isDestroyed)
            {
                m_isDestroyed = true;
                s_liveObjects.Remove(this);
            }
        }

        /// <summary>Carries out the Destroy calls made until now (end of frame).</summary>
        internal static void RunPendingDestroys()
        {
            while (s_pendingDestroys.Count > 0)
            {
                Object[] pending = s_pendingDestroys.ToArray();
                s_pendingDestroys.Clear();
                foreach (Object obj in pending)
                {
                    obj.m_isDestroyPending = false;
                    if (IsAlive(obj))
                    {
                        obj.DestroyNow();
                    }
                }
            }
        }

        /// <summary>Destroys every object at once (EngineLoop.Clear).</summary>
        internal static void DestroyAll()
        {
            s_pendingDestroys.Clear();
            foreach (Object obj in s_liveObjects.ToArray())
            {
                GameObject gameObject = obj as GameObject;
                if (gameObject != null && gameObject.transform.parent == null)
                {
                    gameObject.DestroyNow();
                }
            }
            foreach (Object obj in s_liveObjects.ToArray())
            {
                if (IsAlive(obj))
                {
                    obj.DestroyNow();
                }
            }
            s_liveObjects.Clear();
            s_pendingDestroys.Clear();
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Newest object first, as in Unity, where each object made at run time gets a lower instance id.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            for (int i = s_liveObjects.Count - 1; i >= 0; i--)
            {
                Object obj = s_liveObjects[i];
                if (obj is T && IsFindable(obj))
                {
                    result.Add((T)obj);
                }
            }
            return result.ToArray();
        }

        /// <summary>Find skips components and GameObjects that are not active in the hierarchy.</summary>
        private static bool IsFindable(Object _object)
        {
            Component component = _object as Component;
            if (component != null)
            {
                return component.gameObject != null && component.gameObject.activeInHierarchy;
            }
            GameObject gameObject = _object as GameObject;
            if (gameObject != null)
            {
                return gameObject.activeInHierarchy;
            }
            return true;
        }

        #endregion
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(_type, true);
            instance.SendAwakeAndEnable();
            return instance;
        }

        internal void SendAwakeAndEnable()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            Messages.Send(this, "OnDisable");
            Messages.Send(this, "OnDestroy");
            MarkDestroyed();
        }
    }
}
