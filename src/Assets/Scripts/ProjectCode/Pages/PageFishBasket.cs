/*
 * Shows the player's fish basket as a sortable scrolling list in a popup, where fish can be
 * selected and sold for coins, locked against selection, or placed in the tank as decor, and where
 * the auto-sell countdown is displayed. Start binds fishInfos to the backpack model's basket list
 * and applies the sort mode kept in the static curSelectedOrder. Each sort handler fills
 * showDatas, sorts it and passes it to the scroll list, which calls SetOneItem for each row. Row
 * clicks, select-all, locking, selling and the price total all read and change the shared
 * selectFishInfos list, and Update enables the sell button from its count. Selling or placing a
 * fish edits the basket list and sends OnFishCountChange, which this page also receives, so the
 * list is rebuilt in the current sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Framework.EventManager;

namespace ProjectCode
{
    /// <summary>
    /// Popup page for the basket; button and event listeners are added in OnEnable and removed in
    /// OnDisable, so they exist only while the page is active.
    /// </summary>
    public class PageFishBasket : Framework.BaseScriptPopup
    {
        public Framework.ScrollViewList svl;
        public Button btnWeight;
        public Button btnPrice;
        public Button btnRare;
        public Button btnOrder;
        public Sprite selectBG;
        public Sprite noSelectBg;
        public Button btnAllSelect;
        public Button btnSell;
        public Transform content;
        public Text title;
        public Text priceSumText;
        public Button autoSellingOn;
        public Button autoSellingOff;
        public Text autoSellingCountDown;
        public AudioSource lockAudio;

        /// <summary>
        /// Rows handed to the scroll list, in display order; typed as object because
        /// ScrollViewList.SetData takes object data, so the sort comparers cast back to FishInfo.
        /// </summary>
        List<object> showDatas = new List<object>();
        /// <summary>
        /// Background tint of the active sort button; noSelectColor is written back to the sort
        /// button that loses focus.
        /// </summary>
        private Color selectColor = new Color(60f/255, 122f/255, 82f/255, 1);
        private Color noSelectColor = new Color(181f / 255, 123f / 255, 48f / 255, 1);
        private Color selectTextColor = new Color(0.7690131f, 0.9433962f, 0.3159488f, 1);
        private Color noSelectTextColor = new Color(249f/255, 242f/255f, 198f/255);

        /// <summary>
        /// Sort mode: 1 basket order, 2 rarity, 3 price, 4 weight. Because it is static, the last
        /// chosen mode is reused the next time the page starts.
        /// </summary>
        public static int curSelectedOrder = 1;
        /// <summary>
        /// Holds the same List object as backPackModel.fishBasket, so removing from it here changes
        /// the model's basket directly.
        /// </summary>
        List<Framework.FishInfo> fishInfos;
        /// <summary>
        /// Fish the player has picked for selling; it drives the sell button, the price total and
        /// each row's "select" marker.
        /// </summary>
        List<Framework.FishInfo> selectFishInfos = new List<Framework.FishInfo>();
        /// <summary>
        /// Transform of the highlighted sort button; each sort handler returns early when this
        /// already equals its own button.
        /// </summary>
        Transform curSelectBtn;

        /// <summary>
        /// Toggles the select-all button between selecting everything eligible and clearing the
        /// selection.
        /// </summary>
        bool selectAll = false;
        int priceSum;

        /// <summary>
        /// Handle to the running countdown coroutine, kept so it can be stopped before a new one
        /// starts or when auto-sell is turned off.
        /// </summary>
        IEnumerator autoSellCountDownIE;

        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            // Must be set before the sort handler below runs, because the handlers read fishInfos
            // to build showDatas.
            fishInfos = Framework.Main.model.backPackModel.fishBasket;

            // curSelectBtn is still null here, so the chosen handler never hits its early return.
            // A value outside 1 to 4 matches no case and leaves the list unbuilt.
            switch (curSelectedOrder)
            {
                case 1:
                    OnClickBtnOrder();
                    break;
                case 2:
                    OnClickBtnRare();
                    break;
                case 3:
                    OnClickBtnPrice();
                    break;
                case 4:
                    OnClickBtnWeight();
                    break;
            }

            btnWeight.GetComponent<ItemTipsBtn>().SetData(Framework.Main.config.Fg_language.GetLanguageText("L_990205"));
            btnPrice.GetComponent<ItemTipsBtn>().SetData(Framework.Main.config.Fg_language.GetLanguageText("L_990203"));
            btnRare.GetComponent<ItemTipsBtn>().SetData(Framework.Main.config.Fg_language.GetLanguageText("L_990204"));
            btnOrder.GetComponent<ItemTipsBtn>().SetData(Framework.Main.config.Fg_language.GetLanguageText("L_990202"));

            // Without prop 6028 in propHold, both auto-sell buttons stay hidden and no countdown
            // starts. Otherwise the stored on/off setting is applied by calling the event handlers
            // directly with null data.
            if (!Framework.Main.model.backPackModel.propHold.ContainsKey(6028))
            {
                autoSellingOff.gameObject.SetActive(false);
                autoSellingOn.gameObject.SetActive(false);
            }
            else
            {
                if (Framework.Main.model.backPackModel.autoSellingSetting.isOn)
                {
                    OnRecvAutoSellingOn(null);
                }
                else
                {
                    OnRecvAutoSellingOff(null);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnWeight.onClick.AddListener(OnClickBtnWeight);
            btnPrice.onClick.AddListener(OnClickBtnPrice);
            btnRare.onClick.AddListener(OnClickBtnRare);
            btnOrder.onClick.AddListener(OnClickBtnOrder);
            btnAllSelect.onClick.AddListener(OnClickBtnAllSelect);
            btnSell.onClick.AddListener(OnClickBtnSell);
            autoSellingOn.onClick.AddListener(OpenAutoSellingSetting);
            autoSellingOff.onClick.AddListener(OpenAutoSellingSetting);
            // Registered with this as owner and removed in OnDisable with the same arguments, so a
            // disabled page receives no basket or auto-sell events.
            Framework.Main.evtMgr.On(Framework.EventType.OnFishCountChange, OnRecvFishCountChange, this);
            Framework.Main.evtMgr.On(Framework.EventType.OnAutoSellingOn, OnRecvAutoSellingOn, this);
            Framework.Main.evtMgr.On(Framework.EventType.OnAutoSellingOff, OnRecvAutoSellingOff, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnWeight.onClick.RemoveListener(OnClickBtnWeight);
            btnPrice.onClick.RemoveListener(OnClickBtnPrice);
            btnRare.onClick.RemoveListener(OnClickBtnRare);
            btnOrder.onClick.RemoveListener(OnClickBtnOrder);
            btnAllSelect.onClick.RemoveListener(OnClickBtnAllSelect);
            btnSell.onClick.RemoveListener(OnClickBtnSell);
            autoSellingOn.onClick.RemoveListener(OpenAutoSellingSetting);
            autoSellingOff.onClick.RemoveListener(OpenAutoSellingSetting);
            Framework.Main.evtMgr.Off(Framework.EventType.OnFishCountChange, OnRecvFishCountChange, this);
            Framework.Main.evtMgr.Off(Framework.EventType.OnAutoSellingOn, OnRecvAutoSellingOn, this);
            Framework.Main.evtMgr.Off(Framework.EventType.OnAutoSellingOff, OnRecvAutoSellingOff, this);
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
            // Writes the button and price panel only when the state has to change. For example,
            // when the first fish is selected, Count becomes 1 while the button is still off, so
            // both are turned on once.
            if (selectFishInfos.Count <= 0 && btnSell.interactable)
            {
                btnSell.interactable = false;
                priceSumText.transform.parent.gameObject.SetActive(false);
            }
            else if (selectFishInfos.Count > 0 && !btnSell.interactable)
            {
                btnSell.interactable = true;
                priceSumText.transform.parent.gameObject.SetActive(true);
            }
        }

        void OnRecvFishCountChange(object[] data)
        {
            // Clearing curSelectBtn first defeats the handler's same-button early return, so the
            // current sort mode rebuilds the list from the changed basket. Any button other than
            // weight, price or rare falls back to basket order.
            if (curSelectBtn == btnWeight.transform)
            {
                curSelectBtn = null;
                OnClickBtnWeight();
            }
            else if (curSelectBtn == btnPrice.transform)
            {
                curSelectBtn = null;
                OnClickBtnPrice();
            }
            else if (curSelectBtn == btnRare.transform)
            {
                curSelectBtn = null;
                OnClickBtnRare();
            }
            else
            {
                curSelectBtn = null;
                OnClickBtnOrder();
            }
        }

        private void OnClickBtnAllSelect()
        {
            //县急 急琳 茄剩绢 急攫惑怕肺.
            if (!selectAll)
            {
                //急琳
                for (int i = 0; i < fishInfos.Count; i++)
                {
                    // The Contains check keeps a fish already picked by hand from being added
                    // twice.
                    if (!selectFishInfos.Contains(fishInfos[i]))
                    {
                        // When the auto-sell setting applies to select-all, fish that the
                        // setting's ShouldRetain keeps are left out, and locked and task fish are
                        // always left out, matching the checks in OnClickItem.
                        if (Framework.Main.model.backPackModel.autoSellingSetting.applyingToSelectAll
                            && Framework.Main.model.backPackModel.autoSellingSetting.ShouldRetain(fishInfos[i]))
                            continue;
                        if (fishInfos[i].isLocked || fishInfos[i].isTaskItem)
                            continue;
                        selectFishInfos.Add(fishInfos[i]);
                    }
                }
                selectAll = true;
                btnAllSelect.GetComponentInChildren<Text>().color = selectTextColor;
                // SetUI rebinds the rows so their "select" markers show the new selection;
                // CalPriceSum then refreshes the total.
                SetUI();
                CalPriceSum();
            }
            else
            {
                //县急攫惑怕肺
                selectFishInfos.Clear();
                // Hides the marker on every row under content instead of rebinding. The price text
                // is not recomputed here, and Update hides its panel once the selection is empty.
                for (int i = 0; i < content.childCount; i++)
                {
                    content.GetChild(i).Find("select").gameObject.SetActive(false);
                }
                selectAll = false;
                btnAllSelect.GetComponentInChildren<Text>().color = noSelectTextColor;
            }
        }

        private void OnClickBtnSell()
        {
            int value = 0;
            // Walking backward over the selection lets items be removed from it inside the loop
            // without skipping any. For example, two selected fish priced 120 and 80 give value
            // 200, and both leave the selection and the basket.
            for (int i = selectFishInfos.Count - 1; i >= 0; i--)
            {
                Framework.FishInfo item = selectFishInfos[i];
                value += item.price;
                selectFishInfos.Remove(item);
                fishInfos.Remove(item);
            }
            // Pays the total into the backpack model, then sends OnFishCountChange, which this
            // page receives to rebuild its list without the sold fish.
            Framework.Main.model.backPackModel.AddCoin(value, true);
            Framework.Main.evtMgr.Send(Framework.EventType.OnFishCountChange);
        }

        /// <summary>
        /// 公霸利栏肺
        /// </summary>
        private void OnClickBtnWeight()
        {
            // Clicking the active sort button again changes nothing.
            if (curSelectBtn == btnWeight.transform)
                return;
            if (curSelectBtn != null)
            {
                Color color = noSelectColor;
                curSelectBtn.GetComponent<Image>().color = color;
            }
            curSelectBtn = btnWeight.transform;
            Color color1 = selectColor;
            curSelectBtn.GetComponent<Image>().color = color1;
            // Records the mode in the static field so Start reopens the page sorted by weight.
            curSelectedOrder = 4;

            // showDatas is refilled from the basket only when the counts differ; otherwise the
            // existing rows are just re-sorted in place.
            if (showDatas.Count != fishInfos.Count)
            {
                showDatas.Clear();
                for (int i = 0; i < fishInfos.Count; i++)
                {
                    showDatas.Add(fishInfos[i]);
                }
            }

            showDatas.Sort(SortByWeight);

            SetUI();
            // Scrolls back to the top after every re-sort.
            svl.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

        private int SortByWeight(object A, object B)
        {
            Framework.FishInfo fishInfo = A as Framework.FishInfo;
            Framework.FishInfo fishInfo_1 = B as Framework.FishInfo;
            // Heaviest first; on equal weight, the larger getTime comes first.
            if (fishInfo.weight > fishInfo_1.weight)
            {
                return -1;
            }
            else if (fishInfo.weight < fishInfo_1.weight)
            {
                return 1;
            }
            if(fishInfo.getTime > fishInfo_1.getTime)
            {
                return -1;
            }
            else if (fishInfo.getTime < fishInfo_1.getTime)
            {
                return 1;
            }
            return 0;
        }

        private void OnClickBtnPrice()
        {
            if (curSelectBtn == btnPrice.transform)
                return;
            if (curSelectBtn != null)
            {
                Color color = noSelectColor;
                curSelectBtn.GetComponent<Image>().color = color;
            }
            curSelectBtn = btnPrice.transform;
            Color color1 = selectColor;
            curSelectBtn.GetComponent<Image>().color = color1;
            curSelectedOrder = 3;
            if (showDatas.Count != fishInfos.Count)
            {
                showDatas.Clear();
                for (int i = 0; i < fishInfos.Count; i++)
                {
                    showDatas.Add(fishInfos[i]);
                }
            }
            showDatas.Sort(SortByPrice);
            SetUI();
            svl.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

        private int SortByPrice(object A, object B)
        {
            Framework.FishInfo fishInfo = A as Framework.FishInfo;
            Framework.FishInfo fishInfo_1 = B as Framework.FishInfo;
            // Highest price first, then higher fishCfg id, then heavier. For example, two fish
            // priced 50 with ids 7 and 3 place id 7 first.
            if (fishInfo.price > fishInfo_1.price ||
                (fishInfo.price == fishInfo_1.price && fishInfo.fishCfg.id > fishInfo_1.fishCfg.id) ||
                (fishInfo.price == fishInfo_1.price && fishInfo.fishCfg.id == fishInfo_1.fishCfg.id && fishInfo.weight > fishInfo_1.weight))
            {
                return -1;
            }
            else if (fishInfo.price < fishInfo_1.price ||
                (fishInfo.price == fishInfo_1.price && fishInfo.fishCfg.id < fishInfo_1.fishCfg.id) ||
                (fishInfo.price == fishInfo_1.price && fishInfo.fishCfg.id == fishInfo_1.fishCfg.id && fishInfo.weight < fishInfo_1.weight))
            {
                return 1;
            }
            return 0;
        }

        private void OnClickBtnRare()
        {
            if (curSelectBtn == btnRare.transform)
                return;
            if (curSelectBtn != null)
            {
                Color color = noSelectColor;
                curSelectBtn.GetComponent<Image>().color = color;
            }
            curSelectBtn = btnRare.transform;
            Color color1 = selectColor;
            curSelectBtn.GetComponent<Image>().color = color1;
            curSelectedOrder = 2;

            if (showDatas.Count != fishInfos.Count)
            {
                showDatas.Clear();
                for (int i = 0; i < fishInfos.Count; i++)
                {
                    showDatas.Add(fishInfos[i]);
                }
            }

            showDatas.Sort(SortByRare);

            SetUI();
            svl.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

        private int SortByRare(object A, object B)
        {
            Framework.FishInfo fishInfo = A as Framework.FishInfo;
            Framework.FishInfo fishInfo_1 = B as Framework.FishInfo;
            // Compares rarity, then fishCfg id, price, weight and getTime, each in descending
            // order; each key is consulted only when all earlier keys are equal.
            if (fishInfo.fishCfg.rare > fishInfo_1.fishCfg.rare)
            {
                return -1;
            }
            else if (fishInfo.fishCfg.rare < fishInfo_1.fishCfg.rare)
            {
                return 1;
            }
            else if (fishInfo.fishCfg.id > fishInfo_1.fishCfg.id)
            {
                return -1;
            }
            else if (fishInfo.fishCfg.id < fishInfo_1.fishCfg.id)
            {
                return 1;
            }
            if (fishInfo.price > fishInfo_1.price)
            {
                return -1;
            }
            else if (fishInfo.price < fishInfo_1.price)
            {
                return 1;
            }
            else if (fishInfo.weight > fishInfo_1.weight)
            {
                return -1;
            }
            else if (fishInfo.weight < fishInfo_1.weight)
            {
                return 1;
            }
            else if (fishInfo.getTime > fishInfo_1.getTime)
            {
                return -1;
            }
            else if (fishInfo.getTime < fishInfo_1.getTime)
            {
                return 1;
            }
            return 0;
        }

        private void OnClickBtnOrder()
        {
            if (curSelectBtn == btnOrder.transform)
                return;
            if (curSelectBtn != null)
            {
                Color color = noSelectColor;
                curSelectBtn.GetComponent<Image>().color = color;
            }
            curSelectBtn = btnOrder.transform;
            Color color1 = selectColor;
            curSelectBtn.GetComponent<Image>().color = color1;
            curSelectedOrder = 1;

            // Unlike the other modes, basket order always rebuilds showDatas and does not sort, so
            // rows show the basket list reversed, with its last entry at the top.
            showDatas.Clear();
            for (int i = fishInfos.Count - 1; i >= 0; i--)
            {
                showDatas.Add(fishInfos[i]);
            }

            SetUI();
            svl.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

        private void SetUI()
        {
            // Hands the shared showDatas list to the scroll list, which calls SetOneItem to fill
            // each row.
            svl.SetData(SetOneItem, showDatas);
        }

        private void SetOneItem(Transform item, object data, int index)
        {
            Framework.FishInfo fishInfo = data as Framework.FishInfo;
            Image Rarity = item.Find("Rarity").GetComponent<Image>();
            // A rarity of 0 uses the first quality background. For example, rare 0 loads
            // bgQuality_1.png and rare 3 loads bgQuality_3.png.
            int num2 = fishInfo.fishCfg.rare == 0 ? 1 : fishInfo.fishCfg.rare;

            string iconPath2 = "Assets/Images/Quality/bgQuality_" + num2 + ".png";
            Framework.Main.utils.SetImage(Rarity, iconPath2);


            Image icon = item.Find("fish").GetComponent<Image>();

            GameObject glitter = item.Find("fish/glitter").gameObject;
            GameObject rainbowGlitter = item.Find("fish/rainbowGlitter").gameObject;

            string spritePath;
            // Glitter fish use the sprite whose name adds "1" after the id, so id 102 loads
            // fish_1021.png; only the effect object differs between rainbow-scored and other
            // glitter fish.
            if (fishInfo.fishVersion == Framework.FishVersion.Glitter)
            {
                if (Common.Instance().GetFishScore(fishInfo) == Framework.FishScore.Rainbow)
                {
                    spritePath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                    rainbowGlitter.SetActive(true);
                    glitter.SetActive(false);
                }
                else
                {
                    spritePath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                    rainbowGlitter.SetActive(false);
                    glitter.SetActive(true);
                }
            }
            else
            {
                spritePath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + ".png";
                rainbowGlitter.SetActive(false);
                glitter.SetActive(false);
            }
            Framework.Main.utils.SetImage(icon, spritePath);


            Text text_weight = item.Find("weight").GetComponent<Text>();
            text_weight.text = fishInfo.weight.ToString("F2") + "KG";

            Text text_price = item.Find("price/price").GetComponent<Text>();
            text_price.text = fishInfo.price.ToString();

            Text text_name = item.Find("name").GetComponent<Text>();
            text_name.text = Framework.Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name);

            // Only rarity 6 shows the extra FX image, loaded by fish id; all other rows hide it.
            Image FX = icon.transform.Find("FX").GetComponent<Image>();
            if (fishInfo.fishCfg.rare == 6)
            {
                FX.gameObject.SetActive(true);
                string iconPath = "Assets/Images/Fishs/fishFX_" + fishInfo.fishCfg.id + ".png";
                Framework.Main.utils.SetImage(FX, iconPath);
            }
            else
            {
                FX.gameObject.SetActive(false);
            }
            Transform select = item.Find("select");
            // The marker is set from selectFishInfos, so a selection survives re-sorting and
            // rebinding.
            if (!selectFishInfos.Contains(fishInfo))
            {
                select.gameObject.SetActive(false);
            }
            else
            {
                select.gameObject.SetActive(true);
            }
            Button btn = item.GetComponent<Button>();
            // Listeners are cleared before adding so a row Transform that is bound again keeps one
            // handler. The captured index refers to the position in showDatas at bind time.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => { OnClickItem(select, index); });

            Image scoreImage = item.Find("score").GetComponent<Image>();
            // Trash, task and decor items get no score icon, and their weight text is blanked.
            if(!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
            {
                scoreImage.gameObject.SetActive(true);
                Framework.FishScore score = Common.Instance().GetFishScore(fishInfo);
                // The icon file number is the score's enum value plus one, so score value 0 loads
                // iconScore01.png.
                string path = "Assets/Images/Score/iconScore0" + ((int)score + 1) + ".png";
                Framework.Main.utils.SetImage(scoreImage, path);
                text_weight.color = Common.Instance().GetQualityTextColorByFishScore(score);
            }
            else
            {
                text_weight.text = "";
                scoreImage.gameObject.SetActive(false);
            }
            Button btnLock = item.Find("Lock").GetComponent<Button>();
            Button btnUnlock = item.Find("Unlock").GetComponent<Button>();
            btnLock.onClick.RemoveAllListeners();
            btnLock.onClick.AddListener(() => { OnClickLock(fishInfo, item); });
            btnUnlock.onClick.RemoveAllListeners();
            btnUnlock.onClick.AddListener(() => { OnClickUnlock(fishInfo, item); });
            // A locked fish shows only Unlock. An unlocked decor or task item shows neither
            // button, so it can't be locked here.
            if (fishInfo.isLocked)
            {
                btnUnlock.gameObject.SetActive(true);
                btnLock.gameObject.SetActive(false);
            }
            else
            {
                if(fishInfo.isDecorItem || fishInfo.isTaskItem)
                {
                    btnLock.gameObject.SetActive(false);
                    btnUnlock.gameObject.SetActive(false);
                }
                else
                {
                    btnUnlock.gameObject.SetActive(false);
                    btnLock.gameObject.SetActive(true);
                }
            }

            // New fish start the "Newly" animation at a random cycle offset, so several new rows
            // don't pulse in step; other rows are set to "Normal".
            if (fishInfo.isNew)
            {
                item.Find("New").gameObject.SetActive(true);
                Animator animator = item.GetComponent<Animator>();
                animator.SetFloat("Cycle Offset", UnityEngine.Random.Range(0f, 1f));
                animator.SetTrigger("Newly");
                item.GetComponent<DiableNewSign>().SetBtnData(fishInfo, DiableNewSign.NewSignDataType.FishInfo);
            }
            else
            {
                item.Find("New").gameObject.SetActive(false);
                item.GetComponent<Animator>().SetTrigger("Normal");
            }

            Transform task = item.Find("task");
            if (fishInfo.isTaskItem)
            {
                task.gameObject.SetActive(true);
            }
            else
            {
                task.gameObject.SetActive(false);
            }

            Transform putHolder = item.Find("put");
            if (fishInfo.isDecorItem)
            {
                putHolder.gameObject.SetActive(true);
                Button btnPut = putHolder.Find("btnPut").GetComponent<Button>();
                btnPut.onClick.RemoveAllListeners();
                // Placing a decor item takes it out of the basket and the selection, refreshes the
                // total, adds one to the tank decor holding for its fishCfgId, and sends
                // OnFishCountChange so the list is rebuilt without it.
                btnPut.onClick.AddListener(() => {
                    fishInfos.Remove(fishInfo);
                    if(selectFishInfos.Contains(fishInfo))
                        selectFishInfos.Remove(fishInfo);
                    CalPriceSum();
                    Framework.Main.model.backPackModel.ChangeTankDecorHold(fishInfo.fishCfgId, 1);
                    Framework.Main.evtMgr.Send(Framework.EventType.OnFishCountChange);
                });
            }
            else
            {
                putHolder.gameObject.SetActive(false);
            }
        }

        void OnClickItem(Transform select,int index)
        {
            // Looks the fish up by its bind-time index in showDatas instead of capturing it;
            // locked and task fish can't be selected.
            Framework.FishInfo fishInfo = showDatas[index] as Framework.FishInfo;
            if (fishInfo.isLocked || fishInfo.isTaskItem)
                return;
            if(!selectFishInfos.Contains(fishInfo))
            {
                select.gameObject.SetActive(true);
                selectFishInfos.Add(fishInfo);
            }
            else
            {
                select.gameObject.SetActive(false);
                selectFishInfos.Remove(fishInfo);
            }
            CalPriceSum();
        }


        void CalPriceSum()
        {
            // Recomputed from scratch on each call. For example, selected prices 120 and 80 show
            // "200".
            priceSum = 0;
            for (int i = 0; i < selectFishInfos.Count; i++)
            {
                priceSum += selectFishInfos[i].price;
            }
            priceSumText.text = priceSum.ToString();
        }

        void OnClickLock(Framework.FishInfo fishInfo, Transform item)
        {
            lockAudio.Play();
            item.Find("Lock").GetComponent<Button>().gameObject.SetActive(false);
            item.Find("Unlock").GetComponent<Button>().gameObject.SetActive(true);
            // Locking also drops the fish from the selection and updates the total, so a locked
            // fish is never sold.
            fishInfo.isLocked = true;
            Transform select = item.Find("select");
            if (selectFishInfos.Contains(fishInfo))
            {
                select.gameObject.SetActive(false);
                selectFishInfos.Remove(fishInfo);
                CalPriceSum();
            }
        }

        void OnClickUnlock(Framework.FishInfo fishInfo, Transform item)
        {
            lockAudio.Play();
            item.GetComponent<Button>().OnPointerEnter(null);
            item.Find("Lock").GetComponent<Button>().gameObject.SetActive(true);
            item.Find("Unlock").GetComponent<Button>().gameObject.SetActive(false);
            fishInfo.isLocked = false;
        }

        void OpenAutoSellingSetting()
        {
            Framework.Main.popMgr.OpenPopup(Framework.Main.prefabPaths.AutoSellingSetting);
        }

        void OnRecvAutoSellingOn(object[] data)
        {
            autoSellingOn.gameObject.SetActive(true);
            autoSellingOff.gameObject.SetActive(false);
            // Stops any earlier countdown before starting a new one, so repeated "on" events leave
            // only one coroutine writing the text.
            if (autoSellCountDownIE != null)
                StopCoroutine(autoSellCountDownIE);
            autoSellCountDownIE = AutoSellCountDownIE();
            StartCoroutine(autoSellCountDownIE);
        }

        void OnRecvAutoSellingOff(object[] data)
        {
            autoSellingOn.gameObject.SetActive(false);
            autoSellingOff.gameObject.SetActive(true);
            // Only the coroutine stops; the countdown text keeps its last value.
            if (autoSellCountDownIE != null)
                StopCoroutine(autoSellCountDownIE);
        }

        IEnumerator AutoSellCountDownIE()
        {
            WaitForSeconds waitTime = new WaitForSeconds(1f);
            // A local copy counted down once per second; when it reaches 0 or less it is read
            // again from the setting, so the display starts a new cycle.
            int remainSeconds = Framework.Main.model.backPackModel.autoSellingSetting.remainSeconds;
            while (true)
            {
                if (remainSeconds <= 0)
                    remainSeconds = Framework.Main.model.backPackModel.autoSellingSetting.remainSeconds;
                // Splits into minutes and seconds padded to two digits. For example, 125 gives
                // "02:05", and 6000 gives "100:00" because minutes above 99 simply use more
                // digits.
                int minute = Mathf.CeilToInt(remainSeconds) / 60;
                int second = Mathf.CeilToInt(remainSeconds) % 60;
                string minText = minute > 9 ? minute.ToString() : "0" + minute;
                string secText = second > 9 ? second.ToString() : "0" + second;
                autoSellingCountDown.text = minText + ":" + secText;
                yield return waitTime;
                remainSeconds -= 1;
            }
        }


    }
}
