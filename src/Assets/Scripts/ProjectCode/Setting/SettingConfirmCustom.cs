/*
 * Confirm popup that broadcasts an optional event when confirmed and then closes itself through
 * the base popup's close handler.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class SettingConfirmCustom : BaseScriptPopup
    {
        public Button btnConfirm;

        private EventType eventType;


        public override void Init(object[] data)
        {
            base.Init(data);
            // A null data array is allowed; eventType then keeps its earlier value, which is the
            // enum's default value on first use.
            if (data == null)
            {
                return;
            }
            eventType = (EventType)data[0];
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnConfirm.onClick.AddListener(OnClickBtnConfirm);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnConfirm.onClick.RemoveListener(OnClickBtnConfirm);
        }

        private void OnClickBtnConfirm()
        {
            // EventType.None means there is nothing to send, so confirming only closes the popup.
            if (eventType != EventType.None)
            {
                Main.evtMgr.Send(eventType);
            }
            OnClickClose();
        }
    }
}
