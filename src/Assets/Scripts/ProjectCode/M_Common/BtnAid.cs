/*
 * Shows the interact cursor while the pointer is over this UI element and the default cursor when
 * it leaves, but only outside the campsite and while no popup is open. The hover flag lets Update
 * reapply the interact cursor every frame, so the cursor comes back once a popup closes.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectCode
{
    public class BtnAid : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        private bool isInBtnArea;
        void Start()
        {
           
        }

        // Update is called once per frame
        void Update()
        {
            if (isInBtnArea && !Main.popMgr.IsHaveOpenPopup() && !HUD.isInCampsite)
            {
                CursorManager.Instance.ShowInteractTexture();
            }
        }

        /// <summary>
        /// If the element is disabled while hovered, the default cursor is restored and the flag is
        /// cleared, so a re-enabled element does not start out hovered.
        /// </summary>
        private void OnDisable()
        {
            if (isInBtnArea && !HUD.isInCampsite && !Main.popMgr.IsHaveOpenPopup())
            {
                CursorManager.Instance.ShowDefaultTexture();
            }
            isInBtnArea = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!HUD.isInCampsite && !Main.popMgr.IsHaveOpenPopup())
            {
                CursorManager.Instance.ShowInteractTexture();
            }
            isInBtnArea = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!HUD.isInCampsite && !Main.popMgr.IsHaveOpenPopup())
            {
                CursorManager.Instance.ShowDefaultTexture();
            }
            isInBtnArea = false;
        }
    }
}
