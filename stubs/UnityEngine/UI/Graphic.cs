// Stand-in for UnityEngine.UI.Graphic (Unity engine): colour and material of a UI element; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;

        public virtual void SetNativeSize()
        {
        }
    }
}
