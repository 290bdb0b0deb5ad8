// Stand-in for Unity's UnityEngine.Transform: hierarchy (parent, ordered children) and local/world position and scale; nothing rotates.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        internal Vector3 LossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = _localPosition + Vector3.Scale(_localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 p = inParent - _localPosition;
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // A new parent is not checked against this transform or its descendants; Unity refuses
            // such a parent, while here it would form a loop.
            if (parent == _parent)
            {
                return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = LossyScale;
            SceneManagement.SceneData sceneBefore = gameObject.Root.OwnScene;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            if (_parent == null)
            {
                gameObject.OwnScene = sceneBefore;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 parentScale = _parent == null ? Vector3.one : _parent.LossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.RefreshTree(gameObject);
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here; Unity throws a
        /// UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => _children[index];

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() => _parent == null ? Engine.RootIndex(gameObject) : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here; Unity reorders root objects in the scene as
            // well.
            if (_parent == null)
            {
                return;
            }
            _parent._children.Remove(this);
            _parent._children.Insert(System.Math.Clamp(index, 0, _parent._children.Count), this);
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _children.ToArray())
            {
                foreach (Transform t in child.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }

        internal void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localScale = other._localScale;
        }

        // Puts another transform in this one's place in the hierarchy (AddComponent<RectTransform>).
        internal void Replace(Transform other)
        {
            other._parent = _parent;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = other;
            }
            foreach (Transform child in _children)
            {
                child._parent = other;
                other._children.Add(child);
            }
            _children.Clear();
            _parent = null;
        }

        // Hangs this transform under a parent without any position change or messages (Instantiate).
        internal void Link(Transform parent)
        {
            _parent = parent;
            parent._children.Add(this);
        }

        internal void DetachFromParent()
        {
            _parent?._children.RemoveAll(child => ReferenceEquals(child, this));
            _parent = null;
        }
    }
}
