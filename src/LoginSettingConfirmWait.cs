/*
 * Shows a timed confirm dialog. Init starts a one-second countdown. Cancel, back, or the countdown
 * reaching zero each send OnSecondaryConfirmWindowed and hide the window. Confirm hides it without
 * sending anything. Hiding the GameObject stops the countdown coroutine.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class LoginSettingConfirmWait : MonoBehaviour
    {
        public Button btnConfirm;
        public Button btnCancel;
        public Button btnBack;

        public Text confirmText;

        WaitForSeconds waitForSeconds = new WaitForSeconds(1);
        private EventType eventType;
        private int waitTime;

        public void Init()
        {
            eventType = EventType.OnSecondaryConfirmWindowed;
            StartCoroutine(recoverCountDown());
        }

        private void OnEnable()
        {
            btnConfirm.onClick.AddListener(OnClickBtnConfirm);
            btnCancel.onClick.AddListener(OnCklickBtnCancel);
            btnBack.onClick.AddListener(OnCklickBtnCancel);

            // Reset on every enable, so a reopened window counts down from 15 again.
            waitTime = 15;
        }

        private void OnDisable()
        {
            btnConfirm.onClick.RemoveListener(OnClickBtnConfirm);
            btnCancel.onClick.RemoveListener(OnCklickBtnCancel);
            btnBack.onClick.RemoveListener(OnCklickBtnCancel);
        }

        void OnClickBtnConfirm()
        {
            gameObject.SetActive(false);
        }

        void OnCklickBtnCancel()
        {
            Main.evtMgr.Send(eventType, null);
            gameObject.SetActive(false);
        }

        private IEnumerator recoverCountDown()
        {
            while (true)
            {
                // Shows the localized text with the remaining seconds, e.g. "( 15 )", then
                // decrements once per second. After the display reaches "( 1 )", the next tick
                // hits 0 and runs the cancel path, about 15 seconds in total.
                confirmText.text = Main.config.Fg_language.GetLanguageText("L_990404") + string.Format("( {0} )", waitTime);
                yield return waitForSeconds;
                waitTime--;
                if (waitTime <= 0)
                {
                    OnCklickBtnCancel();
                }
            }
        }
    }
}
