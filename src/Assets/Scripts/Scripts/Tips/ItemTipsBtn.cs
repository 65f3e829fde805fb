/*
 * Shows a shared ItemTips panel while the pointer is over this element and hides it on exit.
 * SetData stores up to three strings, and OnPointerEnter chooses the ItemTips overload by which of
 * them are non-null. It then activates the panel, forces its layout to rebuild so its size is
 * current, and places it to the right of this element, pushed up if it would run past the bottom
 * of its parent.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectCode
{
    public class ItemTipsBtn : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        private string nameStr;
        private string des1Str;
        private string des2Str;
        /// <summary>
        /// Needs ItemTips and ContentSizeFitter components; entering does nothing when it is null
        /// or already active.
        /// </summary>
        public GameObject showTips;
        /// <summary>
        /// When true, the panel keeps its authored position and only its text and layout are
        /// refreshed.
        /// </summary>
        public bool positionStay = false;

        /// <summary>
        /// The two-argument form leaves des2Str as it was, so text from an earlier three-argument
        /// call still shows as the third line.
        /// </summary>
        public void SetData(string _nameStr, string _des1Str=null)
        {
            nameStr = _nameStr;
            des1Str = _des1Str;
        }

        public void SetData(string _nameStr, string _des1Str, string _des2Str)
        {
            nameStr = _nameStr;
            des1Str = _des1Str;
            des2Str = _des2Str;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (showTips != null && !showTips.activeSelf)
            {
                //设置文本
                if (des1Str != null && des2Str == null)
                {
                    showTips.GetComponent<ItemTips>().SetData(nameStr, des1Str);
                }
                else if (des1Str != null && des2Str != null)
                {
                    showTips.GetComponent<ItemTips>().SetData(nameStr, des1Str, des2Str);
                }
                else if (nameStr != null)
                {
                    showTips.GetComponent<ItemTips>().SetData(nameStr);
                }

                //激活提示框进行布局
                showTips.SetActive(true);
                // The rebuild runs right after activation, so rect.size below reflects the new
                // text and not the previous size.
                LayoutRebuilder.ForceRebuildLayoutImmediate(showTips.GetComponent<RectTransform>());
                showTips.GetComponent<ContentSizeFitter>().SetLayoutVertical();

                //将提示框设置在恰当的位置
                if (positionStay)
                {
                    return;
                }
                Vector2 selfSize = (transform as RectTransform).sizeDelta;
                Vector2 tipsSize = (showTips.transform as RectTransform).rect.size;
                // Converts this element's world position into the panel parent's space; with
                // centered pivots, the y below lines up the tops: self height 40 and panel height
                // 200 give y = selfY − 80, which puts the top at selfY + 20.
                Vector3 selfLocalPos = showTips.transform.parent.InverseTransformPoint(transform.position);
                // With centered pivots, the panel's left edge sits 10 units to the right of this
                // element's right edge.
                float _posX = selfLocalPos.x + selfSize.x / 2 + tipsSize.x / 2 + 10;
                
                //确保在正确高度
                float _posY = selfLocalPos.y - (tipsSize.y / 2 - selfSize.y / 2);
                // 坐标加上提示框的高度若小于画布底坐标，则更新坐标
                if (_posY - tipsSize.y / 2 < -(showTips.transform.parent as RectTransform).sizeDelta.y / 2)
                {
                    // Moves the panel up by the overshoot: a parent height of 1000 puts its bottom
                    // at −500, so a panel bottom at −560 moves up by 60 to sit on that edge.
                    _posY += Mathf.Abs(Mathf.Abs((showTips.transform.parent as RectTransform).sizeDelta.y / 2) - Mathf.Abs((_posY - tipsSize.y / 2)));
                }

                Vector3 _pos = new Vector3(_posX, _posY, 0);
                showTips.transform.localPosition = _pos;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (showTips != null && showTips.activeSelf)
            {
                showTips.SetActive(false);
            }
        }

        /// <summary>
        /// A click only refreshes the text, and only when a description is set; it does not show
        /// the panel.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (des1Str != null && des2Str == null)
            {
                showTips.GetComponent<ItemTips>().SetData(nameStr, des1Str);
            }
            else if (des1Str != null && des2Str != null)
            {
                showTips.GetComponent<ItemTips>().SetData(nameStr, des1Str, des2Str);
            }
        }
    }
}
