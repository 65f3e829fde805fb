/*
 * Holds the player's gear levels, bait, bait-layer counter, basket size, fish catalogue and
 * counters, and loads them from a save. Gear and bait configs are cached and fetched again when
 * their level or id no longer matches the cached row. Init copies the saved values, caps gear
 * levels for saves from version "0.4" and rounds basket capacity up to a multiple of 10. It then
 * restores bait layers for the time passed since the last save. FishCataLogInfo is the catalogue
 * entry for one fish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class PlayerModel : IModel
    {
        private Fg_property _distanceCfg;
        private Fg_property _strengthCfg;
        private Fg_property _attractionCfg;
        private Fg_property _sizeCfg;
        private Fg_property _tankCfg;
        private Fg_bait _baitCfg;
        /// <summary>
        /// Keyed by fish id. MapModel.Init sums gotNum from these entries, and
        /// BusinessmanInfo.CheckReward reads their goalsCompleted.
        /// </summary>
        public Dictionary<int, FishCataLogInfo> collection = null;
        /// <summary>
        /// 背包容量
        /// </summary>
        public int basketCapacity;

        public int baitChumLimit = Main.consts.BAIT_LAYER_LIMIT; //饵料层数的上限，后续做成道具时作为道具属性添加。
        public int baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME; //饵料回复剩余时间 （随玩家数据保存、游戏重启后从保存数据中获取。初始化均为随饵料上限层数和饵料恢复时间。）
        public int timesOfSprinkleBait;//打窝次数
        public int timesOfTasksComplete;//提交任务次数

        /// <summary>
        /// Defaults for a new player, which Init keeps when there is no save.
        /// </summary>
        public PlayerModel()
        {
            this.distanceLevel = 40100;
            this.strengthLevel = 40200;
            this.attractionLevel = 40300;
            this.sizeLevel = 40400;
            this.tankLevel = 40599;
            this.baitId = 3002;
            this.sprinkleBaitRemainTime = 0; //抛洒饵料时间
            this.curRemainSprinkleBateNum = Main.consts.BAIT_LAYER_LIMIT;  //玩家初始化时(随玩家数据保存、游戏重启后从保存数据中获取)饵料层数为上限值
            this.lastRestoreBateTime = 0;//最后恢复饵料的时刻
            this.collection = new Dictionary<int, FishCataLogInfo>();//图鉴
            this.lastSaveTime = 0;//最后存储时间
            this.basketCapacity = 10; //初始化先给个大一点的，不进行扩容计算         正常给10

            this.baitChumLimit = Main.consts.BAIT_LAYER_LIMIT; //玩家个人饵料层数上限。后续做成道具sprinkleBait时作为道具属性添加。 
            this.baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME;
        }

        //当前所在地图和解锁的地图
        //所有钓具
        //成就列表（一般是稀罕鱼、钓鱼数量、钓鱼种类、钱数）

        public int distanceLevel { get; set; }
        /// <summary>
        /// The cached row is reused while its id equals distanceLevel, and changing the level
        /// reloads it on the next read. The other config getters below work the same way.
        /// </summary>
        public Fg_property distanceCfg
        {
            get
            {

                if (_distanceCfg == null || _distanceCfg.id != distanceLevel)
                {
                    _distanceCfg = Main.config.Fg_property.GetValue(distanceLevel);
                }
                return _distanceCfg;
            }
        }
        public int strengthLevel { get; set; }
        public Fg_property strengthCfg
        {
            get
            {

                if (_strengthCfg == null || _strengthCfg.id != strengthLevel)
                {
                    _strengthCfg = Main.config.Fg_property.GetValue(strengthLevel);
                }
                return _strengthCfg;
            }
        }
        public int attractionLevel { get; set; }
        public Fg_property attractionCfg
        {
            get
            {

                if (_attractionCfg == null || _attractionCfg.id != attractionLevel)
                {
                    _attractionCfg = Main.config.Fg_property.GetValue(attractionLevel);
                }
                return _attractionCfg;
            }
        }
        public int sizeLevel { get; set; }
        public Fg_property sizeCfg
        {
            get
            {

                if (_sizeCfg == null || _sizeCfg.id != sizeLevel)
                {
                    _sizeCfg = Main.config.Fg_property.GetValue(sizeLevel);
                }
                return _sizeCfg;
            }
        }
        public int tankLevel { get; set; }
        public Fg_property tankCfg
        {
            get
            {

                if (_tankCfg == null || _tankCfg.id != tankLevel)
                {
                    _tankCfg = Main.config.Fg_property.GetValue(tankLevel);
                }
                return _tankCfg;
            }
        }


        public int baitId { get; set; }
        public Fg_bait baitCfg
        {
            get
            {

                if (_baitCfg == null || _baitCfg.id != baitId)
                {
                    _baitCfg = Main.config.Fg_bait.GetValue(baitId);
                }
                return _baitCfg;
            }
        }

        public float sprinkleBaitRemainTime { get; set; }//多重抛竿剩余时间

        public int curRemainSprinkleBateNum { get; set; }//当前饵料剩余次数

        public long lastRestoreBateTime { get; set; }//最近一次饵料恢复的时间戳

        public long lastSaveTime { get; set; }

        public void Init(ISaveData saveData = null)
        {
            // Needs settingModel to be initialised first, with a version string of at least three
            // characters for Substring.
            string version = Main.model.settingModel.version.Substring(0, 3);
            PlayerData data = saveData as PlayerData;
            if (data == null)
            {
                return;
            }
            distanceLevel = data.distanceLevel;
            strengthLevel = data.strengthLevel;
            attractionLevel = data.attractionLevel;
            sizeLevel = data.sizeLevel;
            tankLevel = data.tankLevel;
            // Saves from version "0.4" have distance, strength and size capped at 40109, 40209 and
            // 40409.
            if(version == "0.4")
            {
                if (distanceLevel > 40109)
                {
                    distanceLevel = 40109;
                }
                if(strengthLevel > 40209)
                {
                    strengthLevel = 40209;
                }
                if( sizeLevel > 40409 )
                {
                    sizeLevel = 40409;
                }
            }
            // A tank level below 40500 is raised to 40503.
            if(tankLevel < 40500 )
            {
                tankLevel = 40503;
            }
            baitId = data.baitId;

            this.sprinkleBaitRemainTime = data.sprinkleBaitRemainTime;
            //饵料剩余数量恢复计算
            curRemainSprinkleBateNum = data.curRemainSprinkleBateNum;
            lastRestoreBateTime = data.lastRestoreBateTime;
            //饵料剩余数量恢复计算  和存储数据无关
            lastSaveTime = data.lastSaveTime;
            // Seconds since the last save, floored at 0.
            float t = (Main.dateMgr.Now() - lastSaveTime)/1000;
            t = MathF.Max(t, 0);
            // A save without a catalogue keeps the empty one made by the constructor.
            if (data.collection != null)
            {
                collection = data.collection;
            }
            // A capacity of zero or less takes config constant 1006. Any other value is rounded up
            // to a multiple of 10, so 23 becomes 30 and 40 stays 40.
            if (data.basketCapacity <= 0)
            {
                basketCapacity = Main.config.Fg_const.GetValue(1006).value;
            }
            else if (data.basketCapacity % 10 != 0)
            {
                basketCapacity = ((data.basketCapacity / 10) + 1) * 10;
            }
            else
            {
                basketCapacity = data.basketCapacity;
            }
            // A stored 0 means the value was not saved, so the default stays.
            if( data.baitChumLimit != 0 )
            {
                baitChumLimit = data.baitChumLimit;
            }
            if( data.baitRestoreRemainTime != 0 )
            {
                baitRestoreRemainTime = data.baitRestoreRemainTime;
            }


            //data部分在最前面统一重新赋值的时机
            if (curRemainSprinkleBateNum < baitChumLimit)
            {
                // Offline restore counts elapsed time in units of 9 seconds, and nothing happens
                // when the layers are already at the limit. The first layer arrives after the
                // remaining time and each further one after BAIT_RESTORE_TIME. With
                // BAIT_RESTORE_TIME 60, a remaining time of 20 and 150 units, restoreNum is 1 +
                // 130 / 60 = 3. If more than 3 layers are missing, the count rises by 3 and the
                // remaining time becomes 60 - 130 % 60 = 50; otherwise the layers fill and the
                // timer resets.
                int deltaTime = (int)(t / 9f);

                int restoreNum;
                int newNum = baitChumLimit - curRemainSprinkleBateNum;

                if (deltaTime > baitRestoreRemainTime)
                {
                    restoreNum = 1 + (deltaTime - baitRestoreRemainTime) / Main.consts.BAIT_RESTORE_TIME;
                    if (restoreNum >= newNum)
                    {
                        //补足上限 
                        baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME;
                        curRemainSprinkleBateNum = baitChumLimit;
                    }
                    else
                    {

                        baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME - (deltaTime - baitRestoreRemainTime) % Main.consts.BAIT_RESTORE_TIME;
                        curRemainSprinkleBateNum += restoreNum;
                    }
                }
                else
                {
                    // Too little time has passed for a layer, so only the countdown shrinks.
                    baitRestoreRemainTime = baitRestoreRemainTime - deltaTime;
                }
            }

            timesOfSprinkleBait = data.timesOfSprinkleBait;
            timesOfTasksComplete = data.timesOfTasksComplete;
        }

        /// <summary>
        /// Returns to new-player values, except that basket capacity comes from config constant
        /// 1006 instead of 10.
        /// </summary>
        public void ReSet()
        {
            distanceLevel = 40100;
            strengthLevel = 40200;
            attractionLevel = 40300;
            sizeLevel = 40400;
            tankLevel = 40599;
            baitId = 3002;
            sprinkleBaitRemainTime = 0; //抛洒饵料时间
            curRemainSprinkleBateNum = Main.consts.BAIT_LAYER_LIMIT;  //玩家初始化时(随玩家数据保存、游戏重启后从保存数据中获取)饵料层数为上限值
            lastRestoreBateTime = 0;//最后恢复饵料的时刻
            collection = new Dictionary<int, FishCataLogInfo>();//图鉴
            lastSaveTime = 0;//最后存储时间
            basketCapacity = Main.config.Fg_const.GetValue(1006).value;
            baitChumLimit = Main.consts.BAIT_LAYER_LIMIT;
            baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME;
        }
    }
    /// <summary>
    /// One catalogue entry per caught fish. BusinessmanInfo.CheckReward needs three entries in
    /// goalsCompleted for a region reward, and gotNum feeds the per-map fish count.
    /// </summary>
    [Serializable]
    public class FishCataLogInfo  //这是存档中应显示在图鉴上的记录内容
    {
        /// <summary>  //星标解锁条件
        /// 条件1:闪光鱼
        /// 条件2：重量-质量100%
        /// </summary>
        public bool glitterUnlocked;    //为真星标（3:普通星标       4:闪光星标）

        ////////////重量是作为sprite切换的因素之一，因此不单独当做一条goal放入下面的hashset里面，而是在计算图鉴完成度时看这条鱼是否记录了maxWeight（只看有没有，不需要数值，单纯计算图鉴完成与否）
        public float maxWeight;   //有最重记录还是没最重记录 质量100%    0 没记录 -1 起点

        public int gotNum;   //待扩展成就监听项 旧角色携带的已完成成就与新成就

        public bool newBadge;  //看一次之后消失 用于之后显示

        //任务条件
        public HashSet<FishGoals> goalsCompleted = new HashSet<FishGoals>(); //旧角色携带的已完成任务与

        public bool isNew = true;  //之后用于新建用途


        public FishCataLogInfo(bool isGlitter, float weight)
        {
            glitterUnlocked = isGlitter;
            maxWeight = weight;
        }
    }
}
