/*
 * Clears a fish's New mark once. The first pointer entry or click while the New child is active
 * sets isNew to false on the FishInfo or FishCataLogInfo given to SetBtnData, hides New, and fires
 * an optional Animator's Normal trigger.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectCode
{
    // On a fish's button in the basket or the catalogue: the pointer entering it or a click clears the fish's "New" mark.
    public class DiableNewSign : MonoBehaviour, IPointerEnterHandler
    {
        public enum NewSignDataType
        {
            FishInfo,
            FishCataLogInfo
        }

        private object data;
        private NewSignDataType dataType;

        public void SetBtnData(object _data, NewSignDataType _dataType)
        {
            data = _data;
            dataType = _dataType;
            Button btn = GetComponent<Button>();
            // Removing the listener before adding it keeps repeated SetBtnData calls from stacking
            // click listeners.
            btn.onClick.RemoveListener(ClearNewSign);
            btn.onClick.AddListener(ClearNewSign);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ClearNewSign();
        }

        private void ClearNewSign()
        {
            // Data is set to null after the first success, so later calls return here. The object
            // needs a child named New, because Find's result is used without a check.
            if (data == null || !transform.Find("New").gameObject.activeSelf)
            {
                return;
            }
            if (dataType == NewSignDataType.FishInfo)
            {
                ((FishInfo)data).isNew = false;
            }
            else
            {
                ((FishCataLogInfo)data).isNew = false;
            }
            data = null;
            transform.Find("New").gameObject.SetActive(false);
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Normal");
            }
        }
    }
}
