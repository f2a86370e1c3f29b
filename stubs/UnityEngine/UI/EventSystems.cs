// Stands in for UnityEngine.EventSystems (UnityEngine.UI): UIBehaviour, EventSystem (current, selected object), event data and the pointer handler interfaces the game implements.
using System.Runtime.CompilerServices;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private GameObject selected;

        // The enabled event system; null when the scene holds none (as in Unity).
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        [ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += () => current = null;
        }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public int clickCount { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
