/*
 * Drives a tank decoration popup with five tabs: items, light, frame, sand and wall. Each tab
 * handler moves the highlight sprite onto its own button, disables that button, stores it in
 * curSelectBtn and calls SetUI. SetUI fills showDatas with boxed int ids from the backpack model's
 * holdings for that tab, sorts them and hands them to the ScrollViewList, which calls SetOneItem
 * for each row. A row click sends its id through OnClickItem to the matching Tank.Instance method,
 * which is also chosen by curSelectBtn. Listeners are added in OnEnable and removed in OnDisable,
 * so the two lists must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

namespace ProjectCode
{
    public class PageTankDecoration : BaseScriptPopup
    {
        public Button exit;
        public Button btnItems;
        public Button btnLight;
        public Button btnFrame;
        public Button btnSand;
        public Button btnWall;

        public ScrollViewList svl;

        [Header("Assets")]
        public Sprite selectBG;
        public Sprite noSelectBg;

        /// <summary>
        /// Holds the Transform of the active tab button. SetUI, SetOneItem and OnClickItem all
        /// branch on it by reference comparison, so it must be set before SetUI runs. It is null
        /// only before the first tab selection.
        /// </summary>
        Transform curSelectBtn;
        Transform item;

        /// <summary>
        /// Reused buffer of boxed int ids for the list. It is cleared at the start of each SetUI,
        /// so it holds only the latest tab's ids.
        /// </summary>
        List<object> showDatas = new List<object>();

        protected override void OnEnable()
        {
            base.OnEnable();
            btnItems.onClick.AddListener(OnClickBtnItems);
            btnFrame.onClick.AddListener(OnClickBtnFrame);
            btnLight.onClick.AddListener(OnClickBtnLight);
            btnSand.onClick.AddListener(OnClickBtnSand);
            btnWall.onClick.AddListener(OnClickBtnWall);
            exit.onClick.AddListener(OnClickExit);
            // The popup opens on the items tab every time. curSelectBtn survives a disable, so
            // this call also resets whichever tab was selected before.
            OnClickBtnItems();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Removing the same handlers that OnEnable added keeps a re-enabled popup from running
            // each handler twice per click.
            btnItems.onClick.RemoveListener(OnClickBtnItems);
            btnFrame.onClick.RemoveListener(OnClickBtnFrame);
            btnLight.onClick.RemoveListener(OnClickBtnLight);
            btnSand.onClick.RemoveListener(OnClickBtnSand);
            btnWall.onClick.RemoveListener(OnClickBtnWall);
            exit.onClick.RemoveListener(OnClickExit);
        }

        void OnClickExit()
        {
            Tank.Instance.ExitDecorMode();
        }

        void OnClickBtnItems()
        {
            // Restores the previous tab's normal sprite and re-enables its Button. This is skipped
            // only on the very first selection, when curSelectBtn is still null.
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<Button>().enabled = true;
            }

            btnItems.GetComponent<Image>().sprite = selectBG;
            curSelectBtn = btnItems.transform;
            // Disabling the selected tab's Button blocks repeat clicks on the tab already shown.
            // It is re-enabled when another tab is chosen.
            btnItems.enabled = false;

            SetUI();
        }


        /// <summary>
        /// Uses the same pattern as OnClickBtnItems; only the tab button differs.
        /// </summary>
        void OnClickBtnLight()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<Button>().enabled = true;
            }

            btnLight.GetComponent<Image>().sprite = selectBG;
            curSelectBtn = btnLight.transform;
            btnLight.enabled = false;

            SetUI();
        }

        void OnClickBtnFrame()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<Button>().enabled = true;
            }

            btnFrame.GetComponent<Image>().sprite = selectBG;
            curSelectBtn = btnFrame.transform;
            btnFrame.enabled = false;

            SetUI();
        }

        void OnClickBtnSand()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<Button>().enabled = true;
            }

            btnSand.GetComponent<Image>().sprite = selectBG;
            curSelectBtn = btnSand.transform;
            btnSand.enabled = false;

            SetUI();
        }


        void OnClickBtnWall()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<Button>().enabled = true;
            }

            btnWall.GetComponent<Image>().sprite = selectBG;
            curSelectBtn = btnWall.transform;
            btnWall.enabled = false;

            SetUI();
        }


        public void SetUI()
        {
            showDatas.Clear();

            if (curSelectBtn == btnItems.transform)
            {
                // The items tab reads the keys of itemHold, which maps an id to an owned count.
                // SetOneItem reads those counts later.
                foreach(int id in Main.model.backPackModel.tankDecHold.itemHold.Keys)
                {
                    showDatas.Add(id);
                }

                //检查dlc解锁的饰品
                if (DLCManager.HasDLC1())
                {
                    foreach(int id in DLCManager.DLC1_ORNAMENT)
                    {
                        // Ids for which DLCManager.IsOrnamentInTank returns true are skipped; the
                        // rest are added alongside the owned items.
                        if (!DLCManager.IsOrnamentInTank(id))
                        {
                            showDatas.Add(id);
                        }
                    }
                }

                // Ids above 17000 sort first, then ids sort ascending. For example, 5, 17002,
                // 17001 becomes 17001, 17002, 5.
                showDatas.Sort(SortDecor);
            }
            else if (curSelectBtn == btnFrame.transform)
            {
                foreach (int id in Main.model.backPackModel.tankDecHold.frameHold)
                {
                    showDatas.Add(id);
                }
                showDatas.Sort(SortDecor);
            }
            else if (curSelectBtn == btnLight.transform)
            {
                foreach (int id in Main.model.backPackModel.tankDecHold.lightHold)
                {
                    showDatas.Add(id);
                }

                // Lights use their own order instead of SortDecor; see SortLight.
                showDatas.Sort(SortLight);
            }
            else if (curSelectBtn == btnSand.transform)
            {
                foreach (int id in Main.model.backPackModel.tankDecHold.sandHold)
                {
                    showDatas.Add(id);
                }

                showDatas.Sort(SortDecor);
            }
            else if (curSelectBtn == btnWall.transform)
            {
                foreach (int id in Main.model.backPackModel.tankDecHold.wallHold)
                {
                    showDatas.Add(id);
                }
                showDatas.Sort(SortDecor);
            }

            // SetOneItem is passed as the row callback. If no branch matched, the list is handed
            // an empty collection.
            svl.SetData(SetOneItem, showDatas);
        }

        private void SetOneItem(Transform item, object data, int index)
        {
            // Each entry in showDatas is a boxed int, so this unboxing cast matches the stored
            // type.
            int id = (int)data;

            // Rebind resets the row's animator, so a row that is filled again starts from its
            // default animation state.
            item.GetComponent<Animator>().Rebind();

            if (curSelectBtn == btnItems.transform)
            {
                // Ids with no itemHold entry show a count of 1. This covers the DLC ornaments that
                // SetUI adds.
                item.Find("number").GetComponent<Text>().text = Main.model.backPackModel.tankDecHold.itemHold.TryGetValue(id, out int number) ? number.ToString() : "1";
                var img = item.Find("fish").GetComponent<Image>();
                string path = $"Assets/Images/Fishs/fish_{id.ToString()}.png";
                Main.utils.SetImage(img, path, false);
                item.Find("name").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + id.ToString());
                item.Find("Rarity").GetComponent<Image>().color = Color.white;
                item.Find("earnings").gameObject.SetActive(false);

                var btn = item.GetComponent<Button>();
                // Clearing earlier listeners stops a row that is filled again from also firing the
                // handler for the id it showed before.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    OnClickItem(id);
                });
            }
            else
            {
                item.Find("number").GetComponent<Text>().text = "";
                var img = item.Find("fish").GetComponent<Image>();
                string path = $"Assets/Images/Fishs/fish_{id.ToString()}.png";
                Main.utils.SetImage(img, path, false);

                // Id 1 is shown with an empty name.
                item.Find("name").GetComponent<Text>().text = id == 1? "": Main.config.Fg_language.GetLanguageText("L_" + id.ToString());

                // The id is checked against all four current tank settings, not just the active
                // tab's. Any match tints the rarity image and shows the earnings object.
                if (Tank.fishTankInfo.currentFrame == id ||
                    Tank.fishTankInfo.currentLight == id ||
                    Tank.fishTankInfo.currentSand == id ||
                    Tank.fishTankInfo.currentWall == id)
                {
                    item.Find("Rarity").GetComponent<Image>().color = new Color(0.7867925f, 1f, 0.9247918f);
                    item.Find("earnings").gameObject.SetActive(true);
                }
                else
                {
                    item.Find("Rarity").GetComponent<Image>().color = Color.white;
                    item.Find("earnings").gameObject.SetActive(false);
                }


                var btn = item.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    OnClickItem(id);
                });
            }

        }

        /// <summary>
        /// Routes a row click by the active tab: the items tab adds a new decoration, and the other
        /// tabs replace the tank's frame, light, sand or wall.
        /// </summary>
        void OnClickItem(int id)
        {
            if (curSelectBtn == btnItems.transform)
            {
                Tank.Instance.AddNewDecor(id);
            }
            else if (curSelectBtn == btnFrame.transform)
            {
                Tank.Instance.ChangeTankFrame(id);
            }
            else if (curSelectBtn == btnLight.transform)
            {
                Tank.Instance.ChangeTankLight(id);
            }
            else if (curSelectBtn == btnSand.transform)
            {
                Tank.Instance.ChangeTankSand(id);
            }
            else if (curSelectBtn == btnWall.transform)
            {
                Tank.Instance.ChangeTankWall(id);
            }
        }

        /// <summary>
        /// Comparison for List.Sort that puts ids above 17000 before ids below 17000 and otherwise
        /// orders ascending. For example, a=17001 and b=5 returns -1, so 17001 comes first; a=3 and
        /// b=5 also returns -1, by plain order.
        /// </summary>
        int SortDecor(object A, object B)
        {
            int a = (int)A;
            int b = (int)B;

            if (a > 17000 && b < 17000)
            {
                return -1;
            }
            if (a < 17000 && b > 17000)
            {
                return 1;
            }
            if (a < b)
            {
                return -1;
            }
            else if (a > b)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Ids up to 7310 come before larger ones. Within each group, odd ids go before even ones,
        /// then ids order ascending. For example, 7302, 7311, 7305 sorts to 7305, 7302, 7311.
        /// </summary>
        int SortLight(object A, object B)
        {
            int a = (int)A;
            int b = (int)B;

            if (a > 7310 && b <= 7310)
            {
                return 1;
            }

            if (b > 7310 && a <= 7310)
            {
                return -1;
            }

            // The parity check runs only when both ids fall on the same side of 7310. For example,
            // a=7305 and b=7302 returns -1, so the odd id comes first.
            if (a % 2 != 0 && b % 2 == 0)
            {
                return -1;
            }

            if (a % 2 == 0 && b % 2 != 0)
            {
                return 1;
            }

            if (a < b)
            {
                return -1;
            }
            else if (a > b)
            {
                return 1;
            }

            return 0;
        }

    }
}
