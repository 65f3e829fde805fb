/*
 * Popup that shows and edits the backpack model's auto-purchase settings. OnEnable copies the
 * saved bait flag, decor flag and master switch into the toggles and the on/off button pair. It
 * then adds listeners that write each change straight back through the setting's setters. Flipping
 * the master switch also broadcasts an on or off event.
 */
using Framework;
using Page.Homepage;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class AutoPurchasingSetting : BaseScriptPopup
    {
        public Toggle bait;
        public Toggle decor;
        public Button btnTurnOn;
        public Button btnTurnOff;

        protected override void OnEnable()
        {
            base.OnEnable();
            bait.isOn = Main.model.backPackModel.autoPurchasingSetting.autoPurchaseBait;
            bait.onValueChanged.AddListener(OnClickBait);

            decor.isOn = Main.model.backPackModel.autoPurchasingSetting.autoPurchaseDecor;
            decor.onValueChanged.AddListener(OnClickDecor);

            // Only one of the two buttons is visible at a time, and the visible one shows the
            // current state.
            if (Main.model.backPackModel.autoPurchasingSetting.isOn)
            {
                btnTurnOn.gameObject.SetActive(true);
                btnTurnOff.gameObject.SetActive(false);
            }
            else
            {
                btnTurnOn.gameObject.SetActive(false);
                btnTurnOff.gameObject.SetActive(true);
            }
            // Clicking the visible "on" button switches the feature off, and clicking the "off"
            // button switches it on, so each button is wired to the opposite handler.
            btnTurnOn.onClick.AddListener(OnClickBtnTurnOff);
            btnTurnOff.onClick.AddListener(OnClickBtnTurnOn);
        }

        /// <summary>
        /// Shows the on button, plays its animation, saves true and sends OnAutoPurchasingOn;
        /// OnClickBtnTurnOff does the same for the off state.
        /// </summary>
        private void OnClickBtnTurnOn()
        {
            btnTurnOn.gameObject.SetActive(true);
            btnTurnOff.gameObject.SetActive(false);
            btnTurnOn.GetComponent<Animation>().Play();
            Main.model.backPackModel.autoPurchasingSetting.SetAutoPurchase(true);
            Main.evtMgr.Send(Framework.EventType.OnAutoPurchasingOn, null);
        }

        private void OnClickBtnTurnOff()
        {
            btnTurnOn.gameObject.SetActive(false);
            btnTurnOff.gameObject.SetActive(true);
            btnTurnOff.GetComponent<Animation>().Play();
            Main.model.backPackModel.autoPurchasingSetting.SetAutoPurchase(false);
            Main.evtMgr.Send(Framework.EventType.OnAutoPurchasingOff, null);
        }

        private void OnClickDecor(bool isOn)
        {
            Main.model.backPackModel.autoPurchasingSetting.SetAutoPurchaseDecor(isOn);
        }

        private void OnClickBait(bool isOn)
        {
            Main.model.backPackModel.autoPurchasingSetting.SetAutoPurchaseBait(isOn);
        }
    }
}
