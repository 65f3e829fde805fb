/*
 * Builds the shop popup from the commodity config, filtered by the merchant level, with an item
 * tab (bait and props) and a decor tab (cat decor and fish tank decor). OnEnable caches the
 * merchant info, subscribes to the model events, wires the tab buttons, opens the item tab and
 * starts a once-per-second countdown coroutine, and OnDisable undoes each of these steps. Each tab
 * rebuild picks its entries, sorts them with SortItem and fills reusable rows under a content
 * transform whose first child is a template, with SetItem setting price, icon, stock and lock
 * state. The decor tab adds a pseudo-random pick of stocked fish decor seeded by the current UTC
 * hour. Entries are shown or hidden according to the shared banRefreshItem set, which
 * CheckInfoItemRefresh updates from the player's fish collection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class PageShop : BaseScriptPopup
    {
        public Image slider;
        public Text exp;
        public Text lv;
        public Transform baitContent;
        public Transform propContent;
        public Transform catDecContent;
        public Transform tankDecContent;
        public Text refreshCountDown;
        public GameObject itemObject;
        public GameObject decorObject;
        public Button btnItem;
        public Button btnDec;
        public Button autoPurchasingOn;
        public Button autoPurchasingOff;

        [Header("Assets")] 
        public Sprite selectBG;
        public Sprite noSelectBg;

        public Material lockMaterial;

        /// <summary>
        /// Holds the transform of the selected tab button; SetUI compares it with btnItem and
        /// btnDec to choose which tab to rebuild, and it stays null until the first OnClickBtnItem
        /// in OnEnable.
        /// </summary>
        private Transform curSelectBtn;
        private BusinessmanInfo businessmanInfo;
        /// <summary>
        /// Keeps the exact enumerator passed to StartCoroutine so that OnDisable can stop that same
        /// instance.
        /// </summary>
        private IEnumerator refreshCountDownIE;

        /// <summary>
        /// Cleared and refilled by GetCurrentRandomDecor on every decor tab rebuild.
        /// </summary>
        private List<Fg_commodity> randomDecorList = new List<Fg_commodity>();
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Cached for SetShopLv and GetCurrentRandomDecor; the other methods read the level
            // through the model directly each time.
            businessmanInfo = Main.model.backPackModel.businessmanInfo;

            // An OnRefreshPageShop event rebuilds whichever tab is currently selected.
            Main.evtMgr.On(EventType.OnRefreshPageShop, OnRecvMoneyChange, this);
            Main.evtMgr.On(EventType.OnAutoPurchasingOn, OnRecvAutoPurchasingOn, this);
            Main.evtMgr.On(EventType.OnAutoPurchasingOff, OnRecvAutoPurchasingOff, this);
            
            // These listeners are added on every enable and removed in OnDisable, so enabling the
            // popup again does not stack duplicate handlers.
            btnItem.onClick.AddListener(OnClickBtnItem);
            btnDec.onClick.AddListener(OnClickBtnDecor);
            autoPurchasingOn.onClick.AddListener(OpenAutoPurchasingSetting);
            autoPurchasingOff.onClick.AddListener(OpenAutoPurchasingSetting);

            SetShopLv();
            // Selecting the item tab also builds it; if curSelectBtn still points to the decor tab
            // from an earlier enable, that button is returned to its unselected look first.
            OnClickBtnItem();
            refreshCountDownIE = RefreshCountDownIE();
            StartCoroutine(refreshCountDownIE);

            // If propHold has no 6030 key, both auto-purchasing buttons are hidden and the method
            // returns early; otherwise exactly one of them is shown to match the saved setting.
            if (!Main.model.backPackModel.propHold.ContainsKey(6030))
            {
                autoPurchasingOn.gameObject.SetActive(false);
                autoPurchasingOff.gameObject.SetActive(false);
                return;
            }
            
            if (Main.model.backPackModel.autoPurchasingSetting.isOn)
            {
                // The handlers ignore their argument, so passing null is enough to apply the saved
                // state.
                OnRecvAutoPurchasingOn(null);
            }
            else
            {
                OnRecvAutoPurchasingOff(null);
            }
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            
            Main.evtMgr.Off(EventType.OnRefreshPageShop, OnRecvMoneyChange, this);
            Main.evtMgr.Off(EventType.OnAutoPurchasingOn, OnRecvAutoPurchasingOn, this);
            Main.evtMgr.Off(EventType.OnAutoPurchasingOff, OnRecvAutoPurchasingOff, this);
            
            btnItem.onClick.RemoveListener(OnClickBtnItem);
            btnDec.onClick.RemoveListener(OnClickBtnDecor);
            autoPurchasingOn.onClick.RemoveListener(OpenAutoPurchasingSetting);
            autoPurchasingOff.onClick.RemoveListener(OpenAutoPurchasingSetting);

            // The coroutine is created again on the next enable, so the countdown then re-reads
            // lastShopRefreshTime.
            StopCoroutine(refreshCountDownIE);
        }

        /// <summary>
        /// Moves the previous tab back to x = 528 with the unselected sprite and re-enables it,
        /// then shifts this tab to x = 543 and disables its Button so clicking it again does
        /// nothing. Finally it shows the item root, hides the decor root and rebuilds.
        /// </summary>
        private void OnClickBtnItem()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(528, curSelectBtn.GetComponent<RectTransform>().anchoredPosition.y);
                curSelectBtn.GetComponent<Button>().enabled = true;
            }
            
            btnItem.GetComponent<Image>().sprite = selectBG;
            btnItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(543, btnItem.GetComponent<RectTransform>().anchoredPosition.y);
            curSelectBtn = btnItem.transform;
            btnItem.enabled = false;
            itemObject.SetActive(true);
            decorObject.SetActive(false);
            SetUI();
        }

        /// <summary>
        /// Mirror of OnClickBtnItem for the decor tab.
        /// </summary>
        private void OnClickBtnDecor()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(528, curSelectBtn.GetComponent<RectTransform>().anchoredPosition.y);
                curSelectBtn.GetComponent<Button>().enabled = true;
            }
            btnDec.GetComponent<Image>().sprite = selectBG;
            btnDec.GetComponent<RectTransform>().anchoredPosition = new Vector2(543, btnDec.GetComponent<RectTransform>().anchoredPosition.y);
            curSelectBtn = btnDec.transform;
            btnDec.enabled = false;
            itemObject.SetActive(false);
            decorObject.SetActive(true);
            SetUI();
        }

        /// <summary>
        /// Subscribed to OnRefreshPageShop; it rebuilds the current tab and makes no use of the
        /// event data.
        /// </summary>
        private void OnRecvMoneyChange(object[] data)
        {
            SetUI();
        }

        /// <summary>
        /// If curSelectBtn matches neither tab button, nothing is rebuilt.
        /// </summary>
        private void SetUI()
        {
            if (curSelectBtn == btnItem.transform)
            {
                SetShopShow();
            }
            else if (curSelectBtn == btnDec.transform)
            {
                SetDecorShow();
            }
        }

        /// <summary>
        /// Scans every commodity config entry. An entry is kept if its condition is at most level +
        /// 1, and an entry exactly one level ahead appears only as a locked preview when its
        /// discount is 0. For example, at level 4, condition 5 with discount 0 is shown locked,
        /// condition 5 with a nonzero discount is skipped, and condition 6 is skipped.
        /// </summary>
        private void SetShopShow()
        {
            List<Fg_commodity> baitList = new List<Fg_commodity>();
            List<Fg_commodity> propList = new List<Fg_commodity>();
            for (int i = 0; i < Main.config.Fg_commodity.list.Count; i++)
            {
                Fg_commodity commodityCfg = Main.config.Fg_commodity.list[i];
                if (commodityCfg.condition <= Main.model.backPackModel.businessmanInfo.level + 1)
                {
                    if (commodityCfg.condition == Main.model.backPackModel.businessmanInfo.level + 1)
                    {
                        if (commodityCfg.discount != 0)
                        {
                            continue;
                        }
                    }

                    // Entries in DLC group 2 are dropped unless DLC2 is owned.
                    if (commodityCfg.dlc_group == 2 && !DLCManager.HasDLC2())
                    {
                        continue;
                    }

                    // The entry is dropped if any prerequisite id is missing from banRefreshItem,
                    // so it shows only once every prerequisite is in that set. An empty
                    // prerequisite array never drops it.
                    bool ban = false;
                    for (int j = 0; j < commodityCfg.prerequisite.Length; j++)
                    {
                        int itemId = commodityCfg.prerequisite[j];
                        if (!Main.model.backPackModel.banRefreshItem.Contains(itemId))
                        {
                            ban = true;
                        }
                    }
                    if (ban)
                    {
                        continue;
                    }

                    if (commodityCfg.type == 1)
                    {
                        baitList.Add(commodityCfg);
                    }
                    else if (commodityCfg.type == 2)
                    {
                        propList.Add(commodityCfg);
                    }

                    // Runs after the entry has been added, so any change it makes to
                    // banRefreshItem affects the prerequisite checks of later entries, the sort
                    // and the row state set in SetItem. It returns at once for anything other than
                    // type 2.
                    CheckInfoItemRefresh(commodityCfg);
                }
            }

            // Bait is not sorted and keeps the config order.
            propList.Sort(SortItem);
            SetBait(baitList);
            SetProp(propList);
            // Forces an immediate layout pass on the parent of the content, so row sizes update in
            // the same frame the rows change.
            LayoutRebuilder.ForceRebuildLayoutImmediate(baitContent.parent.GetComponent<RectTransform>());
        }

        /// <summary>
        /// The random fish decor goes into the tank list first, followed by type 4 entries with
        /// stock &lt;= 0. Every type 3 entry within the level window goes into the cat list. No DLC
        /// or prerequisite filter is applied on this tab.
        /// </summary>
        private void SetDecorShow()
        {
            GetCurrentRandomDecor();
            
            List<Fg_commodity> catDecList = new List<Fg_commodity>();
            List<Fg_commodity> tankDecList = new List<Fg_commodity>();
            foreach (Fg_commodity commodityCfg in randomDecorList)
            {
                tankDecList.Add(commodityCfg);
            }
            
            for (int i = 0; i < Main.config.Fg_commodity.list.Count; i++)
            {
                Fg_commodity commodityCfg = Main.config.Fg_commodity.list[i];
                
                if (commodityCfg.condition <= Main.model.backPackModel.businessmanInfo.level + 1)
                {
                    if (commodityCfg.condition == Main.model.backPackModel.businessmanInfo.level + 1)
                    {
                        if (commodityCfg.discount != 0)
                        {
                            continue;
                        }
                    }
                    
                    if (commodityCfg.type == 3)
                    {
                        catDecList.Add(commodityCfg);
                    }
                    else if (commodityCfg.type == 4)
                    {
                        if (commodityCfg.stock <= 0)
                        {
                            tankDecList.Add(commodityCfg);
                        }
                    }
                }
            }

            catDecList.Sort(SortItem);
            // Sorting mixes the random picks with the other tank entries, so the order in which
            // they were picked does not survive.
            tankDecList.Sort(SortItem);
            SetCatDec(catDecList);
            SetTankDec(tankDecList);
            LayoutRebuilder.ForceRebuildLayoutImmediate(catDecContent.parent.GetComponent<RectTransform>());
        }

        private void GetCurrentRandomDecor()
        {
            randomDecorList.Clear();
            // Integer division: level 0 gives 1/2 + 3 = 3, level 1 gives 4, and level 5 gives 6.
            int randomCount = (businessmanInfo.level + 1) / 2 + 3;
            List<Fg_commodity> decorList = new List<Fg_commodity>();
            for (int i = 0; i < Main.config.Fg_commodity.list.Count; i++)
            {
                Fg_commodity commodityCfg = Main.config.Fg_commodity.list[i];
                // The pool holds only type 4 entries with positive stock and condition <= level;
                // the one-level-ahead preview rule does not apply here.
                if (commodityCfg.type != 4)
                {
                    continue;
                }

                if (commodityCfg.stock <= 0)
                {
                    continue;
                }

                if (commodityCfg.condition > businessmanInfo.level)
                {
                    continue;
                }
                
                decorList.Add(commodityCfg);
            }

            var time = System.DateTime.UtcNow;
            // Month * 100000000 + day * 1000000 + hour * 10000 stays below int.MaxValue (the
            // largest is 1231230000). For example, 5 March at 14:xx UTC gives 305140000. The seed
            // is fixed for a whole UTC hour and leaves out the year, so the pick is the same all
            // hour and changes when the hour changes.
            var seed = time.Month * 100000000 + time.Day * 1000000 + time.Hour * 10000;
            
            System.Random rand = new System.Random((int) seed);
            var hash = new HashSet<int>();
            int hugeCount = 0;
            // With randomCount <= 3, it draws distinct pool indexes until it has min(randomCount,
            // pool size); an empty pool draws nothing.
            if (randomCount <= 3)
            {
                while (hash.Count < Mathf.Min(randomCount, decorList.Count))
                {
                    hash.Add(rand.Next(0, decorList.Count));
                }
            }
            else
            {
                //前14个最多选一个，可选的不够时选完为止
                while (hash.Count < Mathf.Min(randomCount, Mathf.Min(decorList.Count, 1) + Mathf.Max(decorList.Count - 14, 0)))
                {
                    // Worked target: a pool of 20 with randomCount 6 gives min(6, 1 + 6) = 6,
                    // while a pool of 10 gives min(randomCount, 1 + 0) = 1, a single pick.
                    int randomIndex = rand.Next(0, decorList.Count);
                    // The first draw below 14 is added, and every later draw below 14 is rejected
                    // because hugeCount passes 1.
                    if(randomIndex < 14)
                    {
                        hugeCount++;
                        if(hugeCount > 1)
                        {
                            continue;
                        }
                    }
                    hash.Add(randomIndex);
                }
            }

            foreach (int i in hash)
            {
                randomDecorList.Add(decorList[i]);
            }
            
            // The last pool entry is always added if it was not drawn, so the list can hold one
            // more than the target; with a pool of 20 and target 6, that is 7 entries when index
            // 19 was not picked.
            if(decorList.Count > 0 && !hash.Contains(decorList.Count - 1))
            {
                randomDecorList.Add(decorList[decorList.Count - 1]);
            }
        }

        /// <summary>
        /// Child 0 is the template and is never filled. Entry i goes into child i + 1, and a clone
        /// of child 0 is parented here when that child does not exist yet. Rows after the last used
        /// one are hidden: with 5 children and 2 entries, children 1 and 2 are filled and 3 and 4
        /// are hidden.
        /// </summary>
        private void SetBait(List<Fg_commodity> baitList)
        {
            for (int i = 0; i < baitList.Count; i++)
            {
                Transform item;
                if (baitContent.childCount > i + 1)
                {
                    item = baitContent.GetChild(i + 1);
                }
                else
                {
                    item = Object.Instantiate(baitContent.GetChild(0)).transform;
                    item.SetParent(baitContent, false);
                }
                
                SetItem(item, baitList[i]);
            }

            if (baitContent.childCount > baitList.Count)
            {
                for (int i = baitList.Count + 1; i < baitContent.childCount; i++)
                {
                    baitContent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same row-reuse pattern as SetBait, applied to propContent.
        /// </summary>
        private void SetProp(List<Fg_commodity> propList)
        {
            for (int i = 0; i < propList.Count; i++)
            {
                Transform item;
                if (propContent.childCount > i + 1)
                {
                    item = propContent.GetChild(i + 1);
                }
                else
                {
                    item = Object.Instantiate(propContent.GetChild(0)).transform;
                    item.SetParent(propContent, false);
                }
                
                SetItem(item, propList[i]);
            }
            
            if (propContent.childCount > propList.Count)
            {
                for (int i = propList.Count + 1; i < propContent.childCount; i++)
                {
                    propContent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Same row-reuse pattern as SetBait, applied to catDecContent.
        /// </summary>
        private void SetCatDec(List<Fg_commodity> catDecList)
        {
            for (int i = 0; i < catDecList.Count; i++)
            {
                Transform item;
                if (catDecContent.childCount > i + 1)
                {
                    item = catDecContent.GetChild(i + 1);
                }
                else
                {
                    item = Object.Instantiate(catDecContent.GetChild(0)).transform;
                    item.SetParent(catDecContent, false);
                }
                
                SetItem(item, catDecList[i]);
            }

            if (catDecContent.childCount > catDecList.Count)
            {
                for (int i = catDecList.Count + 1; i < catDecContent.childCount; i++)
                {
                    catDecContent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Same row-reuse pattern as SetBait, applied to tankDecContent.
        /// </summary>
        private void SetTankDec(List<Fg_commodity> tankDecList)
        {
            for (int i = 0; i < tankDecList.Count; i++)
            {
                Transform item;
                if (tankDecContent.childCount > i + 1)
                {
                    item = tankDecContent.GetChild(i + 1);
                }
                else
                {
                    item = Object.Instantiate(tankDecContent.GetChild(0)).transform;
                    item.SetParent(tankDecContent, false);
                }
                
                SetItem(item, tankDecList[i]);
            }

            if (tankDecContent.childCount > tankDecList.Count)
            {
                for (int i = tankDecList.Count + 1; i < tankDecContent.childCount; i++)
                {
                    tankDecContent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills one reused row. Every visual state is set in both directions, because the row may
        /// keep values from the commodity it showed before.
        /// </summary>
        private void SetItem(Transform item, Fg_commodity commodityCfg)
        {
            item.gameObject.SetActive(true);
            item.Find("Text (Legacy) (4)").GetComponent<Text>().text = 
                Main.config.Fg_language.GetLanguageText(commodityCfg.name);
            Text priceText = item.Find("price/Text (Legacy) (2)").GetComponent<Text>();
            priceText.text = commodityCfg.price.ToString();

            // The price turns red when it is above the current gold.
            if (commodityCfg.price > Main.model.backPackModel.goldCoin) // 金币是否足够
            {
                priceText.color = Consts.Instance().RED_TEXT_COLOR;
            }
            else
            {
                priceText.color = Consts.Instance().WHITE_TEXT_COLOR;
            }

            Image itemImage = item.Find("fish").GetComponent<Image>(); 
            
            string path;
            if (commodityCfg.type == 4) // 装饰是鱼
            {
                path = "Assets/Images/Fishs/fish_" + commodityCfg.item_id + ".png";
            }
            else
            {
                path = "Assets/Images/Items/item_" + commodityCfg.item_id + ".png";
            }
            
            Main.utils.SetImage(itemImage, path, false);

            Button btn = item.GetComponent<Button>();
            // Rows are reused, so without this each rebuild would add one more handler to the same
            // button.
            btn.onClick.RemoveAllListeners(); // 移除所有按钮点击事件
            // The lambda captures this row and this config, so a click opens the purchase for the
            // commodity shown at the last rebuild.
            btn.onClick.AddListener(() => OnClickItem(item, commodityCfg)); // 绑定按钮点击事件
            
            Text currentCount = item.Find("Text (Legacy) (3)").GetComponent<Text>();
            GameObject soldOutImage = item.Find("SoldOut").gameObject;

            // Any stock other than 0 or -1 is treated as limited. The count shown comes from
            // propShopStock by commodity id, or from the config stock if no value is saved, and a
            // commodity in banRefreshItem shows 0. For example, config stock 5 with a saved 2
            // shows "2", while a saved 0 shows sold out and disables the button.
            if (commodityCfg.stock != 0 && commodityCfg.stock != -1)
            {
                currentCount.gameObject.SetActive(true);
                int currentStock;
                if (Main.model.backPackModel.propShopStock.TryGetValue(commodityCfg.id, out int savedStock))
                {
                    currentStock = savedStock;
                }
                else
                {
                    currentStock = commodityCfg.stock;
                }

                if (Main.model.backPackModel.banRefreshItem.Contains(commodityCfg.id))
                {
                    currentStock = 0;
                }
                
                currentCount.text = currentStock.ToString();

                if (currentStock == 0) // 已售空
                {
                    soldOutImage.SetActive(true);
                    btn.interactable = false;
                }
                else
                {
                    soldOutImage.SetActive(false);
                    btn.interactable = true;
                }
            }
            else
            {
                // For stock 0 or -1 the count is hidden. Stock 0 shows as sold out only when the
                // commodity is in banRefreshItem, and stock -1 stays purchasable.
                currentCount.gameObject.SetActive(false);
                if (commodityCfg.stock == 0)
                {
                    if (Main.model.backPackModel.banRefreshItem.Contains(commodityCfg.id))
                    {
                        soldOutImage.SetActive(true);
                        btn.interactable = false;
                    }
                    else
                    {
                        soldOutImage.SetActive(false);
                        btn.interactable = true;
                    }
                }
                else
                {
                    soldOutImage.SetActive(false);
                    btn.interactable = true;
                }
            }

            // Runs after the stock block, so a locked preview overrides the interactable state set
            // there and replaces the price with the localized label.
            if (commodityCfg.condition == Main.model.backPackModel.businessmanInfo.level + 1) // 距离解锁还差一级
            {
                priceText.text = Main.config.Fg_language.GetLanguageText("L_990508");
                priceText.color = Consts.Instance().WHITE_TEXT_COLOR;
                item.Find("price/icon").gameObject.SetActive(false);
                item.GetComponent<Animator>().enabled = false;
                itemImage.material = lockMaterial;
                itemImage.color = Main.consts.RARE_COLOR_TEXT_DARK_1;
                currentCount.text = "";
                btn.interactable = false;
            }
            else
            {
                // Clears the lock material and tint left by an earlier locked entry that used this
                // reused row.
                itemImage.color = Color.white;
                item.Find("price/icon").gameObject.SetActive(true);
                itemImage.material = null;
            }
            
            // Only the remaining types, which are props on these tabs, get tooltip text.
            if (commodityCfg.type == 1 || // 诱饵
                commodityCfg.type == 3 || // 装饰
                commodityCfg.type == 4 // 装饰：鱼
                )
            {
                return;
            }
            
            item.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(commodityCfg.name),
                Main.config.Fg_language.GetLanguageText(commodityCfg.description));
        }

        /// <summary>
        /// Clicking without enough gold does nothing; otherwise the purchase popup opens with the
        /// config entry.
        /// </summary>
        private void OnClickItem(Transform item, Fg_commodity commodityCfg)
        {
            if (commodityCfg.price > Main.model.backPackModel.goldCoin) // 金币是否足够
            {
                return;
            }

            Main.popMgr.OpenPopup(Main.prefabPaths.PageBuy, commodityCfg);
        }

        /// <summary>
        /// Set only from OnEnable, so OnRefreshPageShop events do not update the shown level.
        /// </summary>
        private void SetShopLv()
        {
            lv.text = businessmanInfo.level.ToString();
        }

        /// <summary>
        /// Rounds the current UTC time down to the hour. When that value differs from
        /// lastShopRefreshTime, it stores the new value and clears propShopStock, so SetItem falls
        /// back to config stock.
        /// </summary>
        private void CheckShopRefresh()
        {
            var time = System.DateTime.UtcNow;
            var refreshTime = new System.DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0); //整点刷新
            long refreshTimeLong = Main.dateMgr.GetTimeLong(refreshTime);
            
            if (refreshTimeLong != Main.model.backPackModel.lastShopRefreshTime)
            {
                Main.model.backPackModel.lastShopRefreshTime = refreshTimeLong;
                Main.model.backPackModel.propShopStock.Clear();
            }
        }

        /// <summary>
        /// The value of lastShopRefreshTime is captured once, when the coroutine starts.
        /// </summary>
        private IEnumerator RefreshCountDownIE()
        {
            var waitTime = new WaitForSeconds(1);
            long lastRefreshTime = Main.model.backPackModel.lastShopRefreshTime;
            while (true)
            {
                // Both times are divided by 1000 before subtraction and the result is taken from
                // 3600; a difference of 600 gives 3000.
                int sec = (int)(3600 - ((Main.dateMgr.Now() / 1000) - (lastRefreshTime / 1000)));
                // Once the hour has run out, the display shows 3599 and the reference time is
                // re-read from the model. If the model value has not changed, the next tick is
                // negative again and shows 59:59 again.
                if (sec < 0)
                {
                    sec = 3599;
                    lastRefreshTime = Main.model.backPackModel.lastShopRefreshTime;
                }

                // Splits the seconds into two-digit minutes and seconds: 3000 becomes "50:00" and
                // 65 becomes "01:05".
                int min = Mathf.CeilToInt(sec) / 60;
                int newSec = Mathf.CeilToInt(sec) % 60;
                
                string minStr = min > 9 ? min.ToString() : "0" + min.ToString();
                string secStr = newSec > 9 ? newSec.ToString() : "0" + newSec.ToString(); 
                refreshCountDown.text = minStr + ":" + secStr;
                
                yield return waitTime;
            }
        }
        
        /// <summary>
        /// 检查道具是否停止刷新：对应钓点的高品质鱼全部捕获后，道具不再刷新
        /// </summary>
        private void CheckInfoItemRefresh(Fg_commodity commodityCfg)
        {
            // Only type 2 commodities whose item has function 3 are examined, with the spot taken
            // from the item's first parameter.
            if (commodityCfg.type != 2)
            {
                return;
            }
            
            Fg_item itemCfg = Main.config.Fg_item.GetValue(commodityCfg.item_id);
            if (itemCfg.function == 3)
            {
                // Scans non-hidden fish in config order and stops at the first fish past the
                // spot's range, so fish listed after it are never checked. It returns without
                // banning on the first uncollected qualifying fish, and bans once the range ends
                // or the list is exhausted.
                if (!Main.model.backPackModel.banRefreshItem.Contains(commodityCfg.id))
                {
                    int spot = itemCfg.parameter[0];
                    var fishList = Main.config.Fg_fish.list;
                    for (int i = 0; i < fishList.Count; i++)
                    {
                        if (fishList[i].hidden == 1)
                        {
                            continue;
                        }
                        
                        // For spot 1, ids above 13000 and up to 14000 qualify, and the scan ends
                        // at the first id above 14000.
                        if (spot == 1)
                        {
                            if (fishList[i].id > 14000)
                            {
                                Main.model.backPackModel.banRefreshItem.Add(commodityCfg.id);
                                return;
                            }
                            if (fishList[i].id > 13000 && !Main.model.playerModel.collection.ContainsKey(fishList[i].id))
                            {
                                return;
                            }
                        }
                        else
                        {
                            // For other spots, the scan ends at the first fish from a higher spot
                            // or with an id above 13000. A qualifying fish is one from the same
                            // spot with rare >= 3.
                            if (fishList[i].spot > spot || fishList[i].id > 13000)
                            {
                                Main.model.backPackModel.banRefreshItem.Add(commodityCfg.id);
                                return;
                            }

                            if (fishList[i].spot == spot && fishList[i].rare >= 3 && !Main.model.playerModel.collection.ContainsKey(fishList[i].id))
                            {
                                return;
                            }
                        }
                    }

                    Main.model.backPackModel.banRefreshItem.Add(commodityCfg.id);
                }
                else
                {
                    // Already banned: the same scan removes the ban when any qualifying fish is
                    // missing from the collection, and it breaks at the same range boundary
                    // without adding anything.
                    int spot = itemCfg.parameter[0];
                    var fishList = Main.config.Fg_fish.list;
                    for (int i = 0; i < fishList.Count; i++)
                    {
                        if (fishList[i].hidden == 1)
                        {
                            continue;
                        }
                        
                        if (spot == 1)
                        {
                            if (fishList[i].id > 14000)
                            {
                                break;
                            }
                            if (fishList[i].id > 13000 && !Main.model.playerModel.collection.ContainsKey(fishList[i].id))
                            {
                                Main.model.backPackModel.banRefreshItem.Remove(commodityCfg.id);
                            }
                        }
                        else
                        {
                            if (fishList[i].spot > spot || fishList[i].id > 13000)
                            {
                                break;
                            }

                            if (fishList[i].spot == spot && fishList[i].rare >= 3 && !Main.model.playerModel.collection.ContainsKey(fishList[i].id))
                            {
                                Main.model.backPackModel.banRefreshItem.Remove(commodityCfg.id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The two buttons are mutually exclusive; both open the same settings popup.
        /// </summary>
        private void OnRecvAutoPurchasingOn(object[] data)
        {
            autoPurchasingOn.gameObject.SetActive(true);
            autoPurchasingOff.gameObject.SetActive(false);
        }
        
        private void OnRecvAutoPurchasingOff(object[] data)
        {
            autoPurchasingOn.gameObject.SetActive(false);
            autoPurchasingOff.gameObject.SetActive(true);
        }
        
        private void OpenAutoPurchasingSetting()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.AutoPurchasingSetting, null);
        }
        
        /// <summary>
        /// Takes object parameters, which still converts to the Comparison used by
        /// List&lt;Fg_commodity&gt;.Sort. Order: entries not in banRefreshItem come first, then
        /// unlocked entries (condition &lt;= level) before locked ones, then lower function, then
        /// lower price. For example, two unbanned, unlocked entries with function 1 and prices 50
        /// and 30 put the 30 first.
        /// </summary>
        private int SortItem(object A, object B)
        {
            Fg_commodity aCfg = A as Fg_commodity;
            Fg_commodity bCfg = B as Fg_commodity;
            
            if (Main.model.backPackModel.banRefreshItem.Contains(bCfg.id) && !Main.model.backPackModel.banRefreshItem.Contains(aCfg.id))
            {
                return -1;
            }
            
            if (Main.model.backPackModel.banRefreshItem.Contains(aCfg.id) && !Main.model.backPackModel.banRefreshItem.Contains(bCfg.id))
            {
                return 1;
            }

            if (aCfg.condition <= Main.model.backPackModel.businessmanInfo.level && bCfg.condition > Main.model.backPackModel.businessmanInfo.level)
            {
                return -1;
            }
            
            if (aCfg.condition > Main.model.backPackModel.businessmanInfo.level && bCfg.condition <= Main.model.backPackModel.businessmanInfo.level)
            {
                return 1;
            }

            if (aCfg.function < bCfg.function) return -1;
            if (aCfg.function > bCfg.function) return 1;
            
            if (aCfg.price < bCfg.price) return -1;
            if (aCfg.price > bCfg.price) return 1;

            return 0;
        }
    }
}
