/*
 * Shows a simple confirm dialog. Init stores an event type and an optional message. Confirm hides
 * the dialog and broadcasts that event through Main.evtMgr, while cancel and back only hide it.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class LoginSettingConfirm : MonoBehaviour
    {
        public Button btnConfirm;
        public Button btnCancel;
        public Button btnBack;

        public Text infoText;

        private EventType eventType;

        public void Init(EventType _eventType, string _infoText)
        {
            eventType = _eventType;

            // An empty string keeps whatever text the prefab already shows.
            if(_infoText != "")
            {
                infoText.text = _infoText;
            }

        }

        private void OnEnable()
        {
            // btnConfirm is optional here. Listeners are added on enable and removed on disable,
            // so showing the dialog again never stacks handlers.
            if(btnConfirm != null)
            {
                btnConfirm.onClick.AddListener(OnClickBtnConfirm);
            }

            btnCancel.onClick.AddListener(OnCklickBtnCancel);
            btnBack.onClick.AddListener(OnCklickBtnCancel);
        }

        private void OnDisable()
        {
            if (btnConfirm != null)
            {
                btnConfirm.onClick.RemoveListener(OnClickBtnConfirm);
            }

            btnCancel.onClick.RemoveListener(OnCklickBtnCancel);
            btnBack.onClick.RemoveListener(OnCklickBtnCancel);
        }

        void OnClickBtnConfirm()
        {
            gameObject.SetActive(false);
            // EventType.None makes confirm simply close the dialog.
            if(eventType != EventType.None)
                Main.evtMgr.Send(eventType, null);
        }

        void OnCklickBtnCancel()
        {
            gameObject.SetActive(false);
        }
    }
}
