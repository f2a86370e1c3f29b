// Stands in for UnityEngine.Rendering's SortingGroup: nothing is drawn; it holds its sorting layer (named through SortingLayer, like a renderer) and order.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }

        public int sortingOrder { get; set; }
    }
}
