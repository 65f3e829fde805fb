/*
 * Countdown popup: Init stores an event and starts a once-per-second countdown shown in
 * confirmText. Pressing cancel and reaching zero both send that event and close the popup, so the
 * two paths have the same effect.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class SettingConfirmWait : BaseScriptPopup
    {
        public Button btnCancel;
        public Text confirmText;
        WaitForSeconds waitForSeconds = new WaitForSeconds(1);
        /// <summary>
        /// Counts down from 15; Init does not reset it.
        /// </summary>
        int waitTime = 15;
        private EventType eventType;

        public override void Init(object[] data)
        {
            base.Init(data);
            eventType = (EventType)data[0];

            StartCoroutine(recoverCountDown());

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnCancel.onClick.AddListener(OnClickBtnCancel);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnCancel.onClick.RemoveListener(OnClickBtnCancel);
        }

        private void OnClickBtnCancel()
        {
            Main.evtMgr.Send(eventType);
            OnClickClose();
        }


        /// <summary>
        /// The text shows 15, then 14 after one second, down to 1. After the next second waitTime
        /// reaches 0 and OnClickBtnCancel runs, about 15 seconds after Init.
        /// </summary>
        private IEnumerator recoverCountDown()
        {
            while (true)
            {
                confirmText.text = Main.config.Fg_language.GetLanguageText("L_990404") + string.Format("( {0} )", waitTime);
                yield return waitForSeconds;

                waitTime--;
                if (waitTime <= 0)
                {
                    OnClickBtnCancel();
                }
            }
        }
    }
}
