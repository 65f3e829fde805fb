// Stand-in for UnityEngine.UI.CanvasScaler (Unity engine): keeps matchWidthOrHeight; scales nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }
}
