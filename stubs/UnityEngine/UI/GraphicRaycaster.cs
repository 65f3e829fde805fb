// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine): named by the game, never called.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
