// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): no raycasting; RaycastAll returns the hits the host sets.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        public static List<RaycastResult> hits = new List<RaycastResult>();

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
            raycastResults.AddRange(hits);
        }
    }
}
