/*
 * Popup for the backpack model's auto-selling rules: which fish rarities, qualities and versions
 * to keep, plus treasure, rainbow-glitter and select-all flags and a master switch. OnEnable sets
 * each toggle from the saved collections and fields. It then adds listeners that edit those
 * collections and fields directly, so a change takes effect when it is clicked, with no separate
 * save step. Turning the master switch on or off also sends an event.
 */
using Framework;
using Page.Homepage;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class AutoSellingSetting : BaseScriptPopup
    {
        public List<Toggle> rarityList; // 普通  稀有  史诗
        public List<Toggle> qualityList; // 差  一般   好  优秀
        public List<Toggle> versionList; // 普通  闪亮  彩光闪闪
        public Toggle treasures;
        public Toggle rainbowGlitter;
        public Toggle applyToSelectAll;
        public Button btnTurnOn;
        public Button btnTurnOff;

        protected override void OnEnable()
        {
            base.OnEnable();
            for (int i = 0; i < rarityList.Count; i++)
            {
                // Each listener needs its own copy of the loop index. Capturing i itself would
                // share one variable, which holds rarityList.Count by the time any toggle fires.
                int index = i;
                // Rarity values are 1-based: toggle 0 stands for rarity 1, and a toggle starts on
                // when its rarity is in the retained list.
                if (Main.model.backPackModel.autoSellingSetting.retainedRarities.Contains(i + 1))
                {
                    rarityList[i].isOn = true;
                }
                else
                {
                    rarityList[i].isOn = false;
                }
                // The lambda adds 1 again so the handler receives the stored rarity value, not the
                // list position.
                rarityList[i].onValueChanged.AddListener((bool isOn) => { OnClickRarity(index + 1, isOn); });
            }

            for (int i = 0; i < qualityList.Count; i++)
            {
                int index = i;
                // Quality, unlike rarity, is stored 0-based, so toggle i stands for quality i.
                if (Main.model.backPackModel.autoSellingSetting.retainedQualities.Contains(i))
                {
                    qualityList[i].isOn = true;
                }
                else
                {
                    qualityList[i].isOn = false;
                }
                qualityList[i].onValueChanged.AddListener((bool isOn) => { OnClickQuality(index, isOn); });
            }

            // Each FishVersion value is used as an index into versionList by its integer value, so
            // versionList must have an entry for every enum value or this loop throws.
            foreach (FishVersion item in System.Enum.GetValues(typeof(FishVersion)))
            {
                if (Main.model.backPackModel.autoSellingSetting.retainedVersions.Contains(item))
                {
                    versionList[(int)item].isOn = true;
                }
                else
                {
                    versionList[(int)item].isOn = false;
                }
            }

            versionList[0].onValueChanged.AddListener((bool isOn) => { OnClickVersion(FishVersion.Normal, isOn); });
            versionList[1].onValueChanged.AddListener((bool isOn) => { OnClickVersion(FishVersion.Glitter, isOn); });

            treasures.isOn = Main.model.backPackModel.autoSellingSetting.retainedTreasures;
            treasures.onValueChanged.AddListener(OnClickTreasures);
            rainbowGlitter.isOn = Main.model.backPackModel.autoSellingSetting.retainedRainbowGlitter;
            rainbowGlitter.onValueChanged.AddListener(OnClickRainbowGlitter);
            applyToSelectAll.isOn = Main.model.backPackModel.autoSellingSetting.applyingToSelectAll;
            applyToSelectAll.onValueChanged.AddListener(OnClickApplyToSelectAll);
            // The visible button shows the current master state, as in the auto-purchase popup.
            if (Main.model.backPackModel.autoSellingSetting.isOn)
            {
                btnTurnOn.gameObject.SetActive(true);
                btnTurnOff.gameObject.SetActive(false);
            }
            else
            {
                btnTurnOn.gameObject.SetActive(false);
                btnTurnOff.gameObject.SetActive(true);
            }
            // Clicking the visible button switches to the other state, so each button is wired to
            // the opposite handler.
            btnTurnOn.onClick.AddListener(OnClickBtnTurnOff);
            btnTurnOff.onClick.AddListener(OnClickBtnTurnOn);
        }

        /// <summary>
        /// Checking a rarity adds it to the retained list. Unchecking removes it, but only after
        /// Contains confirms it is present.
        /// </summary>
        private void OnClickRarity(int rarity, bool isOn)
        {
            if (isOn)
            {
                Main.model.backPackModel.autoSellingSetting.retainedRarities.Add(rarity);
            }
            else
            {
                if (Main.model.backPackModel.autoSellingSetting.retainedRarities.Contains(rarity))
                {
                    Main.model.backPackModel.autoSellingSetting.retainedRarities.Remove(rarity);
                }
            }
        }

        /// <summary>
        /// Same add/remove pattern as OnClickRarity, applied to the 0-based quality values.
        /// </summary>
        private void OnClickQuality(int quality, bool isOn)
        {
            if (isOn)
            {
                Main.model.backPackModel.autoSellingSetting.retainedQualities.Add(quality);
            }
            else
            {
                if (Main.model.backPackModel.autoSellingSetting.retainedQualities.Contains(quality))
                {
                    Main.model.backPackModel.autoSellingSetting.retainedQualities.Remove(quality);
                }
            }
        }

        /// <summary>
        /// Same add/remove pattern as OnClickRarity, applied to the retained fish versions.
        /// </summary>
        private void OnClickVersion(FishVersion fishVersion, bool isOn)
        {
            if (isOn)
            {
                Main.model.backPackModel.autoSellingSetting.retainedVersions.Add(fishVersion);
            }
            else
            {
                if (Main.model.backPackModel.autoSellingSetting.retainedVersions.Contains(fishVersion))
                {
                    Main.model.backPackModel.autoSellingSetting.retainedVersions.Remove(fishVersion);
                }
            }
        }

        private void OnClickTreasures(bool isOn)
        {
            Main.model.backPackModel.autoSellingSetting.retainedTreasures = isOn;
        }

        private void OnClickRainbowGlitter(bool isOn)
        {
            Main.model.backPackModel.autoSellingSetting.retainedRainbowGlitter = isOn;
        }

        /// <summary>
        /// Sets the master switch on, shows the on button with its animation and sends
        /// OnAutoSellingOn; OnClickBtnTurnOff does the same for the off state.
        /// </summary>
        private void OnClickBtnTurnOn()
        {
            btnTurnOn.gameObject.SetActive(true);
            btnTurnOff.gameObject.SetActive(false);
            btnTurnOn.GetComponent<Animation>().Play();
            Main.model.backPackModel.autoSellingSetting.isOn = true;
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOn, null);
        }

        private void OnClickBtnTurnOff()
        {
            btnTurnOn.gameObject.SetActive(false);
            btnTurnOff.gameObject.SetActive(true);
            btnTurnOff.GetComponent<Animation>().Play();
            Main.model.backPackModel.autoSellingSetting.isOn = false;
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOff, null);
        }

        private void OnClickApplyToSelectAll(bool isOn)
        {
            Main.model.backPackModel.autoSellingSetting.applyingToSelectAll = isOn;
        }
    }
}
