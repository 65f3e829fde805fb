using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// Field initializers run on construction and read Main.consts. Outside play mode Main.consts
    /// is null, so creating a PlayerData there throws a NullReferenceException. The restore timer
    /// starts at BAIT_RESTORE_TIME, 600 seconds, and collection starts null.
    /// </summary>
    [Serializable]
    public class PlayerData : ISaveData
    {
        /// <summary>
        /// 距离强化等级
        /// </summary>
        public int distanceLevel = 0;
        /// <summary>
        /// 拉力强化等级
        /// </summary>
        public int strengthLevel = 0;
        /// <summary>
        /// 柔软度强化等级
        /// </summary>
        public int attractionLevel = 0;
        /// <summary>
        /// 耐久度强化等级
        /// </summary>
        public int sizeLevel = 0;
        /// <summary>
        /// 鱼槽等级
        /// </summary>
        public int tankLevel = 0;
        /// <summary>
        /// 鱼篓等级
        /// </summary>
        public int basketLevel = 0;

        /// <summary>
        /// 目前在使用的诱食剂
        /// </summary>
        public int baitId;
        /// <summary>
        /// 目前这一整个诱食剂持续的剩余时间(s)
        /// </summary>
        public float sprinkleBaitRemainTime;
        /// <summary>
        /// 当前剩余的诱食剂数量
        /// </summary>
        public int curRemainSprinkleBateNum;

        /// <summary>
        /// 诱食剂恢复剩余时间(s)，归零时生成1个诱食剂
        /// </summary>
        public int baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME;
        /// <summary>
        /// 上次诱食剂自动恢复时的时间戳（computer time）
        /// </summary>
        public long lastRestoreBateTime;

        
        
        /// <summary>
        /// 上次游戏时间戳
        /// </summary>
        public long lastSaveTime = 0;

        /// <summary>
        /// 鱼类图鉴 == 背包的 鱼简表
        /// </summary>
        public Dictionary<int, FishCataLogInfo> collection = null;

        /// <summary>
        /// 篓个数
        /// </summary>
        public int basketCapacity;

        /// <summary>
        /// 当前诱饵携带上限
        /// </summary>
        public int baitChumLimit;

        /// <summary>
        /// 使用诱食剂次数
        /// </summary>
        public int timesOfSprinkleBait;
        
        /// <summary>
        /// 交付任务总次数
        /// </summary>
        public int timesOfTasksComplete;
    }
}
