// Stand-in for UnityEngine's Transform and RectTransform: the hierarchy and the world/local arithmetic (translation, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        #region Fields

        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int _index)
        {
            if (_index < 0 || _index >= m_children.Count)
            {
                throw new ArgumentOutOfRangeException("_index", "Transform child out of bounds");
            }
            return m_children[_index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
            {
                yield return m_children[i];
            }
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        /// <summary>With worldPositionStays the world position, rotation and scale are kept; otherwise the local ones.</summary>
        public void SetParent(Transform _parent, bool worldPositionStays)
        {
            if (ReferenceEquals(_parent, m_parent))
            {
                return;
            }
            for (Transform ancestor = _parent; !ReferenceEquals(ancestor, null); ancestor = ancestor.m_parent)
            {
                if (ReferenceEquals(ancestor, this))
                {
                    Debug.LogError("SetParent: " + name + " cannot become a child of its own child.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = _parent;
            if (!ReferenceEquals(_parent, null))
            {
                _parent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                Vector3 parentScale = ReferenceEquals(_parent, null) ? Vector3.one : _parent.lossyScale;
                m_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            gameObject.OnHierarchyActiveChanged(wasActive);
        }

        /// <summary>Takes the place of _transform (the Transform a RectTransform replaces).</summary>
        internal void TakeOver(Transform _transform)
        {
            m_localPosition = _transform.m_localPosition;
            m_localRotation = _transform.m_localRotation;
            m_localScale = _transform.m_localScale;
            m_parent = _transform.m_parent;
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children[m_parent.m_children.IndexOf(_transform)] = this;
            }
            m_children.AddRange(_transform.m_children);
            foreach (Transform child in m_children)
            {
                child.m_parent = this;
            }
            _transform.m_children.Clear();
            _transform.m_parent = null;
        }

        #endregion

        #region Local values

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        #endregion

        #region World values

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>The world scale, without the skew a rotated parent adds.</summary>
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        /// <summary>A point of this transform's local space in world space.</summary>
        public Vector3 TransformPoint(Vector3 _position)
        {
            Vector3 inParent = m_localRotation * Vector3.Scale(m_localScale, _position) + m_localPosition;
            return ReferenceEquals(m_parent, null) ? inParent : m_parent.TransformPoint(inParent);
        }

        /// <summary>A world point in this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 _position)
        {
            Vector3 inParent = ReferenceEquals(m_parent, null) ? _position : m_parent.InverseTransformPoint(_position);
            Vector3 unrotated = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Divide(unrotated.x, m_localScale.x), Divide(unrotated.y, m_localScale.y), Divide(unrotated.z, m_localScale.z));
        }

        /// <summary>Rotates by Euler angles in local space.</summary>
        public void Rotate(float _xAngle, float _yAngle, float _zAngle)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(_xAngle, _yAngle, _zAngle);
        }

        private static float Divide(float _value, float _scale)
        {
            return _scale == 0f ? 0f : _value / _scale;
        }

        #endregion
    }

    public partial class RectTransform : Transform
    {
        #region Fields

        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        #endregion

        #region Properties

        public Vector2 pivot
        {
            get { return m_pivot; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        /// <summary>The pivot's position relative to the anchors' reference point in the parent's rect.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 local = value + AnchorReference;
                localPosition = new Vector3(local.x, local.y, localPosition.z);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
        }

        /// <summary>The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta + Vector2.Scale(m_anchorMax - m_anchorMin, ParentSize);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 ParentSize
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                if (parentRect == null)
                {
                    return Vector2.zero;
                }
                Rect r = parentRect.rect;
                return new Vector2(r.width, r.height);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                if (parentRect == null)
                {
                    return Vector2.zero;
                }
                Rect r = parentRect.rect;
                Vector2 anchor = new Vector2(Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
                return new Vector2(r.x + anchor.x * r.width, r.y + anchor.y * r.height);
            }
        }

        #endregion

        /// <summary>The rect's corners in world space: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] _fourCornersArray)
        {
            Rect r = rect;
            _fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            _fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            _fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            _fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }
}
