/*
 * Defines the saved inventory records and settings that BackPackModel holds. FishInfo stores a
 * catch by config id and derives price, tank income and task or decor status from the Fg_fish
 * config on each access. AutoSellingSetting decides which fish AutoSell keeps, and
 * AutoPurchasingSetting spends coins on bait and hourly decor through BackPackModel. The tank and
 * cat decoration classes hold chosen and owned decoration ids with their starting defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    [System.Serializable]
    public class FishInfo
    {
        public int fishCfgId;
        public float weight;
        public FishVersion fishVersion;  
        public long getTime;
        public bool isTrash;
        public bool isLocked;
        public bool isNew;
        public long lastEatTime;

        public FishInfo() { }

        // 构造函数  
        public FishInfo(Fg_fish _fishCfg, float _weight, FishVersion _fishVersion)
        {
            // Stamps getTime from Main.dateMgr.Now and marks the catch new and unlocked.
            fishCfgId = _fishCfg.id;
            weight = _weight;
            fishVersion = _fishVersion;
            getTime = Main.dateMgr.Now();
            isTrash = false;
            isNew = true;
            isLocked = false;
        }
        // 为垃圾初始化  
        public FishInfo(bool _isTrash, int fishId)
        {
            // Trash entries get the Normal version and zero weight, and isNew stays false.
            isTrash = _isTrash;
            fishCfgId = fishId;
            fishVersion = FishVersion.Normal;
            getTime = Main.dateMgr.Now();
        }

        public Fg_fish fishCfg
        {
            get
            {
                // Each read does a config lookup by fishCfgId; nothing is cached.
                return Main.config.Fg_fish.GetValue(fishCfgId);
            }
            set
            {
                fishCfgId = value.id;
            }
        }

        public int price
        {
            get
            {
                // Trash sells at its config price; other catches score weight against the config
                // and convert that score, with the version, to income through Common.
                if (isTrash)
                {
                    return fishCfg.price;
                }
                else
                {
                    return Common.Instance().GetFishIncome(Common.Instance().GetFishScore(weight, fishCfg), fishCfg, fishVersion);
                }
            }
        }

        public int tankIncome
        {
            get
            {
                // One third of price, rounded, e.g. 100 gives 33.33 and so 33, and 50 gives 16.67
                // and so 17.
                return Mathf.RoundToInt(price / 3f);
            }
        }

        //任务道具
        public bool isTaskItem
        {
            get
            {
                // Integer division on the id, e.g. 18005 / 1000 = 18.
                return fishCfg.id / 1000 == 18;
            }
        }

        //装饰品
        public bool isDecorItem
        {
            get
            {
                // Same test for the 17 range, e.g. 17020 / 1000 = 17.
                return fishCfg.id / 1000 == 17;
            }
        }
    }
    [System.Serializable]
    public class AutoSellingSetting
    {
        public bool isOn = false;
        private int _sellingInterval = 3600;
        public int sellingInterval
        {
            get    //兼容旧存档  300=5min
            {
                // Values below 300 are raised and written back, e.g. 120 becomes 300, which also
                // floors the reductions made by item function 9.
                if (_sellingInterval < 300)
                {
                    _sellingInterval = 300;
                }
                return _sellingInterval;
            }
            set
            {
                _sellingInterval = value;
            }
        }
        private int _remainSeconds = 3600;
        public int remainSeconds
        {
            get    //兼容旧存档
            {
                // Clamped down to the current interval and stored, e.g. 3600 remaining with an
                // 1800 interval becomes 1800.
                if (_remainSeconds > sellingInterval)
                {
                    _remainSeconds = sellingInterval;
                }
                return _remainSeconds;
            }
            set
            {
                _remainSeconds = value;
            }
        }
        /// <summary>
        /// Rarity values, quality scores as ints and versions whose fish are kept.
        /// </summary>
        public HashSet<int> retainedRarities = new HashSet<int>();
        public HashSet<int> retainedQualities = new HashSet<int>();
        public HashSet<FishVersion> retainedVersions = new HashSet<FishVersion>();
        public bool retainedTreasures = true;
        public bool retainedRainbowGlitter = true;
        public bool applyingToSelectAll = true;

        //鱼是否要保留
        public bool ShouldRetain(FishInfo fishInfo)
        {
            // Keeps a fish if any rule matches: locked; a rainbow-score glitter fish while
            // retainedRainbowGlitter is on; a non-decor, non-trash fish whose rarity or score is
            // retained; any fish whose version is retained; every task item; or a decor item while
            // retainedTreasures is on. AutoSell sells everything else.
            if(fishInfo.isLocked || (retainedRainbowGlitter && fishInfo.fishVersion == FishVersion.Glitter 
                && Common.Instance().GetFishScore(fishInfo) == FishScore.Rainbow)
                || (!fishInfo.isDecorItem && !fishInfo.isTrash && retainedRarities.Contains(fishInfo.fishCfg.rare)) ||
                (!fishInfo.isDecorItem && !fishInfo.isTrash && retainedQualities.Contains((int)Common.Instance().GetFishScore(fishInfo))) ||
                (retainedVersions.Contains(fishInfo.fishVersion)) || fishInfo.isTaskItem || (fishInfo.isDecorItem && retainedTreasures))
            {
                return true;
            }
            return false;
        }
    }

    [System.Serializable]
    public class AutoPurchasingSetting
    {
        /// <summary>
        /// Master switch; turning it on runs CheckIfAutoPurchase at once, and the per-category
        /// setters only buy at once while it is on.
        /// </summary>
        public bool isOn { get; set; }
        public void SetAutoPurchase(bool on)
        {
            isOn = on;
            if (isOn)
                CheckIfAutoPurchase();
        }
        public bool autoPurchaseBait { get; set; }
        public void SetAutoPurchaseBait(bool on)
        {
            autoPurchaseBait = on;
            if (autoPurchaseBait && isOn)
                AutoPurchaseBait();
        }
        public bool autoPurchaseDecor { get; set; }
        public void SetAutoPurchaseDecor(bool on)
        {
            autoPurchaseDecor = on;
            if (autoPurchaseDecor && isOn)
                AutoPurchaseDecor();
        }
        public void CheckIfAutoPurchase()
        {
            if (!isOn) return;
            if (autoPurchaseBait)
                AutoPurchaseBait();
            if (autoPurchaseDecor)
                AutoPurchaseDecor();
        }
        private void AutoPurchaseBait()//--自动购买饵料
        {
            // totalAddCoin tracks coins committed so far, so each later purchase is sized against
            // the balance minus earlier buys; the single AddCoin at the end deducts the total.
            int totalAddCoin = 0;
            foreach (Fg_commodity commodityCfg in Main.config.Fg_commodity.list)
            {
                if (commodityCfg.condition <= Main.model.backPackModel.businessmanInfo.level && commodityCfg.type == 1)
                {
                    // Bait already above 1000 is skipped, and a missing entry reads as 0 through
                    // the out default.
                    if (!Main.model.backPackModel.baitHold.TryGetValue(commodityCfg.item_id, out int baitNum) || baitNum <= 1000)
                    {
                        // Quantity is the smallest of what is affordable, the remaining stock and
                        // the room up to 1000, e.g. 5,000 coins at price 30 gives 166, stock 100
                        // cuts it to 100, and 950 held cuts it to 50.
                        int buyableNum = Mathf.FloorToInt((Main.model.backPackModel.goldCoin - totalAddCoin) / commodityCfg.price);
                        if (!Main.model.backPackModel.propShopStock.TryGetValue(commodityCfg.id, out int stock))
                        {
                            stock = commodityCfg.stock;
                        }
                        if (buyableNum > stock)
                        {
                            buyableNum = stock;
                        }
                        if (buyableNum + baitNum > 1000)
                        {
                            buyableNum = 1000 - baitNum;
                        }
                        if (buyableNum > 0)
                        {
                            // Stores the reduced stock so later calls this hour see it, until
                            // CheckShopRefresh clears the map.
                            Main.model.backPackModel.propShopStock[commodityCfg.id] = stock - buyableNum;
                            Main.model.backPackModel.AddBait(commodityCfg.item_id, buyableNum);
                            totalAddCoin += commodityCfg.price * buyableNum;
                        }
                    }
                }
            }
            if (totalAddCoin > 0)
            {
                // A negative AddCoin lowers goldCoin without raising allGoldCoin.
                Main.model.backPackModel.AddCoin(-totalAddCoin);
                Main.evtMgr.Send(EventType.OnBaitNumChange);
                Main.evtMgr.Send(EventType.OnRefreshPageShop);
            }
        }
        private void AutoPurchaseDecor()
        {
            int totalAddCoin = 0;
            // Buys from the current hour's random picks, sizing each purchase the same way as bait
            // but capping the count in itemHold at 20.
            List<Fg_commodity> decorList = Main.model.backPackModel.GetCurrentRandomDecor();
            for (int i = 0; i < decorList.Count; i++)
            {
                Fg_commodity commodityCfg = decorList[i];
                if (!Main.model.backPackModel.tankDecHold.itemHold.TryGetValue(commodityCfg.item_id, out int decoNum) || decoNum <= 20)
                {
                    int buyableNum = Mathf.FloorToInt((Main.model.backPackModel.goldCoin - totalAddCoin) / commodityCfg.price);
                    if (!Main.model.backPackModel.propShopStock.TryGetValue(commodityCfg.id, out int stock))
                    {
                        stock = commodityCfg.stock;
                    }
                    if (buyableNum > stock)
                    {
                        buyableNum = stock;
                    }
                    if (buyableNum + decoNum > 20)
                    {
                        buyableNum = 20 - decoNum;
                    }
                    if (buyableNum > 0)
                    {
                        Main.model.backPackModel.propShopStock[commodityCfg.id] = stock - buyableNum;
                        Main.model.backPackModel.ChangeTankDecorHold(commodityCfg.item_id, buyableNum);
                        totalAddCoin += commodityCfg.price * buyableNum;
                    }
                }
            }
            if (totalAddCoin > 0)
            {
                Main.model.backPackModel.AddCoin(-totalAddCoin);
                Main.evtMgr.Send(EventType.OnRefreshPageShop);
            }
        }
    }

    public class FishTankInfo
    {
        private List<FishInfo> _fishInfos = new List<FishInfo>();
        public List<FishInfo> fishInfos
        {
            get
            {
                return _fishInfos;
            }
            set
            {
                _fishInfos = value;
            }
        }
        /// <summary>
        /// Defaults 1, 7401, 7801 and 7201 match the starting holdings that ReSet puts in
        /// TankDecorationStorage.
        /// </summary>
        public int currentLight { get; set; } = 1;
        private int _currentFrame = 7401;
        public int currentFrame
        {
            get
            {
                return _currentFrame;
            }
            set
            {
                _currentFrame = value;
            }
        }
        public int currentSand { get; set; } = 7801;
        public int currentWall { get; set; } = 7201;
        /// <summary>
        /// Null until BackPackModel fills it with InitNewTankDecorations.
        /// </summary>
        public List<TankDecItem> tankDecItems;
    }

    public class CatDecorationSet
    {
        private int _catDecFront = 0;
        public int catDecFront
        {
            get
            {
                return _catDecFront;
            }
            set
            {
                _catDecFront = value;
            }
        }
        private int _catDecBack = 0;
        public int catDecBack
        {
            get
            {
                return _catDecBack;
            }
            set
            {
                _catDecBack = value;
            }
        }
        public int catDecMiddle
        {
            get; set;
        }
        private int _catDecBasket = 0;
        public int catDecBasket
        {
            get
            {
                return _catDecBasket;
            }
            set
            {
                _catDecBasket = value;
            }
        }
        private int _catDecHat = 0;
        public int catDecHat
        {
            get
            {
                // Values below 7150 are raised to 7150 and stored on read, so an unset hat reads
                // as 7150.
                if (_catDecHat < 7150)
                {
                    _catDecHat = 7150;
                }
                return _catDecHat;
            }
            set
            {
                _catDecHat = value;
            }
        }
    }

    public class TankDecorationStorage
    {
        /// <summary>
        /// Owned variants per slot, each id kept once by the HashSets; itemHold counts placeable
        /// items, and ChangeTankDecorHold drops keys whose count reaches zero.
        /// </summary>
        public HashSet<int> lightHold = new HashSet<int>();
        public HashSet<int> frameHold = new HashSet<int>();
        public HashSet<int> sandHold = new HashSet<int>();
        public HashSet<int> wallHold = new HashSet<int>();
        public Dictionary<int, int> itemHold = new Dictionary<int, int>();  //摆件道具
    }

    public class TankDecItem
    {
        public int id;
        public string instanceId;
        public float posX;
        public float posY;
        public bool flip;
        public TankDecItem(int _id, float _posX, float _posY)
        {
            id = _id;
            posX = _posX;
            posY = _posY;
            // Takes a new id from UniqueIDGenerator at construction; flip starts false.
            instanceId = UniqueIDGenerator.Instance.GenerateUniqueId();
        }
    }
}
