/*
 * Map popup in which each child of spotContent is a spot button whose name holds a map id after
 * its first underscore. SetUI shows only unlocked spots, with tooltips, and parks the car on the
 * current one. Clicking another spot stores the new map id, moves and animates the car there,
 * sends events and locks every spot. It then closes the popup after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class PageMap : BaseScriptPopup
    {
        public Transform spotContent;
        public Transform car;
        protected override void Start()
        {
            base.Start();
            SetUI();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            for (int i = 0; i < spotContent.childCount; i++)
            {
                Button btn = spotContent.GetChild(i).GetComponent<Button>();
                // btn is declared inside the loop, so each lambda captures its own button rather
                // than the last one.
                btn.onClick.AddListener(()=> { OnClickBtnSpot(btn.transform); });                
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            for (int i = 0; i < spotContent.childCount; i++)
            {
                // Clears the listeners added in OnEnable, so enabling again leaves one per spot.
                spotContent.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        void OnClickBtnSpot(Transform spot)
        {           
            // A spot named Spot_3 gives map id 3; the name must contain an underscore followed by
            // a number.
            int mapId = int.Parse(spot.name.Split('_')[1]);
            Main.evtMgr.Send(EventType.OnClickSpot, null);
            Main.model.mapModel.curMapId = mapId;
            // The car is drawn offset by 20 right and 48 up from the spot, the same offset SetUI
            // uses.
            car.localPosition = new Vector3(spot.localPosition.x + 20, spot.localPosition.y + 48, 0);
            car.GetComponent<Animation>().Play();
            AudioManager.Instance.PlayAudio("sfx_car");
            Main.evtMgr.Send(EventType.OnSpotChange, null);
            // Invoke looks ChangeSpot up by its name string, so renaming that method stops the
            // popup from closing. The loop below disables every spot so no second one can be
            // picked during the 1.4 s wait.
            Invoke("ChangeSpot", 1.4f);
            for (int i = 0; i < spotContent.childCount; i++)
            {
                spotContent.GetChild(i).GetComponent<Button>().interactable = false;
            }
        }

        void ChangeSpot()
        {
            OnClickClose();
        }

        void SetUI()
        {
            for (int i = 0; i < spotContent.childCount; i++)
            {
                Transform spot = spotContent.GetChild(i);
                int mapId = int.Parse(spot.name.Split('_')[1]);

                // Unlocked spots show their name, description and caught fish and trash totals in
                // the tooltip; locked spots are hidden.
                if (Main.model.mapModel.unlockMap.ContainsKey(mapId))
                {
                    spot.gameObject.SetActive(true);
                    string a = Main.config.Fg_language.GetLanguageText("L_991109") + " " + Main.model.mapModel.unlockMap[mapId].totalFishesCaught + "\n" + Main.config.Fg_language.GetLanguageText("L_991110") + " " + Main.model.mapModel.unlockMap[mapId].totalTrashCaught;
                    spot.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText("L_" + mapId.ToString()), Main.config.Fg_language.GetLanguageText(Main.config.Fg_spot.GetValue(mapId).description) + "\n" , a);
                }
                else
                {
                    spot.gameObject.SetActive(false);
                }

                // The current spot cannot be clicked again, and the car is placed on it when the
                // popup opens.
                if (mapId == Main.model.mapModel.curMapId)
                {
                    car.localPosition = new Vector3(spot.localPosition.x + 20, spot.localPosition.y + 48, 0);
                    spot.GetComponent<Button>().interactable = false;                    
                }
                else
                {
                    spot.GetComponent<Button>().interactable = true;
                }
            }
        }
    }
}
