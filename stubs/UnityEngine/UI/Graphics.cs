// Stands in for UnityEngine.UI's graphics (Graphic, Text, Image): they hold what they would draw.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Fields marked [SerializeField] are the ones Instantiate copies, as Unity's serialized ones; runtime listeners are not copied.
    // UI objects are laid out by a RectTransform, which replaces the object's Transform.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string content = string.Empty;

        // Null is stored as the empty string, as Unity does.
        public string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }

        [field: SerializeField]
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
    }
}
