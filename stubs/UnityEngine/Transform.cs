// Stand-in for the Unity engine: Transform and RectTransform. A world value is the parent's world
// value plus the local one; scale stays local.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position and angles are the parent's values plus the local ones, so parent rotation
    /// and scale never move a child as they do in Unity, and right uses the z angle alone.
    /// </summary>
    public class Transform : Component
    {
        internal List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent => _parent;

        public int childCount => Children.Count;

        public Vector3 position
        {
            get => (_parent == null ? Vector3.zero : _parent.position) + localPosition;
            set => localPosition = value - (_parent == null ? Vector3.zero : _parent.position);
        }

        public Vector3 eulerAngles
        {
            get => (_parent == null ? Vector3.zero : _parent.eulerAngles) + localEulerAngles;
            set => localEulerAngles = value - (_parent == null ? Vector3.zero : _parent.eulerAngles);
        }

        public Vector3 right
        {
            get
            {
                var radians = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)Math.Cos(radians), (float)Math.Sin(radians), 0);
            }
        }

        internal Vector3 lossyScale
        {
            get
            {
                var scale = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here, while Unity gives its index among the scene's roots.
            return _parent == null ? 0 : _parent.Children.IndexOf(this);
        }

        /// <summary>
        /// Finds a descendant by a path of child names, inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            return FindPath(path.Split('/'), 0, false);
        }

        internal Transform FindPath(string[] names, int index, bool activeOnly)
        {
            if (index == names.Length)
            {
                return this;
            }
            foreach (var child in Children)
            {
                if (Scene.NameMatches(child, names[index]) && (!activeOnly || child.gameObject.activeSelf))
                {
                    var found = child.FindPath(names, index + 1, activeOnly);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var worldPosition = position;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            else
            {
                Scene.Roots.Remove(gameObject);
            }
            _parent = parent;
            if (parent != null)
            {
                parent.Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Transform)base.CloneFor(owner);
            copy._parent = null;
            copy.Children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        /// <summary>
        /// The rect is always centred on the origin, as if the pivot sat in the middle; Unity
        /// shifts it by the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
