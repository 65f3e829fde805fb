// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): RaycastAll finds the active UI graphics whose rect holds the pointer.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Behaviour behaviour in PlayerHost.s_Behaviours)
            {
                Graphic graphic = behaviour as Graphic;
                if (graphic != null && graphic.raycastTarget && graphic.isActiveAndEnabled &&
                    RectTransformUtility.RectangleContainsScreenPoint((RectTransform)graphic.transform, eventData.position))
                {
                    // Hits keep creation order with no sorting, whereas Unity sorts them by
                    // raycaster and graphic depth.
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
                }
            }
        }
    }
}
