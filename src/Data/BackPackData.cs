using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// Every public field here is part of the JSON save written by DataSaveLoadFile.Save, so
    /// renaming one means existing saves no longer fill it and it keeps its default.
    /// </summary>
    [Serializable]
    public class BackPackData : ISaveData
    {
        /// <summary>
        /// 金币数量
        /// </summary>
        public long goldCoin;
        
        /// <summary>
        /// 由开始游戏算
        /// </summary>
        public long allGoldCoin;

        public List<FishInfo> fishBasket;

        public List<FishInfo> fishTank;

        /// <summary>
        /// Int keys are written as JSON object property names, so they are stored as strings and
        /// parsed back to ints on load.
        /// </summary>
        public Dictionary<int, int> baitHold;

        public Dictionary<int, int> propHold;

        #region 互动

        /// <summary>
        /// 商店刷新禁止刷出的物品（玩家自己设置的）
        /// </summary>
        public List<int> banRefreshItem;

        /// <summary>
        /// 商店道具商品库存【动态生成】
        /// </summary>
        public Dictionary<int, int> propShopStock;


        /// <summary>
        /// 记录商店上一次刷新的时间
        /// </summary>
        public long lastShopRefreshTime;


        /// <summary>
        /// 记录商人订单信息
        /// </summary>
        public BusinessmanInfo businessmanInfo;

        /// <summary>
        /// 记录参赛水槽的信息，养启水槽信息
        /// </summary>
        public List<FishTankInfo> appreciateTanks;

        /// <summary>
        /// 记录提现水槽的信息，养启水槽信息
        /// </summary>
        public FishTankInfo incomeTank;

        #endregion

        #region 装饰

        /// <summary>
        /// 猫窝装饰库
        /// </summary>
        public HashSet<int> catDecHold;

        /// <summary>
        /// 猫窝装饰使用中
        /// </summary>
        public CatDecorationSet curCatDec;

        /// <summary>
        /// 鱼缸装饰库
        /// </summary>
        public TankDecorationStorage tankDecHold;

        #endregion
        
        public AutoSellingSetting autoSellingSetting;
        
        public AutoPurchasingSetting autoPurchasingSetting;


    }
}
