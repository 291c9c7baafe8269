// Stand-in for Unity's Transform and RectTransform: the tree of objects with local and world position and
// rotation (no scale), Find by path, sibling order and LookAt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

        public Vector3 position
        {
            // World position ignores scale, which this stub does not keep; Unity also applies each
            // parent's scale to the local position.
            get { return parentField == null ? _localPosition : parentField.position + parentField.rotation * _localPosition; }
            set { _localPosition = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? _localRotation : parentField.rotation * _localRotation; }
            set { _localRotation = parentField == null ? Normalized(value) : Quaternion.Inverse(parentField.rotation) * Normalized(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>A zero quaternion (as given to Instantiate by the ranged units) counts as no rotation.</summary>
        static Quaternion Normalized(Quaternion q)
        {
            float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            gameObject.RefreshTree();
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f)
                rotation = Quaternion.LookRotation(dir);
        }

        /// <summary>A child by name, or a descendant by path "a/b"; inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null)
                    return null;
            return t;
        }

        public void SetAsLastSibling() { MoveSibling(int.MaxValue); }
        public void SetAsFirstSibling() { MoveSibling(0); }

        /// <summary>
        /// A root transform has no parentField here, so this throws NullReferenceException; Unity
        /// reorders root objects among the scene's roots instead.
        /// </summary>
        void MoveSibling(int index)
        {
            parentField.children.Remove(this);
            parentField.children.Insert(Math.Min(index, parentField.children.Count), this);
        }

        /// <summary>Copies the local values into another transform (Instantiate, AddComponent&lt;RectTransform&gt;).</summary>
        internal virtual void CopyTo(Transform t)
        {
            t._localPosition = _localPosition;
            t._localRotation = _localRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax;

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r)
            {
                r.anchoredPosition = anchoredPosition;
                r.sizeDelta = sizeDelta;
                r.anchorMin = anchorMin;
                r.anchorMax = anchorMax;
            }
        }
    }
}
