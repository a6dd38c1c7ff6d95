// Stand-in for Unity's serialization rules and Object.Instantiate's cloning: which fields are serialized, and the copy of a hierarchy with its references re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rule for the fields it serializes. Game types: instance fields that are public or
    /// [SerializeField], neither [NonSerialized] nor readonly, of a serializable type. Engine types
    /// (the stand-in's UnityEngine and DG namespaces) keep all their state: every instance field not
    /// [NonSerialized], of a serializable type.
    /// </summary>
    internal static class SerializationRules
    {
        private const BindingFlags c_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] GetFields(Type _type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(_type, out result))
            {
                return result;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type type = _type; type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
            {
                bool isEngineType = IsEngineType(type);
                foreach (FieldInfo field in type.GetFields(c_flags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(field.FieldType))
                    {
                        continue;
                    }
                    if (isEngineType || ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly))
                    {
                        fields.Add(field);
                    }
                }
            }
            result = fields.ToArray();
            s_fields[_type] = result;
            return result;
        }

        public static bool IsEngineType(Type _type)
        {
            string space = _type.Namespace ?? string.Empty;
            return _type.Assembly == typeof(Object).Assembly && (space == "UnityEngine" || space.StartsWith("UnityEngine.") || space.StartsWith("DG."));
        }

        public static bool IsSerializableType(Type _type)
        {
            if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string) || typeof(Object).IsAssignableFrom(_type))
            {
                return true;
            }
            if (_type.IsArray)
            {
                return _type.GetArrayRank() == 1 && IsSerializableElement(_type.GetElementType());
            }
            if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(_type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(_type) || _type.IsAbstract || _type.IsInterface || _type.IsPointer || _type.IsGenericParameter)
            {
                return false;
            }
            // [Serializable] types of the game and the stand-in; the framework's own (Dictionary, DateTime ...) are not serialized.
            string space = _type.Namespace ?? string.Empty;
            return (_type.IsDefined(typeof(SerializableAttribute), false) && _type != typeof(object) && space != "System" && !space.StartsWith("System.")) || (_type.IsValueType && IsEngineType(_type));
        }

        private static bool IsSerializableElement(Type _type)
        {
            return !_type.IsArray && !(_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(_type);
        }

        /// <summary>A new instance the way Unity makes one: its parameterless constructor, or none.</summary>
        public static object CreateInstance(Type _type)
        {
            if (_type.IsValueType || _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(_type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(_type);
        }
    }

    /// <summary>Object.Instantiate: clones a GameObject hierarchy (or a ScriptableObject) and re-points the references inside it.</summary>
    internal static class ObjectCloner
    {
        public static Object Clone(Object _original)
        {
            GameObject gameObject = _original as GameObject;
            if (gameObject != null)
            {
                return CloneHierarchy(gameObject, null);
            }
            Component component = _original as Component;
            if (component != null)
            {
                return CloneHierarchy(component.gameObject, component);
            }
            Object clone = (Object)SerializationRules.CreateInstance(_original.GetType());
            CopyFields(_original, clone, new Dictionary<Object, Object>(ReferenceComparer.Instance), 0);
            clone.name = _original.name + "(Clone)";
            ScriptableObject scriptableObject = clone as ScriptableObject;
            if (scriptableObject != null)
            {
                scriptableObject.SendAwakeAndEnable();
            }
            return clone;
        }

        /// <summary>Clones _root's hierarchy; returns the clone of _component when given, else the clone GameObject.</summary>
        private static Object CloneHierarchy(GameObject _root, Component _component)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Object, Object>> pairs = new List<KeyValuePair<Object, Object>>();
            GameObject rootClone = CreateClones(_root, null, map, pairs);
            foreach (KeyValuePair<Object, Object> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            Transform rootTransform = rootClone.transform;
            rootTransform.localRotation = _root.transform.rotation;
            rootTransform.localPosition = _root.transform.position;
            rootClone.name = _root.name + "(Clone)";
            if (rootClone.activeInHierarchy)
            {
                rootClone.SendActivated();
            }
            return _component == null ? (Object)rootClone : map[_component];
        }

        /// <summary>Makes the clone objects of _original's hierarchy (no fields copied, no messages sent).</summary>
        private static GameObject CreateClones(GameObject _original, Transform _parentClone, Dictionary<Object, Object> _map, List<KeyValuePair<Object, Object>> _pairs)
        {
            Transform transform = (Transform)Activator.CreateInstance(_original.transform.GetType(), true);
            GameObject clone = new GameObject(_original.name, _original.activeSelf, transform);
            _map[_original] = clone;
            _pairs.Add(new KeyValuePair<Object, Object>(_original, clone));
            foreach (Component component in _original.m_components)
            {
                if (!Object.IsAlive(component))
                {
                    continue;
                }
                Component componentClone = component is Transform ? transform : (Component)Activator.CreateInstance(component.GetType(), true);
                if (!(component is Transform))
                {
                    clone.Attach(componentClone);
                }
                _map[component] = componentClone;
                _pairs.Add(new KeyValuePair<Object, Object>(component, componentClone));
            }
            if (_parentClone != null)
            {
                transform.m_parent = _parentClone;
                _parentClone.m_children.Add(transform);
            }
            foreach (Transform child in _original.transform.m_children)
            {
                CreateClones(child.gameObject, transform, _map, _pairs);
            }
            return clone;
        }

        #region Field copy

        private static void CopyFields(object _source, object _target, Dictionary<Object, Object> _map, int _depth)
        {
            foreach (FieldInfo field in SerializationRules.GetFields(_source.GetType()))
            {
                field.SetValue(_target, CopyValue(field.GetValue(_source), _map, _depth));
            }
        }

        private static object CopyValue(object _value, Dictionary<Object, Object> _map, int _depth)
        {
            // A null plain-class value stays null here, unlike Unity, whose serializer keeps no
            // null for a [Serializable] class and gives the clone's field a new instance instead.
            if (_value == null)
            {
                return null;
            }
            if (_value is Object)
            {
                Object mapped;
                return _map.TryGetValue((Object)_value, out mapped) ? mapped : _value;
            }
            Type type = _value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && SerializationRules.IsEngineType(type)))
            {
                return _value;
            }
            if (_depth > 10)
            {
                return null;
            }
            Array array = _value as Array;
            if (array != null)
            {
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), _map, _depth + 1), i);
                }
                return arrayCopy;
            }
            IList list = _value as IList;
            if (list != null)
            {
                IList listCopy = (IList)Activator.CreateInstance(type, list.Count);
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, _map, _depth + 1));
                }
                return listCopy;
            }
            object copy = SerializationRules.CreateInstance(type);
            CopyFields(_value, copy, _map, _depth + 1);
            return copy;
        }

        #endregion

        /// <summary>Keys by reference: a destroyed object is still its own key.</summary>
        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object _x, Object _y) { return ReferenceEquals(_x, _y); }

            public int GetHashCode(Object _obj) { return RuntimeHelpers.GetHashCode(_obj); }
        }
    }
}
