/*
 * Saves game state by copying fields from the shared models under Main.model into fresh data
 * objects and handing each one to Main.dataSave. Instance creates a single component on demand.
 * Its Start launches a coroutine that saves at once and then once every 60 seconds, and some of
 * those passes also write into a timestamped backup directory. Quitting the application triggers
 * one more save without a backup. SaveAllData runs five section savers in a fixed order and holds
 * the static isSaving flag up while they run.
 */
using UnityEngine;
using Framework;
using System.Collections;

namespace ProjectCode
{
    public class GameSave : MonoBehaviour
    {
        /// <summary>
        /// Static, so other code can read it without the instance. It is true only while
        /// SaveAllData is running its section savers, and it stays true if one of them throws.
        /// </summary>
        public static bool isSaving = false;
        private static GameSave instance;
        private IEnumerator saveDataIE;

        /// <summary>
        /// Outside play mode this returns null, so editor-time callers get nothing and no
        /// GameObject is created. In play mode the first call builds a GameObject named GameSave
        /// with this component, and later calls return that same component.
        /// </summary>
        public static GameSave Instance()
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            if (instance == null)
            {
                GameObject go = new GameObject("GameSave");
                instance = go.AddComponent<GameSave>();
            }
            return instance;
        }

        private void Start()
        {
            // Stopping the stored coroutine first means a second Start on this component cannot
            // leave two save loops running side by side.
            if (saveDataIE != null)
            {
                StopCoroutine(saveDataIE);
            }

            saveDataIE = SaveDataIE();
            StartCoroutine(saveDataIE);
        }

        private void OnApplicationQuit()
        {
            SaveAllData();
        }

        private IEnumerator SaveDataIE()
        {
            // One WaitForSeconds object is created once and reused by every pass. Because each
            // pass waits after saving, pass n saves roughly n minutes after Start: pass 0 at once,
            // pass 1 at about 60 s, pass 15 at about 900 s.
            WaitForSeconds waitTime = new WaitForSeconds(60);

            int index = 0;
            bool needBackups;
            while (true)
            {
                needBackups = false;

                // The path is rebuilt each pass, so a timestamp suffix from an earlier backup pass
                // never carries over. On passes without a backup the base path is still passed on,
                // but isBackups stays false.
                var backUpsDir = Application.persistentDataPath + Main.consts.BACKUPS_FILE + "/";

                //index等于1是因为要立即保存一次；index为0的进行立即保存是为了防止重度闪退导致没有任何存档，用index等于1保存的时间去创建目录
                if (index == 1 || (index % 15 == 0 && index != 0))   // 每15分钟进行一次备份
                {
                    needBackups = true;
                    var time = Main.dateMgr.Now();

                    var year = Main.dateMgr.GetYear(time);
                    var month = Main.dateMgr.GetMonth(time);
                    var day = Main.dateMgr.GetDay(time);
                    var hour = Main.dateMgr.GetHour(time);
                    var minute = Main.dateMgr.getMin(time);
                    var second = Main.dateMgr.getSecond(time);

                    // The suffix is the year, then month, day, hour, minute and second. Each of
                    // the last five is padded to two digits, so a month of 3 adds 03 and a month
                    // of 12 adds 12. The year is appended unpadded.
                    backUpsDir += year.ToString();
                    backUpsDir += month > 9 ? month.ToString() : "0" + month.ToString();
                    backUpsDir += day > 9 ? day.ToString() : "0" + day.ToString();
                    backUpsDir += hour > 9 ? hour.ToString() : "0" + hour.ToString();
                    backUpsDir += minute > 9 ? minute.ToString() : "0" + minute.ToString();
                    backUpsDir += second > 9 ? second.ToString() : "0" + second.ToString();
                }

                index++;       // 对保存计数 + 1

                SaveAllData(needBackups, backUpsDir);

                yield return waitTime;
            }
        }

        /// <summary>
        /// Called with no arguments, as on quit, it writes only the normal save files. With
        /// isBackups true, the same directory string is handed to each section saver. The sections
        /// are written one after another on the calling thread.
        /// </summary>
        public void SaveAllData(bool isBackups = false, string backUpsDir = null)
        {
            isSaving = true;
            Log.Info("保存中...");
            SaveFishPoleData(isBackups, backUpsDir);
            SaveMapData(isBackups, backUpsDir);
            SaveBackPackData(isBackups, backUpsDir);
            SaveSettingData(isBackups, backUpsDir);
            SaveGuideData(isBackups, backUpsDir);
            isSaving = false;
            Log.Info("保存完毕！");
        }

