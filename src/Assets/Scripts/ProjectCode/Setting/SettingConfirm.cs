/*
 * Generic confirm popup: Init takes the event to send and the message to show, and confirming
 * closes the popup through popMgr before broadcasting that event on Main.evtMgr.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class SettingConfirm : BaseScriptPopup
    {
        public Button btnConfirm;
        public Text infoText;

        private EventType eventType;


        /// <summary>
        /// data[0] must be an EventType and data[1] a string; a null or shorter array throws here.
        /// </summary>
        public override void Init(object[] data)
        {
            base.Init(data);
            eventType = (EventType)data[0];
            infoText.text = (string)data[1];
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
            Main.popMgr.ClosePopup(Main.prefabPaths.SettingConfirm);
            Main.evtMgr.Send(eventType);
        }
    }
}
