// Stand-in for UnityEngine.Physics2D, RaycastHit2D, Collision2D and ContactPoint2D (Unity engine): there is no physics engine; OverlapAreaAll, OverlapCircleAll, OverlapPointAll, LinecastAll and RaycastAll find the enabled colliders whose bounds meet the area, circle, point, segment or ray, every other query finds nothing; collisions exist only when the host or a test makes one.
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            Vector2 min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Colliders(layerMask)
                .Where(c => c.bounds.min.x <= max.x && c.bounds.max.x >= min.x && c.bounds.min.y <= max.y && c.bounds.max.y >= min.y)
                .ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask)
                .Where(c => (new Vector2(Mathf.Clamp(point.x, c.bounds.min.x, c.bounds.max.x), Mathf.Clamp(point.y, c.bounds.min.y, c.bounds.max.y)) - point).magnitude <= radius)
                .ToArray();
        }

        private static System.Collections.Generic.IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return UnityStandIn.PlayerLoop.LiveObjects()
                .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled);
        }

        // Where the segment enters the collider's bounds (slab test), as a fraction of its length; null if it misses.
        private static float? Entry(Collider2D c, Vector2 start, Vector2 end)
        {
            float t0 = 0f, t1 = 1f;
            Vector2 d = end - start;
            float[] origin = { start.x, start.y }, dir = { d.x, d.y };
            float[] lo = { c.bounds.min.x, c.bounds.min.y }, hi = { c.bounds.max.x, c.bounds.max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Mathf.Abs(dir[axis]) < 1e-9f)
                {
                    if (origin[axis] < lo[axis] || origin[axis] > hi[axis])
                    {
                        return null;
                    }
                    continue;
                }
                float a = (lo[axis] - origin[axis]) / dir[axis], b = (hi[axis] - origin[axis]) / dir[axis];
                t0 = Mathf.Max(t0, Mathf.Min(a, b));
                t1 = Mathf.Min(t1, Mathf.Max(a, b));
                if (t0 > t1)
                {
                    return null;
                }
            }
            return t0;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            // This stub always returns null, even when OverlapCircleAll would find a collider for
            // the same circle. Unity returns one of the colliders that overlap it.
            return null;
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            // This stub leaves results untouched and reports 0. Unity fills results with
            // overlapping colliders, up to the array's length, and returns how many it wrote.
            return 0;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return OverlapAreaAll(point, point, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            float length = (end - start).magnitude;
            return Colliders(layerMask)
                .Select(c => new { c, t = Entry(c, start, end) })
                .Where(h => h.t.HasValue)
                .OrderBy(h => h.t.Value)
                .Select(h => new RaycastHit2D(h.c, start + (end - start) * h.t.Value, h.t.Value * length))
                .ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D();
        }

        // The ray as a segment; an endless one is cut far beyond any level.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return LinecastAll(origin, origin + direction.normalized * Mathf.Min(distance, 100000f), layerMask);
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            // Every hit built here has a zero normal. Unity gives the surface normal of the
            // collider at the hit point.
            this.normal = Vector2.zero;
            this.distance = distance;
        }

        public Collider2D collider { get; private set; }
        public Vector2 point { get; private set; }
        public Vector2 normal { get; private set; }
        public float distance { get; private set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public struct ContactPoint2D
    {
        /// <summary>
        /// Nothing in this stub sets these properties, so a contact keeps a zero point and normal.
        /// Unity fills them from the contact its physics engine found.
        /// </summary>
        public Vector2 point { get; private set; }
        public Vector2 normal { get; private set; }
    }

    // Unity's view from the receiving object: collider is the other object's collider.
    public class Collision2D
    {
        // Stand-in hook: the host or a test builds the collision it delivers with OnCollisionEnter2D.
        public Collision2D(Collider2D collider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint2D[0];
        }

        public Collider2D collider { get; private set; }
        public Vector2 relativeVelocity { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