        private void SaveBackPackData(bool isBackups = false, string backUpsDir = null)
        {
            // Copies each backpack field from the model into a new BackPackData, then writes it
            // under the backpack file name, passing the backup flag and directory through.
            BackPackData backPackData = new BackPackData();
            backPackData.goldCoin = Main.model.backPackModel.goldCoin;
            backPackData.fishBasket = Main.model.backPackModel.fishBasket;
            backPackData.baitHold = Main.model.backPackModel.baitHold;
            backPackData.allGoldCoin = Main.model.backPackModel.allGoldCoin;
            backPackData.banRefreshItem = Main.model.backPackModel.banRefreshItem;
            backPackData.propHold = Main.model.backPackModel.propHold;
            backPackData.fishTank = Main.model.backPackModel.fishTank;
            backPackData.propShopStock = Main.model.backPackModel.propShopStock;
            backPackData.lastShopRefreshTime = Main.model.backPackModel.lastShopRefreshTime;
            backPackData.businessmanInfo = Main.model.backPackModel.businessmanInfo;
            backPackData.autoSellingSetting = Main.model.backPackModel.autoSellingSetting;
            backPackData.autoPurchasingSetting = Main.model.backPackModel.autoPurchasingSetting;
            backPackData.appreciateTanks = Main.model.backPackModel.appreciateTanks;
            backPackData.incomeTank = Main.model.backPackModel.incomeTank;
            backPackData.catDecHold = Main.model.backPackModel.catDecHold;
            backPackData.curCatDec = Main.model.backPackModel.curCatDec;
            backPackData.tankDecHold = Main.model.backPackModel.tankDecHold;
            Main.dataSave.Save(backPackData, Main.consts.BACKPACKDATA_FILE_NAME, isBackups, backUpsDir);
        }

        private void SaveFishPoleData(bool isBackups = false, string backUpsDir = null)
        {
            PlayerData playerData = new PlayerData();
            playerData.attractionLevel = Main.model.playerModel.attractionLevel;
            playerData.distanceLevel = Main.model.playerModel.distanceLevel;
            playerData.strengthLevel = Main.model.playerModel.strengthLevel;
            playerData.sizeLevel = Main.model.playerModel.sizeLevel;
            playerData.tankLevel = Main.model.playerModel.tankLevel;
            playerData.baitId = Main.model.playerModel.baitId;
            playerData.sprinkleBaitRemainTime = Main.model.playerModel.sprinkleBaitRemainTime;
            playerData.curRemainSprinkleBateNum = Main.model.playerModel.curRemainSprinkleBateNum;
            playerData.lastRestoreBateTime = Main.model.playerModel.lastRestoreBateTime;
            // The save time is stamped from the date manager at the moment of saving rather than
            // read from the player model.
            playerData.lastSaveTime = Main.dateMgr.Now();
            playerData.collection = Main.model.playerModel.collection;
            playerData.basketCapacity = Main.model.playerModel.basketCapacity;
            playerData.baitChumLimit = Main.model.playerModel.baitChumLimit;
            playerData.baitRestoreRemainTime = Main.model.playerModel.baitRestoreRemainTime;
            playerData.timesOfSprinkleBait = Main.model.playerModel.timesOfSprinkleBait;
            playerData.timesOfTasksComplete = Main.model.playerModel.timesOfTasksComplete;

            Main.dataSave.Save(playerData, Main.consts.FISHPOLEDATA_FILE_NAME, isBackups, backUpsDir);
        }

        private void SaveMapData(bool isBackups = false, string backUpsDir = null)
        {
            MapData mapData = new MapData();

            mapData.mapId = Main.model.mapModel.curMapId;
            mapData.unlockMap = Main.model.mapModel.unlockMap;

            Main.dataSave.Save(mapData, Main.consts.MAPDATA_FILE_NAME, isBackups, backUpsDir);
        }

        private void SaveSettingData(bool isBackups = false, string backUpsDir = null)
        {
            // The backup arguments are not forwarded here. Settings go through SaveSetting with
            // only the file name, so a backup pass gives them no backup directory.
            SettingData settingData = new SettingData();

            settingData.windowState = Main.model.settingModel.windowState;
            settingData.windowInfo = Main.model.settingModel.windowInfo;
            settingData.languageType = Main.model.settingModel.languageType;
            settingData.overallVolume = Main.model.settingModel.overallVolume;
            settingData.bgmVolume = Main.model.settingModel.bgmVolume;
            settingData.semVolume = Main.model.settingModel.semVolume;
            settingData.emmVolume = Main.model.settingModel.emmVolume;
            settingData.otherSetting = Main.model.settingModel.otherSetting;
            // Stores the running application's version alongside the settings.
            settingData.version = Application.version;

            Main.dataSave.SaveSetting(settingData, Main.consts.SETTINGDATA_FILE_NAME);
        }

        private void SaveGuideData(bool isBackups = false, string backUpsDir = null)
        {
            GuideData guideData = new GuideData();
            guideData.isFirstOpeningGame = Main.model.guideModel.isFirstOpeningGame;
            guideData.completedGuides = Main.model.guideModel.completedGuides;

            Main.dataSave.Save(guideData, Main.consts.GUIDEDATA_FILE_NAME, isBackups, backUpsDir);
        }
    }
}
