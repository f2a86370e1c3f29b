// Stand-in for UnityEngine.Physics2D, RaycastHit2D, Collision2D and ContactPoint2D (Unity engine): there is no physics engine, so every query finds nothing; collisions exist only when the host or a test makes one.
namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return new Collider2D[0];
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return new Collider2D[0];
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return null;
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return 0;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return new Collider2D[0];
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D[0];
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D[0];
        }
    }

    public struct RaycastHit2D
    {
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
        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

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
