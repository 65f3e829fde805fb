/*
 * Keeps a UI element next to the mouse cursor and scales a child bar by a static fill value. Both
 * steps run in LateUpdate, so the element is placed after the frame's Update calls.
 */
using UnityEngine;
using Framework;

namespace ProjectCode
{
    // 也能代替血条使用
    public class FollowMouse : MonoBehaviour
    {
        /// <summary>
        /// Scaled only on its y axis, by restorePercent.
        /// </summary>
        public RectTransform percent;
        /// <summary>
        /// Static and set from outside this class; ShowRestorePercent forces it to 0 once the
        /// remaining sprinkle bait reaches Main.consts.BAIT_LAYER_LIMIT.
        /// </summary>
        public static float restorePercent;
        public Canvas canvas;

        private void LateUpdate()
        {
            Follow();
            ShowRestorePercent();
        }

        private void ShowRestorePercent()
        {
            if (Main.model.playerModel.curRemainSprinkleBateNum >= Main.consts.BAIT_LAYER_LIMIT)
            {
                restorePercent = 0;
            }
            percent.localScale = new Vector3(1, restorePercent, 1);
        }

        private void Follow()
        {
            Vector2 pos;
            // Converts the mouse's screen position into the parent's local space with the camera
            // named UICamera, which is looked up by name every frame.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, Input.mousePosition, GameObject.Find("UICamera").GetComponent<Camera>(), out pos);
            if (Main.model.settingModel.windowState == WindowState.FullScreen || Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                pos.x += 55f;
                pos.y += 5f;
            }
            else
            {
                // Outside full-screen and wallpaper modes, the horizontal offset is divided by the
                // canvas scale factor: 30 at factor 2 becomes 15 local units.
                pos.x += 30f / this.canvas.scaleFactor;
            }
            transform.localPosition = pos;
        }
    }
}
