using System;

namespace Framework
{
    /// <summary>
    /// 存放设置界面相关
    /// </summary>
    [Serializable]
    public class SettingData : ISaveData
    {
        /// <summary>
        /// 游戏窗口状态
        /// </summary>
        public WindowState windowState;

        /// <summary>
        /// 游戏的大小 
        /// </summary>
        public WindowInfo windowInfo;

        /// <summary>
        /// 语言类型
        /// </summary>
        public LanguageType languageType;

        /// <summary>
        /// 总音量
        /// </summary>
        public float overallVolume;

        /// <summary>
        /// BGM总音量
        /// </summary>
        public float bgmVolume;

        /// <summary>
        /// SEM总音量
        /// </summary>
        public float semVolume;

        /// <summary>
        /// EMM总音量
        /// </summary>
        public float emmVolume;

        /// <summary>
        /// 其他设置（如界面缩放等）
        /// </summary>
        public OtherSetting otherSetting;

        /// <summary>
        /// 当前游戏版本
        /// </summary>
        public string version;
    }
}
