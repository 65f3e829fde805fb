// Stand-in for UnityEngine.Canvas (Unity engine): keeps its sorting settings; scaleFactor 1.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
