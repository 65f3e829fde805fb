/*
 * Holds the player's inventory state (coins, caught fish, tanks, bait, props, shop stock,
 * decorations and the auto-buy and auto-sell settings) together with the operations that change
 * it. Init loads a BackPackData save, adjusts coins by the settings version, fills defaults for
 * absent fields and reconciles task items and friend gifts against Main.model.mapModel and
 * Main.model.playerModel, so those models must be loaded first; without a save it falls back to
 * ReSet. Item use flows from AddItem to UseItem to a per-function helper, while CheckShopRefresh's
 * hourly stock reset pairs with an hour-seeded decor selection that AutoPurchasingSetting buys
 * from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Framework
{
    public class BackPackModel : IModel
    {
        /// <summary>
        /// Changed through AddCoin, where negative amounts are spending; Init may also overwrite it
        /// by version rules and a wrap-around adjustment.
        /// </summary>
        public long goldCoin { get; private set; }
        /// <summary>
        /// AddCoin raises this for every positive amount and never lowers it; it feeds the GoldCoin
        /// achievement check.
        /// </summary>
        public long allGoldCoin { get; private set; }                 //仅计算渔获获得
        /// <summary>
        /// AutoSell removes entries that AutoSellingSetting.ShouldRetain rejects, and Init drops
        /// surplus task items from it.
        /// </summary>
        public List<FishInfo> fishBasket = new List<FishInfo>();      //渔获
        public List<FishInfo> fishTank = new List<FishInfo>();           //鱼缸 
        public List<FishTankInfo> appreciateTanks = new List<FishTankInfo>();  //观赏鱼缸
        /// <summary>
        /// For a 0.4 settings version, Init points its fishInfos at the loaded fishTank list
        /// itself, unless the save also carries an incomeTank.
        /// </summary>
        public FishTankInfo incomeTank = new FishTankInfo();             //牧场
        /// <summary>
        /// Bait id to count; a save without bait, and ReSet, start it with id 3002 at 40.
        /// </summary>
        public Dictionary<int, int> baitHold = new Dictionary<int, int>();          //饵料
        public Dictionary<int, int> propHold = new Dictionary<int, int>();          //道具
        public List<int> banRefreshItem = new List<int>();            //剔除随机出售的特殊道具
        /// <summary>
        /// Commodity id to remaining stock this hour; an absent key means the commodity's
        /// configured stock, and CheckShopRefresh empties the map when the UTC hour changes.
        /// </summary>
        public Dictionary<int, int> propShopStock = new Dictionary<int, int>();     //道具商城库存
        /// <summary>
        /// Holds the hour key from Main.dateMgr.GetTimeLong that CheckShopRefresh compares against.
        /// </summary>
        public long lastShopRefreshTime { get; set; }                 //上次商城刷新时间
        /// <summary>
        /// Its level gates which commodities are offered and how many decor picks
        /// GetCurrentRandomDecor makes; AddCoin adds earned coins to its favorabilityLevel.
        /// </summary>
        public BusinessmanInfo businessmanInfo;   
        public AutoSellingSetting autoSellingSetting = new AutoSellingSetting();
        public AutoPurchasingSetting autoPurchasingSetting = new AutoPurchasingSetting();

        /// <summary>
        /// Backing set for catDecHold; AddCatDec adds to it directly, so only whole-set assignment
        /// goes through the filtering setter.
        /// </summary>
        private HashSet<int> _catDecHold = new HashSet<int>();

        public HashSet<int> catDecHold
        {
            get
            {
                return _catDecHold;
            }
            set
            {
                // The setter keeps the passed set itself and removes the three DLC1 ids from it,
                // so they never survive a load from save.
                _catDecHold = value;
                if (_catDecHold.Contains(DLCManager.DLC1_BASKET))
                {
                    _catDecHold.Remove(DLCManager.DLC1_BASKET);
                }
                if (_catDecHold.Contains(DLCManager.DLC1_UMBRELLA))
                {
                    _catDecHold.Remove(DLCManager.DLC1_UMBRELLA);
                }
                if (_catDecHold.Contains(DLCManager.DLC1_CATDEC))
                {
                    _catDecHold.Remove(DLCManager.DLC1_CATDEC);
                }
            }
        }
        public CatDecorationSet curCatDec { get; set; } = new CatDecorationSet();
        /// <summary>
        /// Owned tank decoration variants and counted items; ChangeTankDecorHold decides which
        /// collection an id lands in.
        /// </summary>
        public TankDecorationStorage tankDecHold { get; set; } = new TankDecorationStorage();

        public void Init(ISaveData saveData = null)
        {
            // Only a BackPackData restores state; any other value, including null, goes to ReSet
            // in the else branch.
            if (saveData is BackPackData data)
            {
                // The version is read from settingModel, so the checks below act on the current
                // settings version, not on anything stored in data.
                string version = Main.model.settingModel.version.Substring(0, 3);  //排除掉补丁
                goldCoin = data.goldCoin;
                allGoldCoin = data.allGoldCoin;
                // A 0.4 version zeroes the loaded balance while allGoldCoin keeps its saved value.
                if (version == "0.4")           //重置金币
                {
                    goldCoin = 0;
                }
                // For example 1,250,000 becomes 800,000, while 799,999 stays as it is.
                if (version == "0.5" && goldCoin >= 800_000)  //高于80万金币设为80万（商店刷新bug）
                {
                    goldCoin = 800_000;
                }
                if (data.fishBasket != null)
                {
                    fishBasket = data.fishBasket;
                    #region 删驱除后多余绳子
                    // Walks backwards so RemoveAt does not shift unvisited entries; only task
                    // items with ids 18000 to 18099 are checked.
                    for (int i = fishBasket.Count - 1; i >= 0; i--)
                    {
                        if (fishBasket[i].isTaskItem && fishBasket[i].fishCfgId < 18100)
                        {
                            // Maps the item id to an NPC id, e.g. 18001 gives 1 + 801 = 802; the
                            // item is removed once that NPC at the fish's spot is level 3 or
                            // higher.
                            int npcId = fishBasket[i].fishCfgId % 18000 + 801;
                            if (Main.model.mapModel.unlockMap[fishBasket[i].fishCfg.spot].unlockNpc[npcId].level >= 3)
                            {
                                Log.Info("删除多余任务道具：" + fishBasket[i].fishCfgId, false);
                                fishBasket.RemoveAt(i);
                            }
                        }
                    }
                    #endregion
                    #region 因删档测试重新添加误售任务道具
                    // For every NPC holding a specialTask, each required fish that the player has
                    // already collected but has none of in the basket is queued into that map's
                    // taskFishs.
                    foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
                    {
                        foreach (var npcInfo in mapInfo.unlockNpc.Values)
                        {
                            if (npcInfo.specialTask != 0) //--NPC身上是否有任务
                            {
                                Fg_task taskCfg = Main.config.Fg_task.GetValue(npcInfo.specialTask);
                                for (int i = 0; i < taskCfg.requirements.Length; i++)
                                {
                                    if (Main.model.playerModel.collection.TryGetValue(taskCfg.requirements[i], out var temp)) //--鱼类已钓鱼过
                                    {
                                        bool isExit = false;
                                        for (int j = fishBasket.Count - 1; j >= 0; j--)
                                        {
                                            if (fishBasket[j].fishCfgId == taskCfg.requirements[i])
                                            {
                                                isExit = true;
                                                break;
                                            }
                                        }
                                        if (!isExit)
                                        {
                                            mapInfo.taskFishs.Add(taskCfg.requirements[i]);
                                            Log.Info("重新钓误出售的任务道具：" + taskCfg.requirements[i], false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                if (data.fishTank != null)
                {
                    fishTank = data.fishTank;
                    // Assigns the same list instance, so changes through fishTank or
                    // incomeTank.fishInfos show in both until a saved incomeTank, if present,
                    // replaces incomeTank further down.
                    if (version == "0.4")
                    {
                        incomeTank.fishInfos = fishTank;
                    }
                } 
                if (data.baitHold != null)
                {
                    baitHold = data.baitHold;
                }
                else
                {
                    // A save without bait gets the same starting bait as ReSet.
                    baitHold.Add(3002, 40);
                }
                if (data.banRefreshItem != null)
                {
                    banRefreshItem = data.banRefreshItem;
                }
                if (data.propHold != null)
                {
                    propHold = data.propHold;
                    #region 剔除数量为0
                    // Iterates a ToList copy of the keys because removing from a Dictionary while
                    // enumerating its live Keys throws InvalidOperationException.
                    foreach (var cfgId in propHold.Keys.ToList())
                    {
                        if (propHold[cfgId] == 0)
                        {
                            propHold.Remove(cfgId);
                        }
                    }
                    #endregion
                }
                if (data.propShopStock != null)
                {
                    propShopStock = data.propShopStock;
                }
                // Copied unconditionally; CheckShopRefresh clears propShopStock on its next call
                // if this hour key is stale.
                lastShopRefreshTime = data.lastShopRefreshTime;                  
                if(data.businessmanInfo != null)
                {
                    businessmanInfo = data.businessmanInfo;
                }
                else
                {
                    businessmanInfo = new BusinessmanInfo(80100);
                }
                if(data.autoSellingSetting != null)
                {
                    autoSellingSetting = data.autoSellingSetting;
                }
                if (data.autoPurchasingSetting != null)
                {
                    autoPurchasingSetting = data.autoPurchasingSetting;
                }
                if (data.appreciateTanks != null)
                {
                    appreciateTanks = data.appreciateTanks;
                }
                // Runs over the default list too, so every appreciation tank leaves Init with a
                // decoration list.
                for (int i = 0; i < appreciateTanks.Count; i++)
                {
                    if (appreciateTanks[i].tankDecItems == null)
                    {
                        appreciateTanks[i].tankDecItems = InitNewTankDecorations();
                    }
                }
                if (data.incomeTank != null)
                {
                    incomeTank = data.incomeTank;
                }
                // Covers both saved and default income tanks that lack decorations.
                if (incomeTank.tankDecItems == null)
                {
                    incomeTank.tankDecItems = InitNewTankDecorations();
                }
                if (data.catDecHold != null)
                {
                    // Goes through the catDecHold setter, which strips the DLC1 ids from the
                    // loaded set.
                    catDecHold = data.catDecHold;
                }
                if(data.curCatDec != null)
                {
                    curCatDec = data.curCatDec;
                }
                if(data.tankDecHold != null)
                {
                    tankDecHold = data.tankDecHold;
                }
                else
                {
                    // Same starting light, frame, sand and wall as ReSet.
                    tankDecHold.lightHold.Add(1);
                    tankDecHold.frameHold.Add(7401);
                    tankDecHold.sandHold.Add(7801);
                    tankDecHold.wallHold.Add(7201);
                }
                // Sand 7801 and wall 7201 are re-added even to saved holdings; light 1 and frame
                // 7401 are not.
                if (!tankDecHold.sandHold.Contains(7801))
                {
                    tankDecHold.sandHold.Add(7801);
                }
                if (!tankDecHold.wallHold.Contains(7201))
                {
                    tankDecHold.wallHold.Add(7201);
                }
                //贵族猫本地存档更换修复
                foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
                {
                    foreach (var npcInfo in mapInfo.unlockNpc.Values)
                    {
                        // Friend gift config keys are npc id * 10 + level, e.g. npc 802 at level 4
                        // reads key 8024; a gift found in neither propHold nor catDecHold is
                        // granted again.
                        if (npcInfo.level >= 4 && npcInfo.specialDialog == 0)
                        {
                            if (!propHold.ContainsKey(Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 4).gift) && !catDecHold.Contains(Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 4).gift))
                            {
                                int decorId = Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 4).gift;
                                Log.Info("道具缺失：" + decorId, false);
                                // Ids below 7000 go in as items through AddItem and 7000 to 7199
                                // as cat decorations; 7200 and above are logged but not granted.
                                if(decorId < 7000)
                                {
                                    Main.model.backPackModel.AddItem(decorId, 1);
                                }
                                else if(decorId < 7200)
                                {
                                    Main.model.backPackModel.AddCatDec(decorId);
                                }
                            }
                        }
                        if (npcInfo.level >= 2 && npcInfo.specialDialog == 0)
                        {
                            if (!propHold.ContainsKey(Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 2).gift) && !catDecHold.Contains(Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 2).gift))
                            {
                                // NPC 802's level-2 gift is skipped when prop 6010 is already
                                // held.
                                if (npcInfo.id != 802 || !propHold.ContainsKey(6010))
                                {
                                    int decorId = Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 2).gift;
                                    Log.Info("道具缺失：" + decorId, false);
                                    if (decorId < 7000)
                                    {
                                        Main.model.backPackModel.AddItem(decorId, 1);
                                    }
                                    else if(decorId < 7200)
                                    {
                                        Main.model.backPackModel.AddCatDec(decorId);
                                    }
                                }
                            }
                        }
                    }
                }
                //BUG修复
                if (goldCoin < -1_000_000_000)
                {
                    // Adds 2 × int.MaxValue = 4,294,967,294 in two steps, e.g. -4,294,966,000
                    // becomes 1,294.
                    goldCoin += int.MaxValue;
                    goldCoin += int.MaxValue;
                }
                if (allGoldCoin < -100_000_000)
                {
                    // Same shift for allGoldCoin, with a trigger of -100,000,000 instead of
                    // -1,000,000,000.
                    allGoldCoin += int.MaxValue;
                    allGoldCoin += int.MaxValue;
                }
            }
            else
            {
                ReSet();
            }
        }

        /// <summary>
        /// Restores new-game state: empty collections, the starting bait and tank decorations, a
        /// fresh income tank with random decorations, and businessman 80100.
        /// </summary>
        public void ReSet()
        {
            goldCoin = 0;
            allGoldCoin = 0;
            fishBasket.Clear();
            fishTank.Clear();
            baitHold.Clear();
            baitHold.Add(3002,40);
            banRefreshItem.Clear();
            propHold.Clear();
            propShopStock.Clear();
            lastShopRefreshTime = 0;
            appreciateTanks.Clear();
            incomeTank = new FishTankInfo();
            incomeTank.tankDecItems = InitNewTankDecorations();
            businessmanInfo = new BusinessmanInfo(80100);
            autoSellingSetting = new AutoSellingSetting();
            autoPurchasingSetting = new AutoPurchasingSetting();
            // Clears the existing set in place rather than assigning it, so the catDecHold setter
            // does not run.
            catDecHold.Clear();
            curCatDec = new CatDecorationSet();
            tankDecHold = new TankDecorationStorage();
            tankDecHold.lightHold.Add(1);
            tankDecHold.frameHold.Add(7401);
            tankDecHold.sandHold.Add(7801);
            tankDecHold.wallHold.Add(7201);
        }

        #region 商城

        /// <summary>
        /// Truncates UTC now to the hour, e.g. 14:37:12 to 14:00:00, and converts it with
        /// Main.dateMgr.GetTimeLong; when that key differs from lastShopRefreshTime the stock map
        /// is emptied, so each commodity falls back to its configured stock. Repeated calls within
        /// one hour change nothing.
        /// </summary>
        public void CheckShopRefresh()
        {
            System.DateTime t = System.DateTime.UtcNow;
            System.DateTime time = new System.DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0);
            long time2 = Main.dateMgr.GetTimeLong(time);
            if (time2 != lastShopRefreshTime)
            {
                lastShopRefreshTime = time2;
                propShopStock.Clear();
            }
        }
        // 获取当前时段随机出售的装饰品商品信息
        public List<Fg_commodity> GetCurrentRandomDecor()
        {
            List<Fg_commodity> creList = new List<Fg_commodity>();
            // The pick count grows with businessman level through integer division: level 0 gives
            // 3, levels 1 and 2 give 4, levels 3 and 4 give 5.
            int num = (businessmanInfo.level + 1) / 2 + 3;
            List<Fg_commodity> allavailable = new List<Fg_commodity>(); // 可用的装饰品选项
            for (int m = 0; m < Main.config.Fg_commodity.list.Count; m++)
            {
                Fg_commodity c = Main.config.Fg_commodity.list[m];
                // Only type 4 commodities that have stock and whose condition the businessman
                // level has reached.
                if (c.type == 4 && c.stock > 0 && c.condition <= businessmanInfo.level)
                {
                    allavailable.Add(c);
                }
            }
            // 根据当前时间生成伪随机数种子
            System.DateTime now = System.DateTime.UtcNow;
            // The seed depends only on UTC month, day and hour (month 12, day 31, hour 23 gives
            // 1,231,230,000, within int range), so every call in the same hour yields the same
            // picks, matching CheckShopRefresh's hourly window.
            System.Random random = new System.Random(now.Month * 100000000 + now.Day * 1000000 + now.Hour * 10000);
            HashSet<int> selectedIndices = new HashSet<int>(); // 存储已选的装饰品索引，避免重复
            int bigFishTankCount = 0;
            // Above three picks, the first 14 available entries form one pool that supplies at
            // most one pick, so the target is min(num, 1 + entries beyond 14), e.g. 18 available
            // with num 5 gives min(5, 1 + 4) = 5.
            if(num > 3)
            {
                //前14个最多选一个，可选的不够时选完为止
                while (selectedIndices.Count < Mathf.Min(num, Mathf.Min(allavailable.Count, 1) + Mathf.Max(allavailable.Count - 14, 0))) // 随机选择num种装饰品
                {
                    int index = random.Next(0, allavailable.Count);
                    // A second or later draw from the first 14 is discarded, even when it repeats
                    // the index already chosen, and the loop keeps drawing.
                    if(index < 14)
                    {
                        bigFishTankCount++;
                        if(bigFishTankCount > 1)
                        {
                            continue;
                        }
                    }
                    selectedIndices.Add(index);
                }
            }
            else
            {
                // Picks min(num, available) distinct indices; the HashSet ignores repeat draws.
                while (selectedIndices.Count < Mathf.Min(num, allavailable.Count)) // 随机选择num种装饰品
                {
                    int index = random.Next(0, allavailable.Count);
                    selectedIndices.Add(index);
                }
            }
            foreach (int index in selectedIndices)
            {
                creList.Add(allavailable[index]);
            }
            return creList;
        }
        #endregion

        #region 提供外部调用的方法
        /// <summary>
        /// Negative num spends without touching allGoldCoin or favorability, and zero changes
        /// nothing and sends no event; with isShowEf the event carries the amount and the coin
        /// sound plays.
        /// </summary>
        public void AddCoin(int num, bool isShowEf = true)
        {
            goldCoin += num;
            if (num > 0)
            {
                allGoldCoin += num;
                // The achievement check receives the running total rather than this amount.
                AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.GoldCoin, Main.model.backPackModel.allGoldCoin);
                if (businessmanInfo != null)
                {
                    businessmanInfo.favorabilityLevel += num;
                }
            }
            if (num != 0)
            {
                if (isShowEf)
                {
                    Main.evtMgr.Send(EventType.OnMoneyChange, num);
                    AudioManager.Instance.PlayAudio("sfx_coin");
                }
                else
                {
                    Main.evtMgr.Send(EventType.OnMoneyChange);
                }
            }
        }
        /// <summary>
        /// Adds to an existing count or creates the entry, then notifies listeners once per call.
        /// </summary>
        public void AddBait(int baitId, int addNum)
        {
            if (baitHold.TryGetValue(baitId, out var num))
            {
                baitHold[baitId] += addNum;
            }
            else
            {
                baitHold[baitId] = addNum;
            }
            Main.evtMgr.Send(EventType.OnBaitNumChange);
        }
        /// <summary>
        /// Items with enter_backpack 0 are only applied through UseItem and never stored; auto-use
        /// items are applied and then stored as well.
        /// </summary>
        public void AddItem(int itemId, int addNum)
        {
            Fg_item itemCfg = Main.config.Fg_item.GetValue(itemId);
            if (itemCfg.enter_backpack == 0)//--跳过背包
            {
                UseItem(itemCfg, addNum);
                return;
            }
            if (itemCfg.use_pattern == 0)//--自动使用
            {
                UseItem(itemCfg, addNum);
            }
            // Non-stackable items are set to 1 whatever addNum is.
            if (itemCfg.stackable == 0)
            {
                propHold[itemId] = 1;
            }
            else
            {
                if (propHold.TryGetValue(itemId, out var num))
                {
                    propHold[itemId] += addNum;
                }
                else
                {
                    propHold[itemId] = addNum;
                }
            }
            // Receiving this item removes every item it replaces from propHold.
            if (itemCfg.replace_item.Length != 0)
            {
                for (int i = 0; i < itemCfg.replace_item.Length; i++)
                {
                    if (propHold.ContainsKey(itemCfg.replace_item[i]))
                    {
                        propHold.Remove(itemCfg.replace_item[i]);
                    }
                }
            }
        }
        /// <summary>
        /// A duplicate id only logs a warning; a new id raises the count passed to the
        /// CatDecorations achievement check.
        /// </summary>
        public void AddCatDec(int catDecId)
        {
            if (catDecHold.Contains(catDecId))
            {
                Log.Warning("已有装饰：" + catDecId);
                return;
            }
            catDecHold.Add(catDecId);
            AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.CatDecorations, catDecHold.Count);
        }
        /// <summary>
        /// 修改猫鱼装饰持有数量
        /// </summary>
        /// <param name="decorId">装饰ID</param>
        /// <param name="changeNum">变化量</param>
        public void ChangeTankDecorHold(int decorId, int changeNum = 1)
        {
            // The id picks the target: above 75000 nothing happens; above 17000 or with hundreds
            // digit 5 (7546 gives 75 % 10 = 5) it is a counted item in itemHold; digits 4, 3, 2
            // and 8 add the id once to frame, light, wall or sand, ignoring changeNum; any other
            // digit, such as light 1, is left untouched.
            if(decorId > 75000)
            {
                //猫装备
                return;
            }
            if(decorId > 17000 || decorId/100 % 10 == 5)
            {
                if (tankDecHold.itemHold.ContainsKey(decorId))
                {
                    tankDecHold.itemHold[decorId] += changeNum;
                }
                else
                {
                    tankDecHold.itemHold[decorId] = changeNum;
                }
                // A count at zero or below removes the key, e.g. 2 held with -3 gives -1 and the
                // entry is dropped.
                if (tankDecHold.itemHold[decorId] <= 0)
                {
                    tankDecHold.itemHold.Remove(decorId);
                }
            }
            else if(decorId/100 % 10 == 4)
            {
                if (!tankDecHold.frameHold.Contains(decorId))
                {
                    tankDecHold.frameHold.Add(decorId);
                }
            }
            else if (decorId / 100 % 10 == 3)
            {
                if (!tankDecHold.lightHold.Contains(decorId))
                {
                    tankDecHold.lightHold.Add(decorId);
                }
            }
            else if (decorId / 100 % 10 == 2)
            {
                if (!tankDecHold.wallHold.Contains(decorId))
                {
                    tankDecHold.wallHold.Add(decorId);
                }
            }
            else if (decorId / 100 % 10 == 8)
            {
                if (!tankDecHold.sandHold.Contains(decorId))
                {
                    tankDecHold.sandHold.Add(decorId);
                }
            }
        }
        #endregion
        #region 自动出售
        /// <summary>
        /// Walks backwards so RemoveAt is safe, sums all sold prices into one AddCoin credit, and
        /// sends OnFishCountChange even when nothing was sold.
        /// </summary>
        public void AutoSell()
        {
            int addCoin = 0;
            for (int i = fishBasket.Count - 1; i >= 0; i--)
            {
                if (!autoSellingSetting.ShouldRetain(fishBasket[i]))
                {
                    addCoin += fishBasket[i].price;
                    fishBasket.RemoveAt(i);
                }
            }
            AddCoin(addCoin);
            Log.Info(string.Format("自动出售：{0}", addCoin), false);
            Main.evtMgr.Send(EventType.OnFishCountChange);
        }
        #endregion
        #region 使用道具
        public void UseItem(int itemId, int useNum)
        {
            Fg_item itemCfg = Main.config.Fg_item.GetValue(itemId);
            UseItem(itemCfg, useNum);
        }
        public void UseItem(Fg_item itemCfg, int useNum)
        {
            // A consumable needs at least useNum held, otherwise it logs an error and returns
            // before any effect; a count reaching zero removes the key, so propHold keeps no zero
            // entries.
            if (itemCfg.consumable == 1)//--消耗道具
            {
                if (propHold.TryGetValue(itemCfg.id, out var num) && num >= useNum)
                {
                    if (num - useNum <= 0)
                    {
                        propHold.Remove(itemCfg.id);
                    }
                    else
                    {
                        propHold[itemCfg.id] = num - useNum;
                    }
                }
                else
                {
                    Debug.LogError("使用数量大于拥有数量！！！");
                    return;
                }
            }
            // Effects dispatch on function; any other value applies nothing beyond consumption.
            if (itemCfg.function == 1)//--解锁地图
            {
                UnlockMap(itemCfg);
            }
            else if (itemCfg.function == 2)//--增加渔获容量
            {
                AddFishBasketCapacity(itemCfg, useNum);
            }
            else if (itemCfg.function == 3)//--解锁鱼图鉴
            {
                UnLockFishInfo(itemCfg, useNum);
            }
            else if (itemCfg.function == 4)//--恢复撒饵数量
            {
                RestoreSprinkNum(itemCfg, useNum);
            }
            else if (itemCfg.function == 5)//--解锁界面
            {
                Main.evtMgr.Send(EventType.OnUnlockUI, itemCfg.id);
            }
            else if (itemCfg.function == 6)//--解锁装饰
            {
                Main.evtMgr.Send(EventType.OnUnlockDecoration, itemCfg.id);
            }
            else if (itemCfg.function == 7)//--鱼缸数量
            {
                // Adds exactly one tank with fresh random decorations, regardless of useNum.
                FishTankInfo fishTankInfo = new FishTankInfo();
                fishTankInfo.tankDecItems = InitNewTankDecorations();
                Main.model.backPackModel.appreciateTanks.Add(fishTankInfo);
            }
            else if (itemCfg.function == 9)//--自动出售间隔
            {
                // Shortens the interval by parameter[0] once per call; the sellingInterval getter
                // floors the result at 300.
                Main.model.backPackModel.autoSellingSetting.sellingInterval -= itemCfg.parameter[0];
            }
        }
        void UnlockMap(Fg_item itemCfg)
        {
            // Uses Dictionary.Add, so the map id must not already be in unlockMap.
            Main.model.mapModel.unlockMap.Add(itemCfg.parameter[0], new MapInfo(itemCfg.parameter[0]));
        }
        void AddFishBasketCapacity(Fg_item itemCfg, int useNum)
        {
            // Raises capacity by parameter[0] per use and sends a change event each time.
            for (int i = 0; i < useNum; i++)
            {
                Main.model.playerModel.basketCapacity += itemCfg.parameter[0];
                Main.evtMgr.Send(EventType.OnBasketCapacityChange);
            }
        }
        void UnLockFishInfo(Fg_item itemCfg, int num)
        {
            // Each use grants, when spot is 1, at most one uncollected entry with id above 13000
            // and up to 14000, plus the first uncollected fish of that spot with rare 3 or more
            // that is not hidden; collection values are stored as null.
            for (int i = 0; i < num; i++)
            {
                int spot = itemCfg.parameter[0];
                var cfgs = Main.config.Fg_fish.list;
                if (spot == 1)
                {
                    for (int j = 0; j < cfgs.Count; j++)
                    {
                        // Both scans stop early on ids beyond their range, which relies on
                        // Fg_fish.list being ordered by id, and by spot for the second scan.
                        if (cfgs[j].id > 14000)
                            break;
                        if (cfgs[j].id > 13000 && !Main.model.playerModel.collection.ContainsKey(cfgs[j].id))
                        {
                            Main.model.playerModel.collection.Add(cfgs[j].id, null);
                            break;
                        }
                    }
                }
                for (int j = 0; j < cfgs.Count; j++)
                {
                    if (cfgs[j].spot > spot || cfgs[j].id > 13000)
                        break;
                    if (cfgs[j].spot == spot && cfgs[j].rare >= 3 && cfgs[j].hidden != 1 && !Main.model.playerModel.collection.ContainsKey(cfgs[j].id))
                    {
                        Main.model.playerModel.collection.Add(cfgs[j].id, null);
                        break;
                    }
                }
            }
        }
        void RestoreSprinkNum(Fg_item itemCfg, int num)
        {
            // parameter[0] is the map id whose regionalSprinkleBait grows by num; that map must
            // already be in unlockMap.
            int mapId = itemCfg.parameter[0];
            Main.model.mapModel.unlockMap[mapId].regionalSprinkleBait += num;
            Main.evtMgr.Send(EventType.OnSprinkleBateNumChange);
        }
        #endregion
        /// <summary>
        /// Builds five decorations, three around a point with x in [-900, -700) and y in [-440,
        /// -360), two around one with x in [600, 800) and y in [-430, -350); ids are 7547 to 7555
        /// or 7556 to 7560, because integer Random.Range excludes its maximum.
        /// </summary>
        private List<TankDecItem> InitNewTankDecorations()
        {
            var decorationItems = new List<TankDecItem>();
            int x = Random.Range(-900, -700);
            int y = Random.Range(-440, -360);
            decorationItems.Add(new TankDecItem(7546 + Random.Range(1, 10), x + 40, y + 70));
            decorationItems.Add(new TankDecItem(7546 + Random.Range(10, 15), x - 40, y + 10));
            decorationItems.Add(new TankDecItem(7546 + Random.Range(1, 10), x + 120, y - 30));
            x = Random.Range(600, 800);
            y = Random.Range(-430, -350);
            decorationItems.Add(new TankDecItem(7546 + Random.Range(1, 10), x + 40, y + 30));
            decorationItems.Add(new TankDecItem(7546 + Random.Range(10, 15), x - 40, y - 30));
            return decorationItems;
        }
    }
}
