// Plain stand-in for the Unity engine (not Unity itself): colliders, the trigger messages sent
// each frame, and line, ray, circle and box queries. 2D shapes are tested exactly; 3D colliders by
// their world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>
        /// The axis-aligned bounds of a box once its corners are carried into world space.
        /// </summary>
        internal static Bounds WorldBounds(Vector3 center, Vector3 size, Func<Vector3, Vector3> toWorld)
        {
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corners[i] = toWorld(center + Vector3.Scale(corner, size));
            }
            return Bounds.FromPoints(corners);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(center, size, transform.TransformPoint); } }

        /// <summary>
        /// As in Unity, a box added beside a mesh takes the mesh's bounds.
        /// </summary>
        internal override void OnAdded()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.mesh != null)
            {
                center = filter.mesh.bounds.center;
                size = filter.mesh.bounds.size;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        /// <summary>
        /// Each axis of the sphere's box is scaled separately, so a non-uniform scale gives an
        /// elongated bound, whereas Unity keeps the sphere round and scales the radius by the
        /// largest absolute axis of the object's scale.
        /// </summary>
        public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2, transform.TransformPoint); } }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The shape in world space: a polygon, or a circle when Radius is positive.
        /// </summary>
        internal abstract Vector2[] WorldPoints { get; }
        internal virtual float Radius { get { return 0; } }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2[] shape = WorldPoints;
            return Radius > 0 ? Vector2.Distance(shape[0], point) <= Radius : Geometry.Inside(point, shape);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] _points = new Vector2[0];

        /// <summary>
        /// In the object's local space.
        /// </summary>
        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = (Vector2[])value.Clone(); }
        }

        internal override Vector2[] WorldPoints
        {
            get { return Array.ConvertAll(_points, p => (Vector2)transform.TransformPoint(p)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public Vector2 offset;

        internal override Vector2[] WorldPoints { get { return new Vector2[] { transform.TransformPoint(offset) }; } }

        internal override float Radius
        {
            get
            {
                // Takes the scale from the length of the transformed x axis alone, unlike Unity,
                // which scales the radius by the larger of the absolute x and y scales: with scale
                // (1, 3) and radius 0.5, this gives 0.5 where Unity gives 1.5.
                Vector3 s = transform.TransformPoint(Vector3.right) - transform.TransformPoint(Vector3.zero);
                return radius * s.magnitude;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float fraction;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics
    {
        static List<(Component, Component)> _pairs = new List<(Component, Component)>();
        static Dictionary<Collider, Bounds> _bounds = new Dictionary<Collider, Bounds>();

        static bool Live(Component c)
        {
            return Engine.IsLive(c) && (c is Collider c3 ? c3.enabled : ((Collider2D)c).enabled);
        }

        internal static bool InMask(Component c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        /// <summary>
        /// Run by the frame step after Update: every pair of live colliders of one kind, one of
        /// them a trigger, that starts or stops overlapping sends OnTriggerEnter(2D) or
        /// OnTriggerExit(2D) to the scripts of both objects, each with the other's collider.
        /// </summary>
        internal static void Step()
        {
            // Unlike Unity, a pair counts here without any Rigidbody on either object, the layer
            // collision matrix is not consulted, and OnTriggerStay is never sent.
            var now = new List<(Component, Component)>();
            List<Collider> colliders = Engine.Live<Collider>().FindAll(c => c.enabled);
            _bounds = new Dictionary<Collider, Bounds>();
            Overlaps(colliders, c => _bounds[c] = c.bounds, (a, b) => a.Intersects(b), now);
            Overlaps(Engine.Live<Collider2D>().FindAll(c => c.enabled), c => (c.WorldPoints, c.Radius),
                (a, b) => Geometry.Overlap(a.WorldPoints, a.Radius, b.WorldPoints, b.Radius), now);
            var nowSet = new HashSet<(Component, Component)>(now);
            var before = new HashSet<(Component, Component)>(_pairs);
            List<(Component, Component)> previous = _pairs;
            _pairs = now;
            foreach ((Component a, Component b) in previous)
            {
                if (!nowSet.Contains((a, b)))
                {
                    Notify(a, b, a is Collider ? "OnTriggerExit" : "OnTriggerExit2D");
                }
            }
            foreach ((Component a, Component b) in now)
            {
                // Skipped when an earlier message this frame switched either collider off.
                if (!before.Contains((a, b)) && Live(a) && Live(b))
                {
                    Notify(a, b, a is Collider ? "OnTriggerEnter" : "OnTriggerEnter2D");
                }
            }
        }

        /// <summary>
        /// Sends the exits of a collider about to be destroyed, while its object is still whole.
        /// </summary>
        internal static void Forget(Predicate<Component> destroyed)
        {
            List<(Component, Component)> gone = _pairs.FindAll(p => destroyed(p.Item1) || destroyed(p.Item2));
            _pairs.RemoveAll(p => destroyed(p.Item1) || destroyed(p.Item2));
            foreach ((Component a, Component b) in gone)
            {
                Notify(a, b, a is Collider ? "OnTriggerExit" : "OnTriggerExit2D");
            }
        }

        static void Overlaps<T, S>(List<T> colliders, Func<T, S> shapeOf, Func<S, S, bool> overlap, List<(Component, Component)> pairs) where T : Component
        {
            List<S> shapes = colliders.ConvertAll(c => shapeOf(c));
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((IsTrigger(colliders[i]) || IsTrigger(colliders[j])) && overlap(shapes[i], shapes[j]))
                    {
                        pairs.Add((colliders[i], colliders[j]));
                    }
                }
            }
        }

        static bool IsTrigger(Component c)
        {
            return c is Collider c3 ? c3.isTrigger : ((Collider2D)c).isTrigger;
        }

        static void Notify(Component a, Component b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!self._destroyed)
                {
                    foreach (Component c in self.gameObject._components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
                        {
                            Engine.Send(mb, message, other);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every live 3D collider the ray crosses within maxDistance; as in Unity, not those it
        /// starts inside, and each where the last physics step left it.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            // No layer is filtered here, whereas Unity's RaycastAll without a mask skips objects
            // on the Ignore Raycast layer.
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!c.enabled)
                {
                    continue;
                }
                if (!_bounds.TryGetValue(c, out Bounds b))
                {
                    b = c.bounds;
                }
                float enter = 0, exit = maxDistance;
                bool inside = true;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    float o = Axis(origin, axis), d = Axis(dir, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
                    inside &= o >= lo && o <= hi;
                    if (Mathf.Abs(d) < 1e-9f)
                    {
                        if (o < lo || o > hi)
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (!inside && enter <= exit)
                {
                    hits.Add(new RaycastHit { collider = c, point = origin + dir * enter });
                }
            }
            return hits.ToArray();
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        /// <summary>
        /// True when a live 3D collider on a layer in the mask overlaps the box.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Bounds box = Collider.WorldBounds(Vector3.zero, halfExtents * 2, p => center + orientation * p);
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (c.enabled && InMask(c, layerMask) && box.Intersects(c.bounds))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest hit along the segment among live 2D colliders on a layer in the mask; a
        /// start inside a collider hits at the start.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var best = new RaycastHit2D { fraction = float.MaxValue };
            foreach (Collider2D c in Engine.Live<Collider2D>())
            {
                if (!c.enabled || !Physics.InMask(c, layerMask))
                {
                    continue;
                }
                float t = Geometry.FirstHit(start, end, c.WorldPoints, c.Radius);
                if (t < best.fraction)
                {
                    best = new RaycastHit2D { collider = c, fraction = t, point = start + (end - start) * t };
                }
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            Vector2[] circle = { point };
            return Engine.Live<Collider2D>().FindAll(c => c.enabled && Physics.InMask(c, layerMask)
                && Geometry.Overlap(circle, radius, c.WorldPoints, c.Radius)).ToArray();
        }
    }

    /// <summary>
    /// Plane geometry for the 2D shapes: a polygon (Radius 0) or a circle (one point, Radius).
    /// </summary>
    static class Geometry
    {
        internal static bool Inside(Vector2 p, Vector2[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].y > p.y) != (polygon[j].y > p.y)
                    && p.x < (polygon[j].x - polygon[i].x) * (p.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        internal static bool Overlap(Vector2[] a, float ra, Vector2[] b, float rb)
        {
            if (a.Length == 0 || b.Length == 0)
            {
                return false;
            }
            if (ra > 0 && rb > 0)
            {
                return Vector2.Distance(a[0], b[0]) < ra + rb;
            }
            if (ra > 0 || rb > 0)
            {
                Vector2 c = ra > 0 ? a[0] : b[0];
                Vector2[] poly = ra > 0 ? b : a;
                return Inside(c, poly) || EdgeDistance(c, poly) < ra + rb;
            }
            if (Inside(a[0], b) || Inside(b[0], a))
            {
                return true;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (FirstHit(a[i], a[(i + 1) % a.Length], b, 0, false) <= 1)
                {
                    return true;
                }
            }
            return false;
        }

        static float EdgeDistance(Vector2 p, Vector2[] poly)
        {
            float best = float.MaxValue;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], ab = poly[(i + 1) % poly.Length] - a;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
                best = Mathf.Min(best, Vector2.Distance(p, a + ab * t));
            }
            return best;
        }

        /// <summary>
        /// The fraction along start-end where it first meets the shape, or MaxValue.
        /// </summary>
        internal static float FirstHit(Vector2 start, Vector2 end, Vector2[] shape, float radius, bool startInside = true)
        {
            if (shape.Length == 0)
            {
                return float.MaxValue;
            }
            Vector2 d = end - start;
            if (radius > 0)
            {
                Vector2 f = start - shape[0];
                float c = f.sqrMagnitude - radius * radius;
                if (c <= 0)
                {
                    return 0;
                }
                float a = d.sqrMagnitude, b = 2 * Vector2.Dot(f, d), disc = b * b - 4 * a * c;
                if (a == 0 || disc < 0)
                {
                    return float.MaxValue;
                }
                float t = (-b - Mathf.Sqrt(disc)) / (2 * a);
                return t >= 0 && t <= 1 ? t : float.MaxValue;
            }
            if (startInside && Inside(start, shape))
            {
                return 0;
            }
            float best = float.MaxValue;
            for (int i = 0; i < shape.Length; i++)
            {
                Vector2 p = shape[i], e = shape[(i + 1) % shape.Length] - p;
                float denom = d.x * e.y - d.y * e.x;
                if (Mathf.Abs(denom) < 1e-12f)
                {
                    continue;
                }
                Vector2 w = p - start;
                float t = (w.x * e.y - w.y * e.x) / denom;
                float u = (w.x * d.y - w.y * d.x) / denom;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
                {
                    best = Mathf.Min(best, t);
                }
            }
            return best;
        }
    }
}
