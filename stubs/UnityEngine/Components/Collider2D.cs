// Stand-in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (Unity engine): shapes that hold their values; bounds come from the shape and the transform; no physics engine.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        // The world-space box around the shape's points as the transform places them (z is the transform's).
        internal virtual Bounds WorldBounds()
        {
            Vector2[] corners = LocalOutline();
            Vector3 first = transform.TransformPoint(corners[0]);
            Vector3 min = new Vector3(first.x, first.y, transform.position.z);
            Vector3 max = min;
            foreach (Vector2 corner in corners)
            {
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), min.z);
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), max.z);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        // Points (in the transform's space) whose box is the shape's; a bare collider is a point at its offset.
        internal virtual Vector2[] LocalOutline()
        {
            return new[] { offset };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2[] LocalOutline()
        {
            Vector2 half = size * 0.5f;
            return new[]
            {
                offset + new Vector2(-half.x, -half.y), offset + new Vector2(half.x, -half.y),
                offset + new Vector2(half.x, half.y), offset + new Vector2(-half.x, half.y)
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        // A circle stays round: its radius is scaled by the larger of |scale.x| and |scale.y|, as in Unity.
        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Bounds(transform.TransformPoint(offset), new Vector3(2f * r, 2f * r, 0f));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        // Like Unity, the array handed out or taken in is a copy.
        public Vector2[] points
        {
            get { return (Vector2[])path.Clone(); }
            set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override Vector2[] LocalOutline()
        {
            if (path.Length == 0)
            {
                return base.LocalOutline();
            }
            Vector2[] outline = new Vector2[path.Length];
            for (int i = 0; i < path.Length; i++)
            {
                outline[i] = path[i] + offset;
            }
            return outline;
        }
    }
}
