// Stands in for Unity's canvas parts (Canvas, RectTransform in UnityEngine; CanvasScaler, GraphicRaycaster in UnityEngine.UI): no layout pass runs, they hold their values.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    // A rectangle with its anchors together and its pivot at its centre, so its size is sizeDelta
    // whatever its parent's size; it is kept as its two corners relative to the anchor point.
    public sealed class RectTransform : Transform
    {
        private Vector2 min;
        private Vector2 max;

        public Vector2 offsetMin
        {
            get { return min; }
            set { min = value; }
        }

        public Vector2 offsetMax
        {
            get { return max; }
            set { max = value; }
        }

        public Vector2 sizeDelta
        {
            get { return max - min; }
            set
            {
                Vector2 centre = anchoredPosition;
                min = centre - value * 0.5f;
                max = centre + value * 0.5f;
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (min + max) * 0.5f; }
            set
            {
                Vector2 shift = value - anchoredPosition;
                min += shift;
                max += shift;
            }
        }

        // In local space, around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                return new Rect(size * -0.5f, size);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
