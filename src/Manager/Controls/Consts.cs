/*
 * Holds fixed game values in one lazily created instance: save file names, bait and NPC timings,
 * state strings, rarity and quality colors, the language-to-column table and assorted balance
 * numbers. Every readonly instance field gets its value once, in the constructor, and is read
 * elsewhere through Main.consts; PlayerData, for one, takes its initial baitRestoreRemainTime from
 * BAIT_RESTORE_TIME. A handful of timing values are instead static and writable, so they exist
 * without an instance and can be changed at runtime for all readers. Outside play mode Instance
 * returns null, so the readonly values are then unreachable through it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Framework
{
    public class Consts
    {
        private static Consts instance;
        public static Consts Instance()
        {
            if (!Application.isPlaying)
            {
                return null;
            }
            // The instance is built on the first call in play mode and reused for every later
            // call.
            if (instance == null)
            {
                instance = new Consts();
            }
            return instance;
        }
        
        
        /// <summary>
        /// Path fragments begin with '/' because DataSaveLoadFile joins them to
        /// Application.persistentDataPath or Application.dataPath by plain string concatenation.
        /// </summary>
        public  readonly string TEMP_FILE;
        public readonly string BACKUPS_FILE;
        /// <summary>
        /// All save names end in .sav, the pattern ClearAllData deletes by; a new save name without
        /// that extension would survive it.
        /// </summary>
        public readonly string FISHPOLEDATA_FILE_NAME;
        public readonly string MAPDATA_FILE_NAME;
        public readonly string BACKPACKDATA_FILE_NAME;
        public readonly string SETTINGDATA_FILE_NAME;
        public readonly string GUIDEDATA_FILE_NAME;

        public readonly string TAG_BTN_CLOSE;

        /// <summary>
        /// 单层诱食剂持续时间（秒）
        /// </summary>
        public readonly int BAIT_ONE_LAYER_HOLD_TIME;
        /// <summary>
        /// 诱食剂堆叠层数上限
        /// </summary>
        public readonly int BAIT_LAYER_LIMIT;

        /// <summary>
        /// These static fields are not readonly and not set in the constructor; their values come
        /// from the initializers, and any later assignment is seen by every reader.
        /// </summary>
        public static int DIALOG_ADD_FAVORABLE = 1;

        /// <summary>
        /// NPC_ARRIVAL_MIN_TIME 720 stays below NPC_ARRIVAL_MAX_TIME 1200, and NPC_LEAVE_MIN_TIME
        /// 300 below NPC_LEAVE_TIME 1200; keep each minimum under its partner when tuning.
        /// </summary>
        public static int NPC_ARRIVAL_MIN_TIME = 720;
        public static int NPC_ARRIVAL_MAX_TIME = 1200;
        public static int NPC_LEAVE_TIME = 1200;
        public static int NPC_LEAVE_MIN_TIME = 300;

        /// <summary>
        /// npc完成任务后，离开时间
        /// </summary>
        public static int NPC_FINISHED_LEAVE_TIME = 120;

        /// <summary>
        /// 餐厅小游戏冷却时间
        /// </summary>
        public static int MINIGAME_MIN_COOLDOWN = 700;
        public static int MINIGAME_MAX_COOLDOWN = 1100;

        /// <summary>
        /// 诱食剂恢复时间（秒）
        /// </summary>
        public readonly int BAIT_RESTORE_TIME;
        /// <summary>
        ///现实多少秒对应游戏一天，且 现实1天 == 游戏24小时
        /// </summary>
        public readonly float BAIT_TIME_RATE;

        #region 状态

        /// <summary>
        /// State names are lower-case strings; string equality in C# is case-sensitive, so whatever
        /// they are compared with must match exactly.
        /// </summary>
        public readonly string START;
        public readonly string IDLE;
        public readonly string OVER;
        public readonly string STRUGGLE;

        /// <summary>
        /// Five rarity colors, while the dark and light text sets below have six entries each and
        /// the quality set five, so the tiers do not line up one to one.
        /// </summary>
        public readonly Color RARE_COLOR_1;
        public readonly Color RARE_COLOR_2;
        public readonly Color RARE_COLOR_3;
        public readonly Color RARE_COLOR_4;
        public readonly Color RARE_COLOR_5;

        public readonly Color RARE_COLOR_TEXT_DARK_1;
        public readonly Color RARE_COLOR_TEXT_DARK_2;
        public readonly Color RARE_COLOR_TEXT_DARK_3;
        public readonly Color RARE_COLOR_TEXT_DARK_4;
        public readonly Color RARE_COLOR_TEXT_DARK_5;
        public readonly Color RARE_COLOR_TEXT_DARK_6;
        
        public readonly Color RARE_COLOR_TEXT_LIGHT_1;
        public readonly Color RARE_COLOR_TEXT_LIGHT_2;
        public readonly Color RARE_COLOR_TEXT_LIGHT_3;
        public readonly Color RARE_COLOR_TEXT_LIGHT_4;
        public readonly Color RARE_COLOR_TEXT_LIGHT_5;
        public readonly Color RARE_COLOR_TEXT_LIGHT_6;

        public readonly Color QUALITY_COLOR_TEXT_1;
        public readonly Color QUALITY_COLOR_TEXT_2;
        public readonly Color QUALITY_COLOR_TEXT_3;
        public readonly Color QUALITY_COLOR_TEXT_4;
        public readonly Color QUALITY_COLOR_TEXT_5;
        
        public readonly Color WHITE_TEXT_COLOR;
        public readonly Color RED_TEXT_COLOR;

        #endregion
        
        //维护多语言枚举和配表列名
        public readonly Dictionary<LanguageType, string> languageType;

        /// <summary>
        /// 垃圾类型数量
        /// </summary>
        public readonly int NUM_OF_TRASH_TYPES;

        //离线收益相关
        /// <summary>
        /// 挂机获取离线收益间隔(秒)
        /// </summary>
        public readonly int SLACK_OFF_INTERVAL;
        /// <summary>
        /// 挂机获取离线收益时间总长(秒)
        /// </summary>
        public readonly int SLACK_OFF_TIME;

        /// <summary>
        /// 日间时长
        /// </summary>
        public readonly float LENGTH_OF_THE_DAY;
        
        /// <summary>
        /// 商店等级达标条件1
        /// </summary>
        public readonly int SHOP_UPGRADE_COMPLETION_CONDITION_1;
        /// <summary>
        /// 商店等级达标条件2
        /// </summary>
        public readonly int SHOP_UPGRADE_COMPLETION_CONDITION_2;
        /// <summary>
        /// 全局道具商品等级达标数量
        /// </summary>
        public readonly int[] SHOP_UPGRADE_ALL_COMPLETION_CONTITION;
        /// <summary>
        /// 鱼挨饿时间(秒)
        /// </summary>
        public readonly int FISH_HUNGRY_TIME;

        /// <summary>
        /// 钓鱼双鱼概率
        /// </summary>
        public readonly float DOUBLE_FISHES_PROB;

        /// <summary>
        /// 迷你游戏时长(秒)
        /// </summary>
        public readonly int MINIGAME_DURATION;
        
        /// <summary>
        /// 解锁NPC钓鱼次数
        /// </summary>
        public readonly int UNLOCK_NPC_FISH_NUMBER;

        /// <summary>
        /// 作业水域
        /// </summary>
        public readonly string DRIFTING_WATERS;

        /// <summary>
        /// 点击按钮
        /// </summary>
        public readonly string CLICK_BUTTON;
        /// <summary>
        /// Numbered variants of the same string key, kept as separate fields rather than an array.
        /// </summary>
        public readonly string ENTER_BUTTON1;
        public readonly string ENTER_BUTTON2;
        public readonly string ENTER_BUTTON3;
        
        
        
        
        /// <summary>
        /// The only place the readonly fields can be assigned; Instance creates the single instance
        /// that runs it.
        /// </summary>
        public Consts()
        {
          
            // Save builds its temp folder as persistentDataPath + "/Temp" and names each temp file
            // after the save plus a GUID, e.g. .../Temp/SteamCloud_MapData.sav.<guid>.tmp.
            TEMP_FILE = "/Temp";
            BACKUPS_FILE = "/Backups";
            FISHPOLEDATA_FILE_NAME = "/SteamCloud_FishPoleData.sav";
            MAPDATA_FILE_NAME = "/SteamCloud_MapData.sav";
            BACKPACKDATA_FILE_NAME = "/SteamCloud_BackPackData.sav";
            SETTINGDATA_FILE_NAME = "/SteamCloud_SettingDatas.sav";
            GUIDEDATA_FILE_NAME = "/SteamCloud_GuideData.sav";

            TAG_BTN_CLOSE = "BtnClose";

            BAIT_ONE_LAYER_HOLD_TIME = 20;
            BAIT_LAYER_LIMIT = 5;
            // 600 seconds, ten minutes; a new PlayerData starts its baitRestoreRemainTime
            // countdown from this value.
            BAIT_RESTORE_TIME = 60 * 10;
            // Stored as a float, so an int divided by it yields a float instead of truncating.
            BAIT_TIME_RATE = 24;

            START = "start";
            IDLE = "idle";
            OVER = "over";
            STRUGGLE = "struggle";

            // Channels are written as 0–255 values over 255f, e.g. 237f/255f ≈ 0.929; the f suffix
            // matters, since integer 237/255 would be 0. Alpha is 1 throughout.
            RARE_COLOR_1 = new Color(237f/255f, 232f/255f, 210f/255f, 1);
            RARE_COLOR_2 = new Color(151f/255f, 183f/255f, 168f/255f, 1);
            RARE_COLOR_3 = new Color(150f/255f, 163f/255f, 176f/255f, 1);
            RARE_COLOR_4 = new Color(182f/255f, 148f/255f, 189f/255f, 1);
            RARE_COLOR_5 = new Color(221f/255f, 139f/255f, 78f/255f, 1);
            RARE_COLOR_TEXT_DARK_1 =new Color(148f/255f, 100f/255f, 56f/255f, 1);
            RARE_COLOR_TEXT_DARK_2 =new Color(79f/255f, 155f/255f, 104f/255f, 1);
            RARE_COLOR_TEXT_DARK_3 =new Color(79f/255f, 107f/255f, 156f/255f, 1);
            RARE_COLOR_TEXT_DARK_4 =new Color(126f/255f, 81f/255f, 156f/255f, 1);
            RARE_COLOR_TEXT_DARK_5 =new Color(231f/255f, 150f/255f, 22f/255f, 1);
            RARE_COLOR_TEXT_DARK_6 =new Color(159f/255f, 46f/255f, 53f/255f, 1);
            RARE_COLOR_TEXT_LIGHT_1 =new Color(183f/255f, 162f/255f, 135f/255f, 1);
            RARE_COLOR_TEXT_LIGHT_2 =new Color(79f/255f, 173f/255f, 110f/255f, 1);
            RARE_COLOR_TEXT_LIGHT_3 =new Color(78f/255f, 150f/255f, 221f/255f, 1);
            // A bare 1 stands for a full channel, the same as 255f/255f.
            RARE_COLOR_TEXT_LIGHT_4 =new Color(193f/255f, 100f/255f, 1, 1);
            RARE_COLOR_TEXT_LIGHT_5 =new Color(1, 156f/255f, 0, 1);
            RARE_COLOR_TEXT_LIGHT_6 =new Color(226f/255f, 37f/255f, 37f/255f, 1);
            QUALITY_COLOR_TEXT_1 = new Color(162f/255f, 128f/255f, 104f/255f, 1);
            QUALITY_COLOR_TEXT_2 = new Color(96f/255f, 112f/255f, 132f/255f, 1);
            QUALITY_COLOR_TEXT_3 = new Color(236f/255f, 146f/255f, 29f/255f, 1);
            QUALITY_COLOR_TEXT_4 = new Color(193f/255f, 67f/255f, 242f/255f, 1);
            QUALITY_COLOR_TEXT_5 = new Color(222f/255f, 94f/255f, 254f/255f, 1);
            
            // The three-argument Color constructor sets alpha to 1.
            WHITE_TEXT_COLOR =  new Color(255f/255f, 249f/255f, 222f/255f);
            RED_TEXT_COLOR =  new Color(207f/255f, 20f/255f, 33f/255f);
            
            
            
            

            #region 语言
        //维护枚举和列名
            languageType = new Dictionary<LanguageType, string>();
            // Each value must match an Fg_language property name exactly, case included: French
            // maps to "FR", not "fr". Dictionary.Add throws on a repeated key, so each
            // LanguageType may appear only once.
            languageType.Add(LanguageType.Chinese, "zh_CN");
            languageType.Add(LanguageType.TraditionalChinese, "zh_TW");
            languageType.Add(LanguageType.English, "en");
            languageType.Add(LanguageType.Japanese, "ja");
            languageType.Add(LanguageType.Korean, "ko");
            languageType.Add(LanguageType.German, "de");
            languageType.Add(LanguageType.Russian, "ru");
            languageType.Add(LanguageType.French, "FR");
            languageType.Add(LanguageType.LatinSpanish, "ES");
            languageType.Add(LanguageType.BrazilianPortuguese, "pt_BR");
            languageType.Add(LanguageType.Turkish, "TR");
            #endregion




            
            // 垃圾类型数量
            NUM_OF_TRASH_TYPES = 4;

            //离线收益相关
            // 挂机获取离线收益间隔(秒)
            SLACK_OFF_INTERVAL = 120;
            // 挂机获取离线收益时间总长(秒)
            SLACK_OFF_TIME = 90;

            // 日间时长
            LENGTH_OF_THE_DAY = 20 * 20;
            
            // 商店等级达标条件1
           SHOP_UPGRADE_COMPLETION_CONDITION_1 = 25;
            // 商店等级达标条件2
           SHOP_UPGRADE_COMPLETION_CONDITION_2 = 55;
           
           // 全局相应等级达标数量（基础工具）
           SHOP_UPGRADE_ALL_COMPLETION_CONTITION =  new[]
           {
               5,11,17,24,31,39,47,56,65,75
           };
           
            FISH_HUNGRY_TIME = 30;
            
            // A fraction, not a percentage: 0.25 means 25%.
            DOUBLE_FISHES_PROB = 0.25f;
            
            // 10 * 60 = 600 seconds, the same length as BAIT_RESTORE_TIME.
            MINIGAME_DURATION = 10 * 60;
            
            UNLOCK_NPC_FISH_NUMBER = 160;

            // Contains a space and capitals; any string comparison against it must match exactly.
            DRIFTING_WATERS = "Drifting Waters";

            CLICK_BUTTON = "ClickButton";
            ENTER_BUTTON1 = "EnterButton1";
            ENTER_BUTTON2 = "EnterButton2";
            ENTER_BUTTON3 = "EnterButton3";
        }
        
        
    }
}
