/*
 * Popup for using several units of one held item. Init reads the item config from its data and
 * caps the count at the amount held. Then the slider and the min and max buttons choose a count
 * between 1 and that cap, and each of them writes the count label and snaps the slider to the
 * chosen whole number. Confirm spends that many through the backpack model, asks the toolbox page
 * to refresh, and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

namespace ProjectCode
{
    public class PageUseItem : BaseScriptPopup
    {
        public Text nameText;
        public Text num;
        /// <summary>
        /// The chosen count starts at 1 and stays between 1 and maxNum.
        /// </summary>
        private int curNum = 1;
        public Slider slider;
        public Button btnMin;
        public Button btnMax;
        public Button btnConfirm;
        public Image itemImage;
        private Fg_item itemCfg;
        private int maxNum = 0;


        /// <summary>
        /// data[0] must be an Fg_item. If the item is not held, or is held with a count of 0, the
        /// error is logged and SetUI is skipped, leaving maxNum at its old value.
        /// </summary>
        public override void Init(object[] data)
        {
            base.Init(data);
            itemCfg = data[0] as Fg_item;
            int holdNum;
            if (Main.model.backPackModel.propHold.TryGetValue(itemCfg.id, out holdNum) && holdNum > 0)
            {
                this.maxNum = holdNum;
            }
            else
            {
                Debug.LogError("没有该物品!!!");
                return;
            }
            SetUI();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Listeners are added here and removed in OnDisable in matching pairs, so re-showing
            // the popup does not stack handlers.
            slider.onValueChanged.AddListener(OnListenerSlider);
            btnMin.onClick.AddListener(OnClickBtnMin);
            btnMax.onClick.AddListener(OnClickBtnMax);
            btnConfirm.onClick.AddListener(OnClickBtnConfirm);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            slider.onValueChanged.RemoveListener(OnListenerSlider);
            btnMin.onClick.RemoveListener(OnClickBtnMin);
            btnMax.onClick.RemoveListener(OnClickBtnMax);
            btnConfirm.onClick.RemoveListener(OnClickBtnConfirm);
        }
        void OnListenerSlider(float value)
        {
            // Maps slider 0..1 onto 1..maxNum and rounds down. Example: maxNum 5 and value 0.6
            // give floor(3.4) = 3; the slider then snaps to (3 - 1) / 4 = 0.5.
            curNum = Mathf.FloorToInt(value * (maxNum - 1) + 1);
            num.text = curNum.ToString();
            if (maxNum > 1)
            {
                // Assigning slider.value here can call this handler again with the snapped value.
                slider.value = (curNum - 1) * 1.0f / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnMin()
        {
            curNum = 1;
            num.text = curNum.ToString();
            if (maxNum > 1)
            {
                slider.value = (curNum - 1) * 1.0f / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnMax()
        {
            curNum = maxNum;
            num.text = curNum.ToString();
            if (maxNum > 1)
            {
                slider.value = (curNum - 1) * 1.0f / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnConfirm()
        {
            // Uses the count last set by the slider or a button.
            Main.model.backPackModel.UseItem(itemCfg, curNum);
            Main.evtMgr.Send(Framework.EventType.OnRefreshPageToolBox, null);
            Main.popMgr.ClosePopup(Main.prefabPaths.PageUseItem);
        }

        void SetUI()
        {
            nameText.text = Main.config.Fg_language.GetLanguageText(itemCfg.name);
            num.text = curNum.ToString();
            string path = "Assets/Images/Items/item_" + itemCfg.id.ToString() + ".png";
            Main.utils.SetImage(itemImage, path);
            if(maxNum > 1)
            {
                slider.value = (curNum - 1) * 1.0f / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }
    }
}
