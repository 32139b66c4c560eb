// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, world/local pose and UI rects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 scale = Vector3.one;

        internal Transform() { }

        public virtual Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => scale; set => scale = value; }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 lossyScale => parentField == null ? scale : Vector3.Scale(parentField.lossyScale, scale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRot, scale);
                return parentField == null ? local : parentField.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRot * Vector3.Scale(scale, p);
            return parentField == null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(localRot) * (inParent - localPosition));
        }

        Vector3 Unscale(Vector3 v)
            => new Vector3(scale.x == 0 ? 0 : v.x / scale.x, scale.y == 0 ? 0 : v.y / scale.y, scale.z == 0 ? 0 : v.z / scale.z);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField)
                return;
            for (Transform t = p; t != null; t = t.parentField)
                if (t == this)
                    return;
            Vector3 pos = position, lossy = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                scale = new Vector3(ps.x == 0 ? 0 : lossy.x / ps.x, ps.y == 0 ? 0 : lossy.y / ps.y, ps.z == 0 ? 0 : lossy.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray())
                c.SetParent(null, true);
        }

        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }
        public void LookAt(Transform target) => LookAt(target.position);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Copies the local pose (and rect layout) of another transform, for Instantiate.
        internal virtual void CopyPose(Transform src)
        {
            localPosition = src.localPosition;
            localRot = src.localRot;
            scale = src.scale;
        }

        // Takes the place of another transform on the same object (plain Transform -> RectTransform).
        internal void TakeOver(Transform old)
        {
            parentField = old.parentField;
            if (parentField != null)
                parentField.children[parentField.children.IndexOf(old)] = this;
            foreach (Transform c in old.children)
            {
                c.parentField = this;
                children.Add(c);
            }
            old.children.Clear();
            CopyPose(old);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        float z;

        internal RectTransform() { }

        Rect ParentRect => parentField is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, z);
            }
            set
            {
                Vector2 r = AnchorReference;
                anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y));
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        internal override void CopyPose(Transform src)
        {
            base.CopyPose(src);
            if (src is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
                anchoredPosition = r.anchoredPosition;
                z = r.z;
            }
        }
    }
}
