// Stand-in for UnityEngine.UI.Selectable (Unity engine): interactable, and the pointer callbacks (no highlight is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
