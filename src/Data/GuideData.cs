using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// 存储引导相关数据（首次打开游戏、已完成的引导ID）。
    /// </summary>
    [Serializable]
    public class GuideData : ISaveData
    {
        /// <summary>
        /// 是否首次打开游戏（决定是否进入引导界面）
        /// </summary>
        public bool isFirstOpeningGame;

        /// <summary>
        /// 已完成的引导节点ID列表
        /// </summary>
        public List<int> completedGuides;
    }
}
