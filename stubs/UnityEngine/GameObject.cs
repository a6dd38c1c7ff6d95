// Stand-in for UnityEngine's GameObject, Component and Behaviour: components, activation, GetComponent(s) lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        #region Fields

        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] private Transform m_transform;
        [NonSerialized] private bool m_activeSelf = true;

        private string m_tag = "Untagged";
        private int m_layer;

        #endregion

        public GameObject(string _name)
        {
            name = _name;
            m_transform = new Transform();
            Attach(m_transform);
        }

        /// <summary>A GameObject made by the cloner: its components come from the original.</summary>
        internal GameObject(string _name, bool _activeSelf, Transform _transform)
        {
            name = _name;
            m_activeSelf = _activeSelf;
            m_transform = _transform;
            Attach(m_transform);
        }

        #region Properties

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf)
                {
                    return false;
                }
                Transform parent = m_transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return m_tag; }
            // This stub stores any string as the tag, unlike Unity, which throws when the tag is
            // not one defined in the project's tag list.
            set { m_tag = value; }
        }

        public int layer
        {
            get { return m_layer; }
            // This stub stores any int as the layer, unlike Unity, which rejects a value outside 0
            // to 31 with an error instead of setting it.
            set { m_layer = value; }
        }

        #endregion

        #region Activation

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            OnHierarchyActiveChanged(wasActive);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable when activeInHierarchy changed from _wasActive.</summary>
        internal void OnHierarchyActiveChanged(bool _wasActive)
        {
            bool isActive = activeInHierarchy;
            if (!_wasActive && isActive)
            {
                SendActivated();
            }
            else if (_wasActive && !isActive)
            {
                SendDeactivated();
            }
        }

        /// <summary>Awake (first time) and OnEnable on this object and its children active in the hierarchy.</summary>
        internal void SendActivated()
        {
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && activeInHierarchy)
                {
                    behaviour.SendAwakeAndEnable();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (IsAlive(child) && child.gameObject.m_activeSelf && child.m_parent == m_transform)
                {
                    child.gameObject.SendActivated();
                }
            }
        }

        /// <summary>OnDisable on this object and its children that were active; their coroutines stop.</summary>
        internal void SendDeactivated()
        {
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.StopAllCoroutines();
                    behaviour.SendDisable();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (IsAlive(child) && child.gameObject.m_activeSelf)
                {
                    child.gameObject.SendDeactivated();
                }
            }
        }

        #endregion

        #region AddComponent

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _componentType)
        {
            if (_componentType == typeof(Transform) || _componentType.IsAbstract || !typeof(Component).IsAssignableFrom(_componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + _componentType.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent require in _componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in require.m_types)
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (typeof(RectTransform).IsAssignableFrom(_componentType))
            {
                return ReplaceTransform();
            }
            Component component = (Component)Activator.CreateInstance(_componentType, true);
            Attach(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.SendAwakeAndEnable();
            }
            return component;
        }

        internal void Attach(Component _component)
        {
            _component.m_gameObject = this;
            m_components.Add(_component);
        }

        internal void Detach(Component _component)
        {
            m_components.Remove(_component);
        }

        /// <summary>Adding a RectTransform turns the Transform into one, keeping its place and values.</summary>
        private RectTransform ReplaceTransform()
        {
            RectTransform existing = m_transform as RectTransform;
            if (existing != null)
            {
                return existing;
            }
            RectTransform rectTransform = new RectTransform();
            rectTransform.m_gameObject = this;
            rectTransform.TakeOver(m_transform);
            m_components[m_components.IndexOf(m_transform)] = rectTransform;
            m_transform.MarkDestroyed();
            m_transform = rectTransform;
            return rectTransform;
        }

        #endregion

        #region GetComponent

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T && IsAlive(component))
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component component in m_components)
            {
                if (_type.IsInstanceOfType(component) && IsAlive(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(result);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> _result)
        {
            foreach (Component component in m_components)
            {
                if (component is T && IsAlive(component))
                {
                    _result.Add((T)(object)component);
                }
            }
        }

        public T GetComponentInChildren<T>(bool _includeInactive = false)
        {
            if (_includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(_includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(_includeInactive, result);
            return result.ToArray();
        }

        /// <summary>Replaces the contents of _results with the components found.</summary>
        public void GetComponentsInChildren<T>(List<T> _results)
        {
            GetComponentsInChildren(false, _results);
        }

        public void GetComponentsInChildren<T>(bool _includeInactive, List<T> _results)
        {
            _results.Clear();
            CollectInChildren(_includeInactive, _results);
        }

        private void CollectInChildren<T>(bool _includeInactive, List<T> _result)
        {
            if (!_includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(_result);
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CollectInChildren(_includeInactive, _result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = m_transform; current != null; current = current.parent)
            {
                if (current.gameObject.activeInHierarchy)
                {
                    T found = current.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        #endregion

        #region Destroy

        internal override void DestroyNow()
        {
            if (m_isDestroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                SendDeactivated();
            }
            SendDestroyed();
            Transform parent = m_transform.m_parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
        }

        /// <summary>OnDestroy on this object's behaviours and its children's; all of them are marked destroyed.</summary>
        private void SendDestroyed()
        {
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.SendDestroy();
                }
                component.MarkDestroyed();
            }
            MarkDestroyed();
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.SendDestroyed();
            }
        }

        #endregion
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.transform; } }

        internal override Object NameOwner { get { return m_gameObject ?? (Object)this; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public Component GetComponent(Type _type) { return m_gameObject.GetComponent(_type); }

        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return m_gameObject.GetComponentsInChildren<T>(_includeInactive); }

        public void GetComponentsInChildren<T>(List<T> _results) { m_gameObject.GetComponentsInChildren(_results); }

        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            MonoBehaviour behaviour = this as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.StopAllCoroutines();
                behaviour.SendDisable();
                behaviour.SendDestroy();
            }
            if (m_gameObject != null)
            {
                m_gameObject.Detach(this);
            }
            MarkDestroyed();
        }
    }

    public partial class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null)
                {
                    if (value)
                    {
                        behaviour.SendEnable();
                    }
                    else
                    {
                        behaviour.SendDisable();
                    }
                }
            }
        }
    }
}
