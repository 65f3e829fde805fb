// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine): keeps its cell size and spacing.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}
