// Stands in for Unity's 2D physics queries (UnityEngine): Collider2D shapes in world space through their
// transform (position, rotation, lossy scale), OverlapPoint and Physics2D.Raycast.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>Whether the world point (x, y) lies inside the shape; a disabled or inactive collider holds nothing.</summary>
        public bool OverlapPoint(Vector2 point) => isActiveAndEnabled && Contains(point);
        internal abstract bool Contains(Vector2 world);
        /// <summary>Distance along the ray (unit direction) to where it enters the shape; 0 when it starts inside; null when missed.</summary>
        internal abstract float? Enter(Vector2 origin, Vector2 dir, float max);

        /// <summary>A world point in the collider's local plane (z taken at the collider's depth).</summary>
        internal Vector2 ToLocal(Vector2 w) => transform.InverseTransformPoint(new Vector3(w.x, w.y, transform.position.z));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 world)
        {
            var p = ToLocal(world) - offset;
            return Math.Abs(p.x) <= size.x / 2 + 1e-5f && Math.Abs(p.y) <= size.y / 2 + 1e-5f;
        }
        internal override float? Enter(Vector2 origin, Vector2 dir, float max)
        {
            // Slab test in local space; the affine map keeps the ray parameter, which is world distance for a unit dir.
            var o = ToLocal(origin) - offset;
            var d = ToLocal(origin + dir) - offset - o;
            float t0 = 0, t1 = max;
            float[] oo = { o.x, o.y }, dd = { d.x, d.y }, half = { size.x / 2, size.y / 2 };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > half[i] + 1e-5f) return null; continue; }
                float a = (-half[i] - oo[i]) / dd[i], b = (half[i] - oo[i]) / dd[i];
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return null;
            }
            return t0;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        Vector2 Center => transform.TransformPoint(offset);
        /// <summary>Unity keeps the circle round: the radius scales by the larger of |scale.x|, |scale.y|.</summary>
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 world) => (world - Center).magnitude <= WorldRadius + 1e-5f;
        internal override float? Enter(Vector2 origin, Vector2 dir, float max)
        {
            var m = origin - Center;
            float r = WorldRadius, b = Vector2.Dot(m, dir), c = m.sqrMagnitude - r * r;
            if (c <= 0) return 0;
            if (b > 0) return null;
            float disc = b * b - c;
            if (disc < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            return t <= max ? t : (float?)null;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 2;

        /// <summary>The first collider the ray meets (one holding the origin comes first, then the nearest entry);
        /// colliders on the Ignore Raycast layer (2) are skipped, as Unity's default mask does.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var dir = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            if (dir == Vector2.zero) return hit;
            foreach (var g in HostLoop.objects)
            {
                if (g.layer == IgnoreRaycastLayer || !g.activeInHierarchy) continue;
                foreach (var c in g.GetComponents<Collider2D>())
                {
                    if (!c.enabled) continue;
                    var t = c.Enter(origin, dir, distance);
                    if (t.HasValue && t.Value < best) { best = t.Value; hit = new RaycastHit2D { collider = c, distance = t.Value, point = origin + dir * t.Value }; }
                }
            }
            return hit;
        }
    }
}
