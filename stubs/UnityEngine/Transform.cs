// Stand-in for the Unity engine: Transform and RectTransform. Rotation is applied about z only;
// x and y angles are kept as set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition;
        Vector3 _localScale = Vector3.one;
        Vector3 _localEuler;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(Norm(_localEuler.x), Norm(_localEuler.y), Norm(_localEuler.z)); }
            set { _localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(Norm(_localEuler.x), Norm(_localEuler.y), Norm(WorldZ)); }
            set { _localEuler = new Vector3(value.x, value.y, value.z - (_parent != null ? _parent.WorldZ : 0)); }
        }

        static float Norm(float a) { return Mathf.Repeat(a, 360f) % 360f; }

        internal float WorldZ { get { return _localEuler.z + (_parent != null ? _parent.WorldZ : 0); } }

        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null) return _localScale;
                Vector3 p = _parent.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

        public int childCount { get { return _children.Count; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            float rad = WorldZ * Mathf.Deg2Rad, c = Mathf.Cos(rad), n = Mathf.Sin(rad);
            float x = p.x * s.x, y = p.y * s.y;
            return position + new Vector3(x * c - y * n, x * n + y * c, p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 d = w - position;
            Vector3 s = lossyScale;
            float rad = -WorldZ * Mathf.Deg2Rad, c = Mathf.Cos(rad), n = Mathf.Sin(rad);
            float x = d.x * c - d.y * n, y = d.x * n + d.y * c;
            return new Vector3(Div(x, s.x), Div(y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        /// <summary>With worldPositionStays the world position, z rotation and scale are kept, as in Unity.</summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            float z = WorldZ;
            if (_parent != null) _parent._children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            _parent = p;
            if (p != null) p._children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                _localEuler.z = z - (p != null ? p.WorldZ : 0);
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(this);
        }

        public void Rotate(Vector3 euler) { _localEuler += euler; }

        public Transform GetChild(int index) { return _children[index]; }

        /// <summary>
        /// Matches direct children by exact name only; Unity's Transform.Find also accepts a
        /// slash-separated path to reach deeper children.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in _children) if (c.name == n) return c;
            return null;
        }

        public void SetSiblingIndex(int index)
        {
            // With no parent this does nothing, whereas Unity reorders the root objects of the
            // scene.
            if (_parent == null) return;
            List<Transform> list = _parent._children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual void CopyTo(Transform t)
        {
            t._localPosition = _localPosition;
            t._localScale = _localScale;
            t._localEuler = _localEuler;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r)
            {
                r.sizeDelta = sizeDelta;
                r.pivot = pivot;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rectangle's plane: through the camera, or as it is
        /// with no camera (an overlay canvas).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 w = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            // Always true in this stub; Unity returns false when the screen ray misses the
            // rectangle's plane.
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 w);
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
