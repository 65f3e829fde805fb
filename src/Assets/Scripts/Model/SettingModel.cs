/*
 * Holds the player's window, language, volume and miscellaneous settings. Init fills them from
 * saved SettingData, or from defaults when there is none, and then normalises the window: any size
 * under 640x360 becomes 1600x900, and the position is clamped so the window stays within the
 * current screen rect.
 */
using UnityEngine;

namespace Framework
{
    public class SettingModel : IModel
    {
        public WindowState windowState = WindowState.FullScreen;
        public WindowInfo windowInfo;
        public LanguageType languageType;
        public float overallVolume = 1.0f;
        public float bgmVolume = 1.0f;
        public float semVolume = 1.0f;
        public float emmVolume = 1.0f;
        public string version = "0.0";

        public OtherSetting otherSetting = new();

        public void Init(ISaveData saveData = null)
        {
            // A null save and a save of another type both take the defaults branch.
            var settingData = saveData as SettingData;

            var rect = WindowController.GetCurrentScreenInfo();

            if (settingData == null)
            {
                Log.Info("设置数据为空");

                windowInfo = new WindowInfo
                {
                    height = 900,
                    width = 1600,
                    posX = rect.Left,
                    posY = rect.Top,
                    Top = false
                };

                // Only a fresh profile takes the running build's version; a loaded profile keeps
                // the version it was saved with.
                version = Application.version;
            }
            else
            {
                Log.Info("加载设置数据");
                windowState = settingData.windowState;
                windowInfo = settingData.windowInfo;
                // A saved windowInfo equal to default(WindowInfo) gets the same 1600x900 default
                // as a fresh profile.
                if (windowInfo.Equals(default(WindowInfo)))
                {
                    windowInfo = new WindowInfo
                    {
                        height = 900,
                        width = 1600,
                        posX = rect.Left,
                        posY = rect.Top,
                        Top = false
                    };
                }
                languageType = settingData.languageType;
                overallVolume = settingData.overallVolume;
                bgmVolume = settingData.bgmVolume;
                semVolume = settingData.semVolume;
                emmVolume = settingData.emmVolume;
                version = settingData.version;

                if (settingData.otherSetting != null)
                {
                    otherSetting = settingData.otherSetting;
                }
            }

            // Example: 800x300 fails the height check, and both sides reset to 1600x900.
            if (windowInfo.height < 360 || windowInfo.width < 640)
            {
                Log.Info("窗口过小");
                windowInfo.width = 1600;
                windowInfo.height = 900;
            }


            //窗口位置修正
            windowInfo.posX = Mathf.Clamp(windowInfo.posX, rect.Left, rect.Right - windowInfo.width);
            // Example: screen left 0, right 1920 and width 1600 allow posX from 0 to 320, so a
            // saved 500 becomes 320.
            windowInfo.posY = Mathf.Clamp(windowInfo.posY, rect.Top, rect.Bottom - windowInfo.height);
        }

        private void ClearSaveData()
        {
        }

        public void ReSet()
        {
        }
    }

    public class OtherSetting
    {
        /// <summary>
        /// PopManager.OpenTip reads this flag to suppress FishTips and UnlockFishTips.
        /// </summary>
        public bool closeTips;
        public bool backgroundMute;
        public int fps = 60;
    }
}
