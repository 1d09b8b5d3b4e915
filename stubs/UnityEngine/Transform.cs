// Stand-in for the Unity engine's Transform and RectTransform: positions, rotations and scales in
// a parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public partial class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal List<Transform> Children()
        {
            return new List<Transform>(children);
        }

        internal void RemoveChild(Transform child)
        {
            children.Remove(child);
            child.mParent = null;
        }

        /// <summary>Hands the hierarchy and the local values over to a replacing transform.</summary>
        internal void MoveTo(Transform replacement)
        {
            replacement.localPosition = localPosition;
            replacement.localRotation = localRotation;
            replacement.localScale = localScale;
            replacement.mParent = mParent;
            if (mParent != null) mParent.children[mParent.children.IndexOf(this)] = replacement;
            foreach (Transform child in children)
            {
                child.mParent = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            mParent = null;
        }

        public IEnumerator GetEnumerator()
        {
            return Children().GetEnumerator();
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == mParent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Engine.ChangeActivation(gameObject, () =>
            {
                if (mParent != null) mParent.children.Remove(this);
                mParent = p;
                if (p != null) p.children.Add(this);
            });
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            Quaternion r = q;
            r.x = -q.x;
            r.y = -q.y;
            r.z = -q.z;
            return r;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Scale(localScale, point);
            return mParent == null ? local : mParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = mParent == null ? point : mParent.InverseTransformPoint(point);
            Vector3 r = Inverse(localRotation) * (p - localPosition);
            return new Vector3(r.x / localScale.x, r.y / localScale.y, localScale.z == 0 ? 0 : r.z / localScale.z);
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Here it is just the x and y of localPosition, with no anchors or pivot, whereas in Unity
        /// it is measured from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
