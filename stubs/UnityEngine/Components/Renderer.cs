// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer, SpriteMask and SortingLayer (Unity engine): they hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material ownMaterial;
        private int ownerId;
        private int layerId;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // Like Unity, reading material gives this renderer its own copy of the material it was given (or of a default one); a copied renderer makes its own again.
        public Material material
        {
            get
            {
                if (ownMaterial == null || ownerId != GetInstanceID())
                {
                    Material source = ownMaterial;
                    ownMaterial = source != null ? new Material(source) : new Material((Shader)null);
                    ownMaterial.name = (source != null ? source.name : "Default-Material") + " (Instance)";
                    ownerId = GetInstanceID();
                }
                return ownMaterial;
            }
            set
            {
                ownMaterial = value;
                ownerId = GetInstanceID();
            }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
        }

        public int sortingLayerID
        {
            get { return layerId; }
            set { layerId = value; }
        }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(layerId); }
            set { layerId = SortingLayer.NameToID(value); }
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        // No drawing: visible means enabled, active and inside the view of an enabled camera.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds b = bounds;
                foreach (Camera cam in Camera.EnabledCameras())
                {
                    if (cam.ViewBounds().Intersects(b))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's box placed by the transform.
        internal override Bounds WorldBounds()
        {
            if (sprite == null)
            {
                return base.WorldBounds();
            }
            Bounds local = sprite.bounds;
            Vector3 lo = local.min;
            Vector3 hi = local.max;
            Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
            b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, 0f)));
            b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, 0f)));
            b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, hi.y, 0f)));
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // Sorting layers are the project's settings, which are not here: every name is a layer; "Default" has id 0, any other the hash of its name. A value type as in Unity (fields may be declared of it).
    public struct SortingLayer
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" } };

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default")
            {
                return 0;
            }
            int id = Animator.StringToHash(name);
            lock (names)
            {
                names[id] = name;
            }
            return id;
        }

        public static string IDToName(int id)
        {
            string name;
            lock (names)
            {
                return names.TryGetValue(id, out name) ? name : string.Empty;
            }
        }
    }
}
