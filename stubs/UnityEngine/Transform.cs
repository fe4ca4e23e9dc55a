// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy, local and world space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 mLocalPosition;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        internal Transform() { }

        internal void CopyLocal(Transform src)
        {
            mLocalPosition = src.mLocalPosition;
            mLocalRotation = src.mLocalRotation;
            mLocalScale = src.mLocalScale;
            if (src is RectTransform s && this is RectTransform d) d.CopyRect(s);
        }

        public virtual Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
        public Vector3 localEulerAngles { get => mLocalRotation.eulerAngles; set => mLocalRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? mLocalRotation : parentT.rotation * mLocalRotation;
            set => mLocalRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 lossyScale => parentT == null ? mLocalScale : Vector3.Scale(parentT.lossyScale, mLocalScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
            var v = Quaternion.Inverse(mLocalRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space space) => position += space == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) mLocalRotation = mLocalRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (space == Space.Self) mLocalRotation = mLocalRotation * q; else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 up) => rotation = Quaternion.LookRotation(worldPosition - position, up);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// A plain stored flag here: moving, rotating or scaling never sets it, unlike Unity, which
        /// sets it to true whenever the transform changes.
        /// </summary>
        public bool hasChanged { get; set; }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            parentT?.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                go.scene = p.gameObject.scene;
            }
            else if (go.scene.handle == SceneManagement.SceneManager.dontDestroyScene.handle)
            {
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (!go.isAsset && wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children)
                    if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        /// <summary>
        /// A root object gives 0 here, unlike Unity, which gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // Root objects are not reordered here, whereas Unity changes their order among the
            // scene's roots.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (var c in children.ToArray()) c.SetParent(null);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 mAnchorMin = new Vector2(0.5f, 0.5f), mAnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 mSizeDelta = new Vector2(100, 100), mPivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal void CopyRect(RectTransform s)
        {
            mAnchorMin = s.mAnchorMin; mAnchorMax = s.mAnchorMax; mSizeDelta = s.mSizeDelta; mPivot = s.mPivot;
        }

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);

        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var parentPivot = parentT is RectTransform p ? p.mPivot : new Vector2(0.5f, 0.5f);
                var ax = Mathf.LerpUnclamped(mAnchorMin.x, mAnchorMax.x, mPivot.x);
                var ay = Mathf.LerpUnclamped(mAnchorMin.y, mAnchorMax.y, mPivot.y);
                return new Vector2(pr.width * (ax - parentPivot.x), pr.height * (ay - parentPivot.y));
            }
        }

        public Vector2 anchorMin { get => mAnchorMin; set => mAnchorMin = value; }
        public Vector2 anchorMax { get => mAnchorMax; set => mAnchorMax = value; }
        public Vector2 sizeDelta { get => mSizeDelta; set => mSizeDelta = value; }
        public Vector2 pivot { get => mPivot; set => mPivot = value; }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var w = pr.width * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x;
                var h = pr.height * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y;
                return new Rect(-mPivot.x * w, -mPivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(mSizeDelta, mPivot);
            set
            {
                var d = value - offsetMin;
                mSizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - mPivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(mSizeDelta, Vector2.one - mPivot);
            set
            {
                var d = value - offsetMax;
                mSizeDelta += d;
                anchoredPosition += Vector2.Scale(d, mPivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            int i = (int)axis;
            var s = mSizeDelta;
            s[i] = size - (i == 0 ? pr.width * (mAnchorMax.x - mAnchorMin.x) : pr.height * (mAnchorMax.y - mAnchorMin.y));
            mSizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            bool fromMax = edge == Edge.Right || edge == Edge.Top;
            int i = horizontal ? 0 : 1;
            var amin = mAnchorMin; var amax = mAnchorMax;
            amin[i] = fromMax ? 1 : 0; amax[i] = amin[i];
            mAnchorMin = amin; mAnchorMax = amax;
            var s = mSizeDelta; s[i] = size; mSizeDelta = s;
            var a = anchoredPosition;
            a[i] = fromMax ? -inset - size * (1 - mPivot[i]) : inset + size * mPivot[i];
            anchoredPosition = a;
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
