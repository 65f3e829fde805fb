/*
 * Drives a three-tab popup that lists the player's baits, props and cat decorations, and writes
 * the player's choice back into the shared model. Each tab button marks itself as selected, shows
 * one content panel and calls a builder that fills that panel from Main.model.backPackModel and
 * Main.config tables. Each builder reuses child 0 of a layout as the template for new rows.
 * Clicking a bait or decoration row changes the model, sends an event and rebuilds the panel,
 * while prop rows open a use-item popup. While enabled, the page listens for two events and
 * redraws the bait or prop tab when they arrive.
 */
using Framework;
using ProjectCode;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    /// <summary>
    /// The tab state lives in curSelectBtn; the builder methods read the model each time they run
    /// and keep no copy of it.
    /// </summary>
    public class PageToolBox : BaseScriptPopup
    {
        /// <summary>
        /// The three tab buttons. The selected one is disabled and shifted right, and the others
        /// stay clickable at their resting position.
        /// </summary>
        public Button btnBait;
        public Button btnProp;
        public Button btnDec;

       
        /// <summary>
        /// Background sprites swapped onto a tab's Image when it gains or loses selection.
        /// </summary>
        public Sprite selectBG;
        public Sprite noSelectBg;

        /// <summary>
        /// Gear panel holding Layout1 for baits and Layout2 for function 4 props. The prop panel is
        /// propSvl's parent object, and decContent holds five decoration layouts.
        /// </summary>
        public Transform gearContent;
        public ScrollViewList propSvl;
        public Transform decContent;

        /// <summary>
        /// Transform of the selected tab, null until the first tab click; SetUI compares it against
        /// the tab buttons to choose what to redraw.
        /// </summary>
        private Transform curSelectBtn;


        /// <summary>
        /// Opens on the bait tab. In Unity, OnEnable runs before Start, so the button listeners are
        /// already attached when this first selection runs.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            OnClickBtnBait();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Both events route to the same handler, which redraws only the bait or prop tab.
            Main.evtMgr.On(EventType.OnBaitNumChange, OnRevRefreshPageToolBox,this);
            Main.evtMgr.On(EventType.OnRefreshPageToolBox, OnRevRefreshPageToolBox, this);
            btnBait.onClick.AddListener(OnClickBtnBait);
            btnProp.onClick.AddListener(OnClickBtnProp);
            btnDec.onClick.AddListener(OnClickBtnDec);
        }



        /// <summary>
        /// Mirrors OnEnable so that re-enabling the popup does not stack duplicate listeners or
        /// event handlers.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Main.evtMgr.Off(EventType.OnBaitNumChange, OnRevRefreshPageToolBox, this);
            Main.evtMgr.Off(EventType.OnRefreshPageToolBox, OnRevRefreshPageToolBox, this);
            btnBait.onClick.RemoveListener(OnClickBtnBait);
            btnProp.onClick.RemoveListener(OnClickBtnProp);
            btnDec.onClick.RemoveListener(OnClickBtnDec);
        }

        /// <summary>
        /// Deselects the previous tab by restoring its sprite, its x of 528 and its clickability.
        /// It then selects the bait tab at x 543, shows only the gear panel and fills it.
        /// OnClickBtnProp and OnClickBtnDec follow the same steps for their own panel.
        /// </summary>
        void OnClickBtnBait()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                // Only x changes; y is read back so the tab keeps its vertical place.
                curSelectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(528f, curSelectBtn.GetComponent<RectTransform>().anchoredPosition.y);
                curSelectBtn.GetComponent<Button>().enabled = true;
            }
                
            btnBait.GetComponent<Image>().sprite = selectBG;
            btnBait.GetComponent<RectTransform>().anchoredPosition = new Vector2(543f, btnBait.GetComponent<RectTransform>().anchoredPosition.y);
            curSelectBtn = btnBait.transform;
            // Disabling the Button component stops clicks on the tab already shown, so a repeat
            // click cannot rebuild its panel.
            btnBait.enabled = false;
            
            gearContent.gameObject.SetActive(true);
            // The prop panel is toggled through the scroll list's parent, not the list itself.
            propSvl.transform.parent.gameObject.SetActive(false);
            decContent.gameObject.SetActive(false);
            SetGear();
        }

        void OnClickBtnProp()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(528f, curSelectBtn.GetComponent<RectTransform>().anchoredPosition.y);
                curSelectBtn.GetComponent<Button>().enabled = true;
            }
            btnProp.GetComponent<Image>().sprite = selectBG;
            btnProp.GetComponent<RectTransform>().anchoredPosition = new Vector2(543f, btnProp.GetComponent<RectTransform>().anchoredPosition.y);
            curSelectBtn = btnProp.transform;
            btnProp.enabled = false;
            gearContent.gameObject.SetActive(false);
            propSvl.transform.parent.gameObject.SetActive(true);
            decContent.gameObject.SetActive(false);
            SetProp();

        }

        void OnClickBtnDec()
        {
            if (curSelectBtn != null)
            {
                curSelectBtn.GetComponent<Image>().sprite = noSelectBg;
                curSelectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(528f, curSelectBtn.GetComponent<RectTransform>().anchoredPosition.y);
                curSelectBtn.GetComponent<Button>().enabled = true;
            }
            btnDec.GetComponent<Image>().sprite = selectBG;
            btnDec.GetComponent<RectTransform>().anchoredPosition = new Vector2(543f, btnDec.GetComponent<RectTransform>().anchoredPosition.y);
            curSelectBtn = btnDec.transform;
            btnDec.enabled = false;
            gearContent.gameObject.SetActive(false);
            propSvl.transform.parent.gameObject.SetActive(false);
            decContent.gameObject.SetActive(true);
            SetDec();
        }

        /// <summary>
        /// Nothing is redrawn when the decoration tab is showing or no tab has been selected yet,
        /// because neither branch matches.
        /// </summary>
        void SetUI() {
            if (curSelectBtn == btnBait.transform)
            {
                SetGear();
            }
            else if (curSelectBtn == btnProp.transform)
            {
                SetProp();
            }
        }

        /// <summary>
        /// Fills the gear panel in two rows. The bait list always includes id 3001 plus every key
        /// of baitHold, sorted by SortBait. Rows start at child 1 because child 0 of each layout is
        /// the template that Instantiate clones when more rows are needed, so child i+1 shows entry
        /// i.
        /// </summary>
        private void SetGear()
        {
            List<int> baitsIds = new List<int>();
            // If baitHold also has key 3001, that id appears twice in this list.
            baitsIds.Add(3001);
            foreach (int id in Main.model.backPackModel.baitHold.Keys)
            {
                baitsIds.Add(id);
            }
            baitsIds.Sort(SortBait);
            Transform baitTf = gearContent.Find("mask/Content/Layout1");
            for (int i = 0; i < baitsIds.Count; i++)
            {
                Transform item = null;
                // Example: with three ids and childCount 2, entry 0 reuses child 1, and entries 1
                // and 2 get fresh clones, leaving childCount 4.
                if (baitTf.childCount > i+1)
                {
                    item = baitTf.GetChild(i + 1);
                }
                else
                {
                    item = UnityEngine.GameObject.Instantiate(baitTf.GetChild(0)).transform;
                    item.SetParent(baitTf, false);
                }
                SetBaitItem(item, baitsIds[i]);
            }
            // Rows past the last one used are hidden instead of destroyed, so the next call can
            // reuse them; SetBaitItem reactivates any row it fills. Example: two ids with
            // childCount 5 hides children 3 and 4.
            if (baitTf.childCount > baitsIds.Count)
            {
                for (int j = baitsIds.Count+1; j < baitTf.childCount; j++)
                  {
                    baitTf.GetChild(j).gameObject.SetActive(false);
                }
            }

            // The second row lists held props whose config function equals 4, in dictionary key
            // order because this list is not sorted. SetProp shows the remaining props.
            List<object> propsIds = new List<object>();
            foreach (int id in Main.model.backPackModel.propHold.Keys)
            {
                Fg_item itemcfg = Main.config.Fg_item.GetValue(id);
                if (itemcfg.function == 4)
                {
                    propsIds.Add(id);
                }
            }
            Transform chumTf = gearContent.Find("mask/Content/Layout2");
            for (int i = 0; i < propsIds.Count; i++)
            {
                Transform item = null;
                if (chumTf.childCount > i+1  )
                {
                    item = chumTf.GetChild(i+1);
                }
                else
                {
                    item = UnityEngine.GameObject.Instantiate(chumTf.GetChild(0)).transform;
                    item.SetParent(chumTf, false);
                }
                SetChumItem(item, propsIds[i]);
            }
            if (chumTf.childCount > propsIds.Count)
            {
                for (int j = propsIds.Count+1; j < chumTf.childCount; j++)
                {
                    chumTf.GetChild(j).gameObject.SetActive(false);
                }
            }
        }



        /// <summary>
        /// Comparison for List.Sort. Baits usable on the current map come before unusable ones, and
        /// within each group lower ids come first. Example: if 3005 is usable and 3002 is not, the
        /// order is 3005, 3002; if both are usable it is 3002, 3005.
        /// </summary>
        int SortBait(int A, int B) {
            Fg_bait baitA = Main.config.Fg_bait.GetValue(A);
            Fg_bait baitB = Main.config.Fg_bait.GetValue(B);
            if (!IsBaitUsable(baitA)&& IsBaitUsable(baitB)) {
                return 1;
            }
            if (!IsBaitUsable(baitB) && IsBaitUsable(baitA)){
                return -1;
            }
            if (baitA.id > baitB.id)
            {
                return 1;
            }
            if (baitA.id < baitB.id)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Lists every held prop except function 4 ones, sorted by config order, and hands the ids
        /// to the scroll list, which calls SetPropItem for each row. The ids are boxed as object
        /// because SetData and SortItem take object.
        /// </summary>
        private void SetProp()
        {
            Dictionary<int, int> havePropIds = Main.model.backPackModel.propHold;
            List<object> propsIds = new List<object>();
            foreach (int id in havePropIds.Keys)
            {
                Fg_item itemcfg = Main.config.Fg_item.GetValue(id);
                if (itemcfg.function != 4)
                {
                    propsIds.Add(id);
                }
            }
            propsIds.Sort(SortItem);
            propSvl.SetData(SetPropItem, propsIds);
        }

        /// <summary>
        /// Sorts by the config order field in ascending order. Equal values compare as 0, so their
        /// relative placement is left to List.Sort, which is not a stable sort.
        /// </summary>
        private int SortItem(object A, object B)
        {
            Fg_item itemA = Main.config.Fg_item.GetValue((int)A);
            Fg_item itemB = Main.config.Fg_item.GetValue((int)B);
            if (itemA.order < itemB.order)
            {
                return -1;
            }
            if (itemA.order > itemB.order)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds all five decoration rows. Rows 1 to 4 each start with a "none" entry at child
        /// 0, then any DLC entries, then held decorations grouped by type. Row 5 is a fixed run of
        /// ten ids. Each type keeps its own running index, so its entries land in consecutive
        /// children of its layout.
        /// </summary>
        private void SetDec()
        {

            // The first three titles share one language key and differ only by the number appended
            // to it.
            decContent.Find("mask/Content/title1").GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990511") + " 1";
            decContent.Find("mask/Content/title2").GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990511") + " 2";
            decContent.Find("mask/Content/title3").GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990511") + " 3";
            decContent.Find("mask/Content/title4").GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990201");
            decContent.Find("mask/Content/title5").GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990606");
            Transform layout1 = decContent.Find("mask/Content/Layout1");
            Transform layout2 = decContent.Find("mask/Content/Layout2");
            Transform layout3 = decContent.Find("mask/Content/Layout3");
            Transform layout4 = decContent.Find("mask/Content/Layout4");
            Transform layout5 = decContent.Find("mask/Content/Layout5");

            // These id-0 configs exist so SetDecItem can draw child 0 as the empty choice and bind
            // a click that sets that slot to 0.
            Fg_catdec defaultBackCfg = new Fg_catdec() { id = 0, type = 1 };
            Fg_catdec defaultfrontCfg = new Fg_catdec() { id = 0, type = 2 };
            Fg_catdec defaultMiddleCfg = new Fg_catdec() { id = 0, type = 3 };
            Fg_catdec defaultBasketCfg = new Fg_catdec() { id = 0, type = 4 };
            SetDecItem(0, defaultBackCfg, layout1 , Main.model.backPackModel.curCatDec.catDecBack == 0);
            SetDecItem(0, defaultfrontCfg, layout2 , Main.model.backPackModel.curCatDec.catDecFront == 0);
            SetDecItem(0, defaultMiddleCfg, layout3, Main.model.backPackModel.curCatDec.catDecMiddle == 0);
            SetDecItem(0, defaultBasketCfg, layout4, Main.model.backPackModel.curCatDec.catDecBasket == 0);
            HashSet<int> havedecIds = Main.model.backPackModel.catDecHold;

            int backIndex = 0;
            int frontIndex = 0;
            int middleIndex = 0;
            int basketIndex = 0;
            // DLC entries take index 1 in the back, front and basket rows, so held decorations
            // there start at index 2. Example: with DLC1 and one held type 1 decoration, the back
            // row is none (0), umbrella (1), that decoration (2). Without DLC1 the held one goes
            // to child 1. The middle row has no DLC entry.
            if (DLCManager.HasDLC1())
            {
                backIndex++;
                // The name key is the id prefixed with L_, the same pattern the hat entries use.
                Fg_catdec umbrellaCfg = new Fg_catdec() { id = DLCManager.DLC1_UMBRELLA, name = $"L_{DLCManager.DLC1_UMBRELLA}", type = 1, animation = 0 };
                SetDecItem(backIndex, umbrellaCfg, layout1, Main.model.backPackModel.curCatDec.catDecBack == umbrellaCfg.id);

                basketIndex++;
                Fg_catdec basketCfg = new Fg_catdec() { id = DLCManager.DLC1_BASKET, name = $"L_{DLCManager.DLC1_BASKET}", type = 4, animation = 0 };
                SetDecItem(basketIndex, basketCfg, layout4, Main.model.backPackModel.curCatDec.catDecBasket == basketCfg.id);


                frontIndex++;
                Fg_catdec DLC1CatDecCfg = new Fg_catdec() { id = DLCManager.DLC1_CATDEC, name = $"L_{DLCManager.DLC1_CATDEC}", type = 2, animation = 1};
                SetDecItem(frontIndex, DLC1CatDecCfg, layout2, Main.model.backPackModel.curCatDec.catDecFront == DLC1CatDecCfg.id);


            }

            // Order follows HashSet enumeration. Held decorations whose type is outside 1 to 4 are
            // skipped here.
            foreach (int decId in havedecIds)
            {
                Fg_catdec decCfg = Main.config.Fg_catdec.GetValue(decId);
                if (decCfg.type == 1)
                {
                    backIndex++;
                    SetDecItem(backIndex, decCfg, layout1 , Main.model.backPackModel.curCatDec.catDecBack == decCfg.id);
                }
                else if (decCfg.type == 2)
                {
                    frontIndex++;
                    SetDecItem(frontIndex, decCfg, layout2 , Main.model.backPackModel.curCatDec.catDecFront == decCfg.id);
                }
                else if (decCfg.type == 3)
                {
                    middleIndex++;
                    SetDecItem(middleIndex, decCfg, layout3 ,Main.model.backPackModel.curCatDec.catDecMiddle == decCfg.id);
                }
                else if (decCfg.type == 4)
                {
                    basketIndex++;
                    SetDecItem(basketIndex, decCfg, layout4, Main.model.backPackModel.curCatDec.catDecBasket == decCfg.id);
                }
            }
            // Hats start at index 0 and have nonzero ids, so the first hat, 7150, is written into
            // child 0 of Layout5 and the rest fill children 1 to 9. This row has no "none" entry.
            int hatIndex = 0;
            for (int i = 7150; i < 7160; i++)
            {
                Fg_catdec hatCfg = new Fg_catdec() { id = i, name = "L_"+i, type = 5 };
                SetDecItem(hatIndex, hatCfg, layout5, Main.model.backPackModel.curCatDec.catDecHat == hatCfg.id);
                hatIndex++;
            }
            // Clones added above change the content size this frame, and forcing the rebuild
            // applies the new layout now instead of at the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(decContent.Find("mask/Content").GetComponent<RectTransform>());
        }

        /// <summary>
        /// Picks the row child for one decoration. Id 0 always uses child 0 and leaves its text and
        /// image as they are. Any other id uses child index, or a new clone of child 0 when index
        /// is at or past the end. Callers pass consecutive indices, so the appended clone ends up
        /// at position index. Clones copy whatever state child 0 has at that moment.
        /// </summary>
        void SetDecItem(int index, Fg_catdec decCfg, Transform parent , bool curDec)
        {
            Transform decTf = null;
            if (decCfg.id != 0)
            {
                if (index >= parent.childCount)
                {
                    decTf = GameObject.Instantiate(parent.GetChild(0)).transform;
                    decTf.SetParent(parent, false);
                }
                else
                {
                    decTf = parent.GetChild(index);
                }
                decTf.Find("Text (Legacy) (1)").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText(decCfg.name);
                Image decImg = decTf.Find("fish").GetComponent<Image>();
                // Example: id 7150 gives "Assets/Images/Items/item_7150.png".
                string pathImg = "Assets/Images/Items/item_" + decCfg.id.ToString() + ".png";
                Main.utils.SetImage(decImg, pathImg);
            }
            else
            {
                decTf = parent.GetChild(0);
            }

            Button itemBtn = decTf.GetComponent<Button>();
            // Rows are reused across rebuilds, so old listeners are cleared first. Without this,
            // one click would fire handlers for every entry that row has shown before.
            itemBtn.onClick.RemoveAllListeners();
            itemBtn.onClick.AddListener(() => { OnClickDecItem(decCfg); });

            GameObject btnState = decTf.Find("earnings").gameObject;
            // The equipped entry shows the earnings marker and a pale green tint. All others are
            // reset to white so an earlier highlight does not stick.
            if (curDec)
            {
                btnState.gameObject.SetActive(true);
                decTf.GetComponent<Image>().color = new Color(0.7867925f, 1f, 0.9247918f);
            }
            else
            {
                btnState.gameObject.SetActive(false);
                decTf.GetComponent<Image>().color = Color.white;
            }

        }

        /// <summary>
        /// Stores the id in the slot that matches the config type. Clicking the entry already in
        /// that slot returns early, with no event and no redraw. Otherwise it sends OnCatDecChange
        /// with the config and rebuilds the decoration tab to move the highlight. A type outside 1
        /// to 5 changes no slot but still sends the event and rebuilds.
        /// </summary>
        void OnClickDecItem(Fg_catdec decCfg)
        {
            if (decCfg.type == 1)
            {
                if (Main.model.backPackModel.curCatDec.catDecBack == decCfg.id)
                {
                    return;
                }
                Main.model.backPackModel.curCatDec.catDecBack = decCfg.id;
            }
            else if (decCfg.type == 2)
            {
                if (Main.model.backPackModel.curCatDec.catDecFront == decCfg.id)
                {
                    return;
                }
                Main.model.backPackModel.curCatDec.catDecFront = decCfg.id;
            }
            else if (decCfg.type == 3)
            {
                if (Main.model.backPackModel.curCatDec.catDecMiddle == decCfg.id)
                {
                    return;
                }
                Main.model.backPackModel.curCatDec.catDecMiddle = decCfg.id;
            }
            else if (decCfg.type == 4)
            {
                if (Main.model.backPackModel.curCatDec.catDecBasket == decCfg.id)
                {
                    return;
                }
                Main.model.backPackModel.curCatDec.catDecBasket = decCfg.id;
            }
            else if (decCfg.type == 5)
            {
                if (Main.model.backPackModel.curCatDec.catDecHat == decCfg.id)
                {
                    return;
                }
                Main.model.backPackModel.curCatDec.catDecHat = decCfg.id;
            }
            Main.evtMgr.Send(EventType.OnCatDecChange, decCfg);
            SetDec();
        }

        /// <summary>
        /// Fills one bait row. Id 3001 shows no count label. Every other id reads its count from
        /// baitHold[id], so that id must be a key there, which holds for the ids SetGear collects.
        /// </summary>
        void SetBaitItem(Transform item, int id)
        {
            item.gameObject.SetActive(true);
            Fg_bait baitCfg= Main.config.Fg_bait.GetValue(id);
            item.Find("Text (Legacy) (2)").gameObject.SetActive(id != 3001);
            if (id!=3001)
                item.Find("Text (Legacy) (2)").GetComponent<Text>().text = Main.model.backPackModel.baitHold[id].ToString();
            item.Find("Text (Legacy) (1)").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText(baitCfg.name);

            Image itemImg = item.Find("fish").GetComponent<Image>();
            string pathImg = "Assets/Images/Items/item_" + baitCfg.id.ToString() + ".png";
            Main.utils.SetImage(itemImg, pathImg);

            Button itemBtn = item.GetComponent<Button>();
            itemBtn.onClick.RemoveAllListeners();
            itemBtn.onClick.AddListener(() => { OnClickBaitItem(baitCfg); });
            GameObject btnState = item.Find("earnings").gameObject;
            // Baits that are not usable on this map stay visible but cannot be clicked. The
            // highlight compares against playerModel.baitCfg, not baitId.
            itemBtn.interactable = IsBaitUsable(baitCfg);
            if (Main.model.playerModel.baitCfg.id == baitCfg.id)
            {
                btnState.gameObject.SetActive(true);
                item.GetComponent<Image>().color = new Color(0.7867925f, 1f, 0.9247918f);
            }
            else
            {
                btnState.gameObject.SetActive(false);
                item.GetComponent<Image>().color = Color.white;
            }
        }

        /// <summary>
        /// Writes the chosen id to playerModel.baitId, announces it and redraws the gear tab. This
        /// page subscribes to OnBaitNumChange in OnEnable, so the send may also reach
        /// OnRevRefreshPageToolBox and redraw the gear tab again through SetUI.
        /// </summary>
        void OnClickBaitItem(Fg_bait baitCfg) {
            Main.model.playerModel.baitId = baitCfg.id;
            Main.evtMgr.Send(EventType.OnBaitNumChange, null);
            SetGear();
        }

        /// <summary>
        /// Chum rows always show a count from propHold, so the id must be a held key. Clicking one
        /// opens the use-item popup for its config, the same as a usable prop.
        /// </summary>
        void SetChumItem(Transform item , object id)
        {
            item.gameObject.SetActive(true);
            Fg_item itemCfg = Main.config.Fg_item.GetValue((int)id);

            Text text2 = item.Find("Text (Legacy) (2)").GetComponent<Text>();
            text2.gameObject.SetActive(true);
            text2.text = Main.model.backPackModel.propHold[(int)id].ToString();
            item.Find("Text (Legacy) (1)").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText(itemCfg.name);

            item.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(itemCfg.name), Main.config.Fg_language.GetLanguageText(itemCfg.description));

            Image itemImg = item.Find("fish").GetComponent<Image>();
            string pathImg = "Assets/Images/Items/item_" + itemCfg.id.ToString() + ".png";
            Main.utils.SetImage(itemImg, pathImg);

            Button itemBtn = item.GetComponent<Button>();
            itemBtn.onClick.RemoveAllListeners();
            itemBtn.onClick.AddListener(() => { OnClickItem(itemCfg); });
        }

        /// <summary>
        /// Row callback for the scroll list; index is not used. The count label appears only when
        /// stackable is 1, and a click handler is bound only when use_pattern is 1. Other props
        /// still get their tip data but do nothing on click.
        /// </summary>
        void SetPropItem(Transform item, object data, int index)
        {
            int id = (int)data;
            Fg_item itemCfg = Main.config.Fg_item.GetValue(id);
            Text text2 = item.Find("Text (Legacy) (2)").GetComponent<Text>();
            if (itemCfg.stackable == 1)
            {
                text2.gameObject.SetActive(true);

                text2.text = Main.model.backPackModel.propHold[id].ToString();
            }
            else
            {
                text2.gameObject.SetActive(false);
            }
            item.Find("Text (Legacy) (1)").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText(itemCfg.name);

            item.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(itemCfg.name), Main.config.Fg_language.GetLanguageText(itemCfg.description));


            Image itemImg = item.Find("fish").GetComponent<Image>();
            string pathImg = "Assets/Images/Items/item_" + itemCfg.id.ToString() + ".png";
            Main.utils.SetImage(itemImg, pathImg);

            Button itemBtn = item.GetComponent<Button>();
            // Listeners are cleared before the use_pattern check. A reused row that showed a
            // usable prop therefore loses its handler when it now shows one that is not usable.
            itemBtn.onClick.RemoveAllListeners();
            if (itemCfg.use_pattern == 1)
            {
                itemBtn.onClick.AddListener(() => { OnClickItem(itemCfg); });
            }
            
        }

       
        /// <summary>
        /// Passes the item config to the popup as its data.
        /// </summary>
        void OnClickItem(Fg_item itemCfg) {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageUseItem, itemCfg);
        }


        /// <summary>
        /// Scans spot_usable in order for the current map id. An empty array means the bait is
        /// usable nowhere.
        /// </summary>
        private bool IsBaitUsable(Fg_bait baitCfg)
        {
            for (int i = 0; i < baitCfg.spot_usable.Length; i++)
            {
                if (Main.model.mapModel.curMapId == baitCfg.spot_usable[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The event data is ignored; the handler only redraws from the model.
        /// </summary>
        void OnRevRefreshPageToolBox(object[] data) {
            SetUI();
        }
    }
}
