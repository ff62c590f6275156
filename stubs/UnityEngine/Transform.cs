// Stand-in for the Unity engine (UnityEngine): the transform hierarchy. Local position, rotation
// and scale are stored; world values are derived through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (!worldPositionStays)
                return;
            position = worldPosition;
            rotation = worldRotation;
            var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
        }

        public void DetachChildren()
        {
            foreach (var child in new List<Transform>(_children))
                child.SetParent(null);
        }

        /// <summary>
        /// A root transform is left as it is here, whereas Unity moves a root object to the front
        /// of its scene's root list.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            _parent._children.Insert(0, this);
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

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

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = (_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition;
            local = Quaternion.Inverse(localRotation) * local;
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            var local = localRotation * Vector3.Scale(localScale, vector);
            return _parent == null ? local : _parent.TransformVector(local);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        internal virtual void CopyLocalTo(Transform copy)
        {
            copy.localPosition = localPosition;
            copy.localRotation = localRotation;
            copy.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This is settable here, whereas Unity's RectTransform.rect is read-only and computed from
        /// anchors, size and pivot.
        /// </summary>
        public Rect rect { get; set; }
        public Vector2 anchoredPosition { get; set; }

        internal override void CopyLocalTo(Transform copy)
        {
            base.CopyLocalTo(copy);
            ((RectTransform)copy).rect = rect;
            ((RectTransform)copy).anchoredPosition = anchoredPosition;
        }
    }
}
