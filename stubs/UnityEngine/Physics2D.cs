// Stand-in for the Unity engine: 2D trigger colliders. Each frame every pair of active, enabled
// colliders on different objects is tested in world space; Enter, Stay and Exit go to the scripts
// on both objects, as Unity sends them.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>
        /// Defaults to true in this stub; in Unity a new Collider2D has isTrigger false.
        /// </summary>
        public bool isTrigger = true;

        /// <summary>The outline in world space.</summary>
        internal abstract Vector2[] WorldShape();

        public virtual bool OverlapPoint(Vector2 point) { return Physics2D.Inside(point, WorldShape()); }

        internal Vector2 World(Vector2 local) { return transform.TransformPoint(local + offset); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] WorldShape()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        public override bool OverlapPoint(Vector2 point) { return Vector2.Distance(point, World(Vector2.zero)) <= WorldRadius; }

        internal override Vector2[] WorldShape()
        {
            Vector2 c = World(Vector2.zero);
            float r = WorldRadius;
            Vector2[] pts = new Vector2[24];
            for (int i = 0; i < pts.Length; i++)
            {
                float a = i * 2 * Mathf.PI / pts.Length;
                // Overlap tests treat the circle as this 24-point polygon. Unity tests a
                // CircleCollider2D against other shapes as an exact circle.
                pts[i] = c + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * r;
            }
            return pts;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Vector2[] WorldShape()
        {
            Vector2[] pts = new Vector2[points.Length];
            for (int i = 0; i < pts.Length; i++) pts[i] = World(points[i]);
            return pts;
        }
    }

    public static class Physics2D
    {
        internal static void TriggerPass(HashSet<(Collider2D, Collider2D)> contacts)
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (GameObject go in Engine.AllLive())
                if (go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled) all.Add(c);

            Vector2[][] shapes = new Vector2[all.Count][];
            for (int i = 0; i < all.Count; i++) shapes[i] = all[i].WorldShape();

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(shapes[i], shapes[j]))
                        now.Add(all[i]._id < all[j]._id ? (all[i], all[j]) : (all[j], all[i]));

            foreach ((Collider2D a, Collider2D b) in now)
            {
                bool stay = contacts.Contains((a, b));
                Notify(a, b, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach ((Collider2D a, Collider2D b) in new List<(Collider2D, Collider2D)>(contacts))
                if (!now.Contains((a, b)) && a && b) Notify(a, b, "OnTriggerExit2D");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, a);
        }

        static bool Overlap(Vector2[] p, Vector2[] q)
        {
            if (p.Length == 0 || q.Length == 0) return false;
            for (int i = 0; i < p.Length; i++)
                for (int j = 0; j < q.Length; j++)
                    if (Cross(p[i], p[(i + 1) % p.Length], q[j], q[(j + 1) % q.Length])) return true;
            return Inside(p[0], q) || Inside(q[0], p);
        }

        static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Side(c, d, a), d2 = Side(c, d, b), d3 = Side(a, b, c), d4 = Side(a, b, d);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        static float Side(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }

        /// <summary>Even-odd test of a point against a polygon.</summary>
        internal static bool Inside(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }
    }
}
