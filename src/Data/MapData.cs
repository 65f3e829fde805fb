using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// 存储选了哪个水域
    /// 解锁了哪些水域
    /// </summary>
    [Serializable]
    public class MapData : ISaveData
    {
         /// <summary>
        /// 选择的水域id
        /// </summary>
        public int mapId;

        /// <summary>
        /// 解锁了哪些水域
        /// </summary>
        public Dictionary<int, MapInfo> unlockMap;
    }
}
