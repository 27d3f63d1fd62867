// Stand-in for Unity's engine core: Transform and RectTransform (hierarchy, local/world position, rotation, scale;
// anchored UI layout as offsets from anchors in the parent's rect).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        internal virtual Vector3 GetLocalPosition() => lp;
        internal virtual void SetLocalPosition(Vector3 v) { lp = v; }

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent is null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition()); }
            set { SetLocalPosition(m_Parent is null ? value : m_Parent.InverseTransformPoint(value)); }
        }
        public Quaternion rotation
        {
            get { return m_Parent is null ? lr : m_Parent.rotation * lr; }
            set { lr = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// lossyScale multiplies the local scales axis by axis and ignores rotation. Under a
        /// rotated, non-uniformly scaled parent it can therefore differ from Unity's, which is
        /// derived from the world matrix.
        /// </summary>
        public Vector3 lossyScale => m_Parent is null ? ls : Vector3.Scale(m_Parent.lossyScale, ls);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Vector3.Scale(ls, p) + GetLocalPosition();
            return m_Parent is null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (m_Parent is null ? p : m_Parent.InverseTransformPoint(p)) - GetLocalPosition();
            v = Quaternion.Inverse(lr) * v;
            return new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Translate(Vector3 translation) { position += TransformDirection(translation); }

        // hierarchy
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; !(t is null); t = t.m_Parent)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            if (ReferenceEquals(p, m_Parent)) return;
            bool was = m_GameObject.activeInHierarchy;
            Vector3 wp = position, scale = lossyScale;
            Quaternion wr = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            EngineHost.ActiveChanged(m_GameObject, was);
        }
        internal Transform Root() { Transform t = this; while (!(t.m_Parent is null)) t = t.m_Parent; return t; }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
                if (found is null) return null;
                t = found;
            }
            return t;
        }
        public int GetSiblingIndex() => m_Parent is null ? 0 : m_Parent.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent is null) return;
            List<Transform> l = m_Parent.children;
            l.Remove(this);
            l.Insert(System.Math.Max(0, System.Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // a RectTransform added to a GameObject takes the place of its Transform
        internal virtual void TakeOver(Transform old)
        {
            m_Parent = old.m_Parent;
            if (!(m_Parent is null)) m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.m_Parent = this;
            lr = old.lr; ls = old.ls;
            SetLocalPosition(old.GetLocalPosition());
            old.m_Destroyed = true;
        }
        internal virtual void CopyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
    }

    public class RectTransform : Transform
    {
        Vector2 anchored, size = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
        public Vector2 offsetMin
        {
            get { return anchored - Vector2.Scale(size, pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                size -= d;
                anchored += Vector2.Scale(d, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchored + Vector2.Scale(size, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                size += d;
                anchored += Vector2.Scale(d, pivot);
            }
        }

        // the rect's size from the parent's rect and the anchors; anchored positions count from the anchor point
        internal Vector2 Size => Vector2.Scale(ParentSize, anchorMax - anchorMin) + size;
        Vector2 ParentSize => m_Parent is RectTransform p ? p.Size : Vector2.zero;
        Vector2 AnchorPoint()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            Vector2 ps = p.Size, a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return Vector2.Scale(ps, a) - Vector2.Scale(ps, p.pivot);
        }
        internal override Vector3 GetLocalPosition() { Vector2 a = AnchorPoint() + anchored; return new Vector3(a.x, a.y, lp.z); }
        internal override void SetLocalPosition(Vector3 v) { anchored = new Vector2(v.x, v.y) - AnchorPoint(); lp.z = v.z; }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (!(o is RectTransform r)) return;
            anchored = r.anchored; size = r.size; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
        }
    }
}
