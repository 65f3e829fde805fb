// Stand-in for UnityEngine.UI.LayoutGroup (Unity engine): keeps its padding; lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
