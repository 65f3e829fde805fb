/*
 * Lets the player move fish between two side-by-side lists. Each list is picked from the basket,
 * the income tank and each entry of appreciateTanks, all gathered into tanks by Start. The left
 * panel (leftIndex, drawn by tankSvl) and the right panel (rightIndex, drawn by basketSvl) each
 * show one entry of tanks, and the arrow handlers step those indices around while keeping them
 * different. Clicking a row moves that fish into the other panel's list, sends removal, placement,
 * count and earnings events, and calls SetUI. SetUI rebuilds the titles, both filtered and sorted
 * row lists, the capacity counters and the income summary; the sort order follows curSelectBtn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Newtonsoft.Json.Linq;
using Random = UnityEngine.Random;
using EventType = Framework.EventType;
using Newtonsoft.Json;

namespace ProjectCode
{
    public class PageFishTank : BaseScriptPopup
    {
        /// <summary>
        /// Index 0 is the fish basket, 1 the income tank's list, and 2 onward the appreciateTanks
        /// entries in order. Moves call Add and Remove on these same list objects, so they change
        /// whatever lists the model returned when Start ran.
        /// </summary>
        List<List<FishInfo>> tanks = new List<List<FishInfo>>();

        public ScrollViewList basketSvl;
        public ScrollViewList tankSvl;

        public ScrollRect leftScrollRect;
        public ScrollRect rightScrollRect;

        public Text basketNum;
        public Text tankNum;
        public Text earnings;
        public Text kindAdd;
        public Text fishAdd;

        public ItemTipsBtn fishAddTips;

        //增加按钮
        public Button btnPutInLeft;
        public Button btnPubInRight;
        //减少按钮
        public Button btnTakeUpLeft;
        public Button btnTakeUpRight;

        public Transform incomeInfo;

        public Text leftTankTitle;
        public Text rightTankTitle;

        //价格，稀有度按钮
        public Button btnPrice;
        public Button btnRare;
        /// <summary>
        /// Tints for the sort button images; the chosen sort button gets selectColor and the other
        /// one noSelectColor.
        /// </summary>
        Color selectColor= new Color(0.2352941f, 0.4784314f, 0.3215686f,1);
        Color noSelectColor= new Color(0.7098039f, 0.4823529f, 0.1882353f,1);

        /// <summary>
        /// Index into tanks for the left panel. It starts at 1, the income tank, and Init replaces
        /// it.
        /// </summary>
        int leftIndex = 1;
        /// <summary>
        /// Index into tanks for the right panel. It starts at 0, the basket, and the arrow handlers
        /// never leave it equal to leftIndex.
        /// </summary>
        int rightIndex;


        /// <summary>
        /// Transform of the active sort button: SetBasket and SetTank sort by rarity when it is
        /// btnRare and by price otherwise.
        /// </summary>
        Transform curSelectBtn;      
        public override void Init(object[] data)
        {
            base.Init(data);

            // data[0] is shifted by one because slot 0 of tanks is the basket. So 0 opens with the
            // income tank on the left, and 1 with the first appreciateTanks entry.
            leftIndex = (int)data[0] + 1;
        }

        protected override void Start()
        {
            base.Start();
            // The order of these Adds fixes what each index means everywhere else: basket 0,
            // income tank 1, then the appreciateTanks entries.
            tanks.Add(Main.model.backPackModel.fishBasket);
            tanks.Add(Main.model.backPackModel.incomeTank.fishInfos);
            //用for来添加魚缸的
            for (int i = 0; i < Main.model.backPackModel.appreciateTanks.Count; i++)
            {
                tanks.Add(Main.model.backPackModel.appreciateTanks[i].fishInfos);
            }
            // Set before the first SetUI so the initial lists are sorted by rarity.
            curSelectBtn = btnRare.transform;
            SetUI();

            // Opens the guide popup for that step only when the guide model does not report it
            // completed.
            if(Main.model.guideModel.IsCompletedGuid(9806) == false)
            {
                Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, new object[] { 9806 });
            }
            
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Listeners are added here and removed in OnDisable, so enabling the popup again does
            // not stack duplicate handlers.
            btnPutInLeft.onClick.AddListener(OnClickBtnPutInLeft);
            btnPubInRight.onClick.AddListener(OnClickBtnPutInRight);
            btnTakeUpLeft.onClick.AddListener(OnClickBtnTakeOutLeft);
            btnTakeUpRight.onClick.AddListener(OnClickBtnTakeOutRight);
            btnPrice.onClick.AddListener(OnClickBtnPrice);
            btnRare.onClick.AddListener(OnClickBtnRare);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            btnPutInLeft.onClick.RemoveListener(OnClickBtnPutInLeft);
            btnPubInRight.onClick.RemoveListener(OnClickBtnPutInRight);
            btnTakeUpLeft.onClick.RemoveListener(OnClickBtnTakeOutLeft);
            btnTakeUpRight.onClick.RemoveListener(OnClickBtnTakeOutRight);
            btnPrice.onClick.RemoveListener(OnClickBtnPrice);
            btnRare.onClick.RemoveListener(OnClickBtnRare);
        }
        /// <summary>
        /// 左边位置加减
        /// </summary>
        void OnClickBtnPutInLeft()
        {
            // Steps leftIndex back with wrap-around, then keeps stepping past the list the right
            // panel shows. With four lists, left 1 and right 0: 1 goes to 0, which is taken, then
            // to -1, which wraps to 3.
            leftIndex--;
            if (leftIndex < 0)
            {
                leftIndex = tanks.Count - 1;
            }
            while (leftIndex == rightIndex)
            {               
                leftIndex--;
                if (leftIndex < 0)
                {
                    leftIndex = tanks.Count - 1;
                }               
            }
            SetUI();
            // The left panel now shows a different list, so its scroll view is reset to the top.
            leftScrollRect.verticalNormalizedPosition = 1;          
        }

        void OnClickBtnPutInRight()
        {
            // Same stepping, but forward. With four lists, left 3 and right 0: 3 wraps to 0, which
            // is taken, so it moves on to 1.
            leftIndex++;
            if (leftIndex >= tanks.Count)
            {
                leftIndex = 0;
            }
            while (leftIndex == rightIndex)
            {
                leftIndex++;
                if (leftIndex >= tanks.Count)
                {
                    leftIndex = 0;
                }              
            }
            SetUI();
            leftScrollRect.verticalNormalizedPosition = 1;           
        }
        /// <summary>
        /// 右边位置加减
        /// </summary>
        void OnClickBtnTakeOutLeft()
        {
            // Mirror of the left handlers for rightIndex, stepping back and skipping whatever list
            // the left panel shows.
            rightIndex--;
            if (rightIndex < 0)
            {
                rightIndex = tanks.Count - 1;
            }

            while (leftIndex == rightIndex)
            {
                rightIndex--;
                if (rightIndex < 0)
                {
                    rightIndex = tanks.Count - 1;
                }
               
            }
            SetUI();
            rightScrollRect.verticalNormalizedPosition = 1;
           

        }

        void OnClickBtnTakeOutRight()
        {
            // Forward step of rightIndex with wrap-around, skipping leftIndex, e.g. four lists,
            // right 3, left 0 ends at 1.
            rightIndex++;
            if (rightIndex >= tanks.Count)
            {
                rightIndex = 0;
            }
            while (leftIndex == rightIndex)
            {
                rightIndex++;
                if (rightIndex >= tanks.Count)
                {
                    rightIndex = 0;
                }
            }
            SetUI();
            rightScrollRect.verticalNormalizedPosition = 1;
        }

        void SetUI()
        {
            // Title rules: 0 uses the basket text, 1 the income tank text, and higher indices the
            // shared tank text plus index minus one, so tanks[2] is numbered 1.
            if (leftIndex == 1)
            {
                leftTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990707");
            }else if (leftIndex == 0)
            {
                leftTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990201");
            }
            else
            {
                leftTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990708") + (leftIndex-1);
            }

            if (rightIndex == 0)
            {
                rightTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990201");
            }else if (rightIndex == 1)
            {
                rightTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990707");
            }
            else 
            {
                rightTankTitle.text = Main.config.Fg_language.GetLanguageText("L_990708") + (rightIndex - 1);
            }

            // Rows and counts are rebuilt from tanks on every call, and SetTankInfo reads both
            // indices, so it must run after the indices are final.
            SetBasket();
            SetTank();
            SetTankInfo();

            // Tooltip texts for the two sort buttons are set on each refresh.
            btnPrice.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText("L_990203"));
            btnRare.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText("L_990204"));
        }

        void SetBasket()
        {
            // Right panel rows: trash, task and decor items stay in the underlying list but are
            // not shown. Sorting happens on this copy, so tanks keeps its own order.
            List<FishInfo> fishes = tanks[rightIndex];
            List<object> tempFishies = new List<object>();
            for (int i = 0; i < fishes.Count; i++)
            {
                FishInfo fishInfo = fishes[i];
                
                if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                {
                    tempFishies.Add(fishes[i]);
                }
            }

            // Same sort choice as SetTank, so both panels always follow the same order.
            tempFishies.Sort(curSelectBtn == btnRare.transform ? SortByRare : SortByPrice);

            basketSvl.SetData(SetBasketItem, tempFishies);
            
        }

        void SetBasketItem(Transform item, object data, int index)
        {
            FishInfo fishInfo = data as FishInfo;
            SetItem(item, fishInfo, index);
            Button btn = item.GetComponent<Button>();
            // Cleared first so a row that is filled again carries only one listener, bound to the
            // fish it now shows.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnClickBasketItem(fishInfo, item);
            });

        }

        void OnClickBasketItem(FishInfo fishInfo, Transform item)
        {           

            // Moves a fish from the right list to the left one. The cap applies only when the
            // target is not the basket, and it compares the full Count, hidden items included,
            // against tankCfg.value. When the target is full, the left counter animates and
            // nothing moves.
            if (leftIndex != 0 && tanks[leftIndex].Count >= Main.model.playerModel.tankCfg.value)
            {
                tankNum.GetComponent<Animation>().Play();
                return;
            }
            // Tank numbers in events are index minus one, so the basket reports -1, the income
            // tank 0 and tanks[2] 1. This event carries the source.
            Main.evtMgr.Send(EventType.OnRemoveFishInTank, new object[] { fishInfo, rightIndex - 1 });

            tanks[rightIndex].Remove(fishInfo);

            tanks[leftIndex].Add(fishInfo);

            // The achievement check receives the destination list after the fish has been added.
            AchievementManager.Instance().CheckFishTankAchievement(tanks[leftIndex]);

            // The screen is refreshed before the count, placement and earnings events go out. The
            // placement event carries the destination number.
            SetUI();
            Main.evtMgr.Send(EventType.OnFishCountChange, null);
            Main.evtMgr.Send(EventType.OnPutFishIntoTank, new object[] { fishInfo, leftIndex - 1 });
            Main.evtMgr.Send(EventType.OnHourlyEarningsChange, null);
        }
            
        void SetTank()
        {
            // Same filter and sort as SetBasket, applied to the left list and sent to tankSvl.
            List<FishInfo> fishes = tanks[leftIndex];
            List<object> tempFishies = new List<object>();
            for (int i = 0; i < fishes.Count; i++)
            {
                FishInfo fishInfo = fishes[i];
                
                if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                {
                    tempFishies.Add(fishes[i]);
                }
            }

            tempFishies.Sort(curSelectBtn == btnRare.transform ? SortByRare : SortByPrice);

            tankSvl.SetData(SetTankItem, tempFishies);           
        }

        void SetTankItem(Transform item, object data, int index)
        {
            FishInfo fishInfo = data as FishInfo;
            SetItem(item, fishInfo, 0);
            Button btn = item.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnClickTankItem(fishInfo, item);
            });
        }

        /// <summary>
        /// Comparison for descending order by configured price, then the fish's own price, then
        /// weight; it returns 0 only when all three are equal.
        /// </summary>
        int SortFish(object A, object B)
        {
            FishInfo fishInfoA = A as FishInfo;
            FishInfo fishInfoB = B as FishInfo;

            if (fishInfoA.fishCfg.price > fishInfoB.fishCfg.price)
            {
                return -1;
            }
            else if (fishInfoA.fishCfg.price < fishInfoB.fishCfg.price)
            {
                return 1;
            }
            else
            {
                if (fishInfoA.price > fishInfoB.price)
                {
                    return -1;
                }
                else if (fishInfoA.price < fishInfoB.price)
                {
                    return 1;
                }
                else
                {
                    if (fishInfoA.weight > fishInfoB.weight)
                    {
                        return -1;
                    }
                    else if (fishInfoA.weight < fishInfoB.weight)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }

            }
        }

        void OnClickTankItem(FishInfo fishInfo, Transform item)
        {
           
            // Reverse move, from the left list to the right list. The cap applies only when the
            // right side is not the basket, and a full target animates the right counter
            // (basketNum) instead.
            if (rightIndex != 0 && tanks[rightIndex].Count >= Main.model.playerModel.tankCfg.value)
            {
                basketNum.GetComponent<Animation>().Play();
                return;
            }
            // The removal event carries the source leftIndex - 1 and the placement event the
            // destination rightIndex - 1, e.g. income tank to basket reports 0 then -1.
            Main.evtMgr.Send(EventType.OnRemoveFishInTank, new object[] { fishInfo, leftIndex - 1 });
            tanks[rightIndex].Add(fishInfo);
            tanks[leftIndex].Remove(fishInfo);

            AchievementManager.Instance().CheckFishTankAchievement(tanks[rightIndex]);

            SetUI();
            Main.evtMgr.Send(EventType.OnFishCountChange, null);
            Main.evtMgr.Send(EventType.OnPutFishIntoTank, new object[] { fishInfo, rightIndex - 1 });
            Main.evtMgr.Send(EventType.OnHourlyEarningsChange, null);        
        }

        void SetItem(Transform item, FishInfo fishInfo, int index = 0)
        {
            // Rarity 0 falls back to background 1, so rare 0 and rare 1 share bgQuality_1, while
            // rare 4 loads bgQuality_4.
            Image bg = item.Find("Rarity").GetComponent<Image>();
            int quality = fishInfo.fishCfg.rare == 0 ? 1 : fishInfo.fishCfg.rare;
            string bgPath = "Assets/Images/Quality/bgQuality_" + quality.ToString() + ".png";
            Main.utils.SetImage(bg, bgPath, false);

            Image fish = item.Find("fish").GetComponent<Image>();
            GameObject glitter = item.Find("fish/glitter").gameObject;
            GameObject rainbowGlitter = item.Find("fish/rainbowGlitter").gameObject;

            string fishPath;
            // Glitter fish load the image with a 1 appended to the id, so id 105 gives fish_1051.
            // The rainbow overlay replaces the plain glitter overlay when the score is Rainbow,
            // and non-glitter fish show neither.
            if (fishInfo.fishVersion == FishVersion.Glitter && (Common.Instance().GetFishScore(fishInfo)==FishScore.Rainbow))
            {                
                fishPath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                rainbowGlitter.SetActive(true);
                glitter.SetActive(false);
            }
            else if (fishInfo.fishVersion == FishVersion.Glitter)
            {
                fishPath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                rainbowGlitter.SetActive(false);
                glitter.SetActive(true);
            }
            else
            {
                fishPath = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + ".png";
                rainbowGlitter.SetActive(false);
                glitter.SetActive(false);
            }
            Main.utils.SetImage(fish, fishPath, false);

            Text fishName = item.Find("name").GetComponent<Text>();
            fishName.text = Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name);

            Text weight = item.Find("weight").GetComponent<Text>();
            // Two decimals, e.g. 3.456 shows as 3.46KG.
            weight.text = fishInfo.weight.ToString("F2") + "KG";


            FishScore score = Common.Instance().GetFishScore(fishInfo);

            // The row's price label shows the fish's tankIncome per hour, not its price field.
            int price = fishInfo.tankIncome;
            item.Find("price/price").GetComponent<Text>().text = price.ToString() + "/h";

            Image isBonusIcon = item.Find("score").GetComponent<Image>();

            // Icon files are numbered from 1, so a score whose enum value is 0 loads iconScore01
            // and value 2 loads iconScore03.
            string scorePath = "Assets/Images/Score/iconScore0" + ((int)score + 1) + ".png";
            Main.utils.SetImage(isBonusIcon, scorePath, false);

            // The weight text colour follows the same score as the icon.
            weight.color = Common.Instance().GetQualityTextColorByFishScore(score);

            Image fishFX = fish.transform.Find("FX").GetComponent<Image>();
            // Only rarity 6 shows the extra FX image, loaded by fish id; every other rarity hides
            // it so a reused row drops an old effect.
            if (fishInfo.fishCfg.rare == 6)
            {
                fishFX.gameObject.SetActive(true);
                string fishFXPath = "Assets/Images/Fishs/fishFX_" + fishInfo.fishCfg.id + ".png";
                Main.utils.SetImage(fishFX, fishFXPath, false);
            }else
            {
                fishFX.gameObject.SetActive(false);
            }
           
        }

        void SetTankInfo()
        {
            //数量显示
            if (rightIndex == 0)
            {
                basketNum.text = tanks[rightIndex].Count.ToString() + "/"+Main.model.playerModel.basketCapacity.ToString();
                if (tanks[rightIndex].Count >= Main.model.playerModel.basketCapacity)
                {
                    basketNum.color = new Color(0.8113208f, 0.07960126f, 0.1277984f,1);
                }
                else
                {
                    basketNum.color = new Color(0.6117647f, 0.3803922f, 0.2509804f, 1);
                }
            }
            else
            {
                basketNum.text = tanks[rightIndex].Count.ToString() + "/" + Main.model.playerModel.tankCfg.value.ToString();
                if (tanks[rightIndex].Count >= Main.model.playerModel.tankCfg.value)
                {
                    basketNum.color = new Color(0.8113208f, 0.07960126f, 0.1277984f, 1);
                }
                else
                {
                    basketNum.color = new Color(0.6117647f, 0.3803922f, 0.2509804f, 1);
                }
            }

            // Same counter rules for the left panel, written to tankNum.
            if (leftIndex == 0)
            {
                tankNum.text = tanks[leftIndex].Count.ToString() + "/" + Main.model.playerModel.basketCapacity.ToString();
                if (tanks[leftIndex].Count >= Main.model.playerModel.basketCapacity)
                {
                    tankNum.color = new Color(0.8113208f, 0.07960126f, 0.1277984f, 1);
                }
                else
                {
                    tankNum.color = new Color(0.6117647f, 0.3803922f, 0.2509804f, 1);
                    
                }
            }
            else
            {
                tankNum.text = tanks[leftIndex].Count.ToString() + "/" + Main.model.playerModel.tankCfg.value.ToString();
                if (tanks[leftIndex].Count >= Main.model.playerModel.tankCfg.value)
                {
                    tankNum.color = new Color(0.8113208f, 0.07960126f, 0.1277984f, 1);
                }
                else
                {
                    tankNum.color = new Color(0.6117647f, 0.3803922f, 0.2509804f, 1);                                      
                }
            }

            List<FishInfo> fishInfos;
            // The income block appears only when one panel shows the income tank (index 1).
            // Otherwise it is hidden and the method returns before computing the bonus or
            // earnings.
            if (leftIndex == 1)
            {
                incomeInfo.gameObject.SetActive(true);
                fishInfos = tanks[leftIndex];
            }
            else if (rightIndex == 1)
            {
                incomeInfo.gameObject.SetActive(true);
                fishInfos = tanks[rightIndex];
            }
            else
            {
                incomeInfo.gameObject.SetActive(false);
                return;
            }
            
            Dictionary<int, int> kindDict;
            Dictionary<int, int> kindAddDict;
            int appreciateNum;
            // GetFishAdd returns the total bonus percent and fills per-kind counts, per-kind
            // percents and appreciateNum through its out parameters.
            int fishAddNum = Common.Instance().GetFishAdd(out kindDict, out kindAddDict, out appreciateNum);
            
            // Reports to the achievement manager whether the total bonus has reached 180 percent.
            AchievementManager.Instance().CheckConditionalAchievement("TANK_FISH_ADD_180", fishAddNum >= 180);
            
            fishAdd.text = "(+" + fishAddNum.ToString() + "%)";

            string s = Main.config.Fg_language.GetLanguageText("L_990706");
            // The tooltip body starts with the heading text, then lists each kind whose bonus is
            // not zero as name, count and tinted percent, one per line.
            foreach (int key in kindDict.Keys)
            {
                if (kindAddDict[key] != 0)
                {
                    s = s + Main.config.Fg_language.GetLanguageText("L_" + key.ToString()) + " X " + kindDict[key].ToString() + " " +
        "<color=\"#E0A16F\">(+" + kindAddDict[key].ToString() + "%)</color>" + "\n";
                }

            }

            // The appreciateNum line uses that number both as the count and as the first percent,
            // followed by attached_value[0] of the tank config.
            if (appreciateNum > 0)
            {
                s = s + Main.config.Fg_language.GetLanguageText("L_990122") + " X " + appreciateNum.ToString() + " <color=\"#E0A16F\">(+" + appreciateNum.ToString() + "%/+" +Main.model.playerModel.tankCfg.attached_value[0].ToString()+ "%)</color>" + "\n";
            }
            fishAddTips.SetData(Main.config.Fg_language.GetLanguageText("L_990704"), Main.config.Fg_language.GetLanguageText("L_990705"), s);

            // Earnings add up tankIncome of every fish in the income tank list, hidden items
            // included, apply the bonus and round up. A sum of 101 with +15% gives 116.15, shown
            // as 117 / h.
            int hourlyEarnings = 0;
            for (int i = 0; i < fishInfos.Count; i++)
            {
                FishInfo fishInfo = fishInfos[i];
                hourlyEarnings += fishInfo.tankIncome;
            }
            hourlyEarnings = Mathf.CeilToInt(hourlyEarnings * (1f + (float)fishAddNum / 100));
            earnings.text = hourlyEarnings.ToString() + " / h";
        }

        void OnClickBtnPrice()
        {
            // Does nothing if price sorting is already active. Otherwise it swaps the button tints
            // and re-sorts both panels by price, without rebuilding titles or counters.
            if (curSelectBtn == btnPrice.transform)
            {
                return;
            }
            else
            {
                if (curSelectBtn != null)
                {
                    curSelectBtn.GetComponent<Image>().color = noSelectColor;
                   
                }
                curSelectBtn = btnPrice.transform;
                curSelectBtn.GetComponent<Image>().color = selectColor;
                
                //点击按钮背包的顺序应该应该变
                List<FishInfo> fishes = tanks[rightIndex];
                List<object> tempFishies = new List<object>();
                for (int i = 0; i < fishes.Count; i++)
                {
                    FishInfo fishInfo = fishes[i];

                    if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                    {
                        tempFishies.Add(fishes[i]);
                    }
                }
                tempFishies.Sort(SortByPrice);
                basketSvl.SetData(SetBasketItem, tempFishies);

                List<FishInfo> fishes2 = tanks[leftIndex];
                List<object> tempFishies2 = new List<object>();
                for (int i = 0; i < fishes2.Count; i++)
                {
                    FishInfo fishInfo = fishes2[i];

                    if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                    {
                        tempFishies2.Add(fishes2[i]);
                    }
                }
                tempFishies2.Sort(SortByPrice);
                tankSvl.SetData(SetTankItem, tempFishies2);
            }
        }

        //按价格排序
        int SortByPrice(object A, object B)
        {
            // Descending by price, then by config id, then by weight; ties on all three give 0.
            FishInfo fishInfoA = A as FishInfo;
            FishInfo fishInfoB = B as FishInfo;

            if (fishInfoA.price > fishInfoB.price)
            {
                return -1;
            }
            else if (fishInfoA.price < fishInfoB.price)
            {
                return 1;
            }
            else if (fishInfoA.fishCfg.id > fishInfoB.fishCfg.id)
            {
                return -1;
            }
            else if (fishInfoA.fishCfg.id < fishInfoB.fishCfg.id)
            {
                return 1;
            }
            else
            {
                if (fishInfoA.weight > fishInfoB.weight)
                {
                    return -1;
                }
                else if (fishInfoA.weight < fishInfoB.weight)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        void OnClickBtnRare()
        {
            // Mirror of OnClickBtnPrice, switching both panels to rarity order.
            if(curSelectBtn == btnRare.transform)
            {
                return;
            }
            else
            {
                if (curSelectBtn != null)
                {
                    curSelectBtn.GetComponent<Image>().color = noSelectColor;
                 
                }
                curSelectBtn = btnRare.transform;
                curSelectBtn.GetComponent<Image>().color = selectColor;
                

                //点击按钮背包的顺序应该应该变
                List<FishInfo> fishes = tanks[rightIndex];
                List<object> tempFishies = new List<object>();
                for (int i = 0; i < fishes.Count; i++)
                {
                    FishInfo fishInfo = fishes[i];

                    if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                    {
                        tempFishies.Add(fishes[i]);
                    }
                }
                tempFishies.Sort(SortByRare);
                basketSvl.SetData(SetBasketItem, tempFishies);

                List<FishInfo> fishes2 = tanks[leftIndex];
                List<object> tempFishies2 = new List<object>();
                for (int i = 0; i < fishes2.Count; i++)
                {
                    FishInfo fishInfo = fishes2[i];

                    if (!fishInfo.isTrash && !fishInfo.isTaskItem && !fishInfo.isDecorItem)
                    {
                        tempFishies2.Add(fishes2[i]);
                    }
                }
                tempFishies2.Sort(SortByRare);
                tankSvl.SetData(SetTankItem, tempFishies2);
            }

        }

        //按稀有度排序
        int SortByRare(object A, object B)
        {
            // Descending by rarity, then config id, price, weight and finally getTime, so among
            // otherwise equal fish the one with the larger getTime comes first.
            FishInfo fishInfoA = A as FishInfo;
            FishInfo fishInfoB = B as FishInfo;

            if (fishInfoA.fishCfg.rare > fishInfoB.fishCfg.rare)
            {
                return -1;
            }
            else if (fishInfoA.fishCfg.rare < fishInfoB.fishCfg.rare)
            {
                return 1;
            }
            else if (fishInfoA.fishCfg.id > fishInfoB.fishCfg.id)
            {
                return -1;
            }
            else if (fishInfoA.fishCfg.id < fishInfoB.fishCfg.id)
            {
                return 1;
            }
            else
            {
                if (fishInfoA.price > fishInfoB.price)
                {
                    return -1;
                }
                else if (fishInfoA.price < fishInfoB.price)
                {
                    return 1;
                }
                else
                {
                    if (fishInfoA.weight > fishInfoB.weight)
                    {
                        return -1;
                    }
                    else if (fishInfoA.weight < fishInfoB.weight)
                    {
                        return 1;
                    }else
                    {
                        if (fishInfoA.getTime > fishInfoB.getTime)
                        {
                            return -1;
                        }
                        else if (fishInfoA.getTime < fishInfoB.getTime)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }

                }

            }
        }


    }
}
