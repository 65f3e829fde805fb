/*
 * Drives the title screen. On start it loads saved settings and settles a language, using Steam's
 * UI language when none is stored. It then starts title music and runs three loads: config tables,
 * save data and image assets, each setting its own flag. Save data loads only after the config
 * tables finish, inside LoadConfigFinish. CheckAllLoadFinish runs after each load; once all three
 * flags are true it reveals the buttons, enables their localized labels and subscribes to language
 * changes. Button handlers are attached in OnEnable and detached in OnDisable.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Steamworks;
using System.Collections;
using Random = UnityEngine.Random;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class Login : MonoBehaviour
    {
        /// <summary>
        /// Container for the title buttons; it stays hidden until CheckAllLoadFinish activates it
        /// after every load is done.
        /// </summary>
        public GameObject btnGroup;
        public Button btnStart;
        public Button btnExit;
        public Button btnSetting;
        public Button btnCredits;
        public Button btnQuestionnaire;
        public Button btnPedia;
        /// <summary>
        /// Only its parent object is toggled, and only when the start button is pressed on a first
        /// launch.
        /// </summary>
        public PlayableDirector openingAnim;
        public Animator anim;
        public Image logo;
        public GameObject pageSetting;
        public GameObject pageCredits;

        /// <summary>
        /// Logo sprites per language, chosen in LoadLOGO; en is the fallback for every language
        /// without its own sprite.
        /// </summary>
        [Header("logos")]
        public Sprite en;
        public Sprite sc;
        public Sprite tc;
        public Sprite jp;
        public Sprite ko;

        #region 游戏启动时加载方法

        /// <summary>
        /// Completion flags for the three startup loads; each is set once by its loader, and the
        /// menu appears only when CheckAllLoadFinish sees all three true.
        /// </summary>
        private bool isLoadConfigFinish;
        private bool isLoadSaveDataFinish;
        private bool isLoadImageFinish;

        /// <summary>
        /// Listeners are added here and removed in OnDisable in matching pairs, so toggling the
        /// object does not stack duplicate handlers on a button.
        /// </summary>
        private void OnEnable()
        {
            btnStart.onClick.AddListener(OnClickBtnStart);
            btnExit.onClick.AddListener(OnClickBtnExit);
            btnSetting.onClick.AddListener(OnClickBtnSetting);
            btnCredits.onClick.AddListener(OnClickCredits);
            btnQuestionnaire.onClick.AddListener(OnClickBtnbtnQuestionnaire);           
            btnPedia.onClick.AddListener(OnClickBtnPedia);
            
           
        }

        private void OnDisable()
        {
            btnStart.onClick.RemoveListener(OnClickBtnStart);
            btnExit.onClick.RemoveListener(OnClickBtnExit);
            btnSetting.onClick.RemoveListener(OnClickBtnSetting);
            btnCredits.onClick.RemoveListener(OnClickCredits);
            btnQuestionnaire.onClick.RemoveListener(OnClickBtnbtnQuestionnaire);
            btnPedia.onClick.RemoveListener(OnClickBtnPedia); 
            // The language-change subscription is made in CheckAllLoadFinish rather than OnEnable,
            // so it has only this removal point; it exists only if all loads had finished.
            Main.evtMgr.Off(EventType.OnLanguageChange, LoadLOGO, this);
        }

        /// <summary>
        /// Order matters: logging and the models are initialized before settings are read, and the
        /// language is settled before LoadLOGO picks a sprite and before the loads reveal localized
        /// buttons.
        /// </summary>
        private void Start()
        {
            Log.Init();
            Log.Info("Game Version: " + Application.version);
            Main.model.Init();

            //加载设置数据
            if (Main.dataSave.TryLoadSetting(Main.consts.SETTINGDATA_FILE_NAME, out SettingData settingData))
            {
                // Stored volumes are pushed to the four mixer groups only when a settings file was
                // read; the default Init branch leaves the mixer untouched.
                Main.model.settingModel.Init(settingData);
                Common.Instance().SetVolume("Master", Main.model.settingModel.overallVolume);
                Common.Instance().SetVolume("BGM", Main.model.settingModel.bgmVolume);
                Common.Instance().SetVolume("SEM", Main.model.settingModel.semVolume);
                Common.Instance().SetVolume("EMM", Main.model.settingModel.emmVolume);
            }
            else
            {
                Main.model.settingModel.Init();
            }

            // A stored language other than None is kept; only an unset value falls through to
            // detection.
            if (Main.model.settingModel.languageType == LanguageType.None)
            {
                // Without a running Steam client, or if the language query throws, English is
                // used.
                if (SteamAPI.IsSteamRunning())
                {
                    try
                    {
                        string steamLang = SteamUtils.GetSteamUILanguage();
                        Log.Info("检测到Steam语言设置: " + steamLang);
                        Main.model.settingModel.languageType = ConvertSteamLanguage(steamLang);
                    }
                    catch (Exception e)
                    {
                        Log.Error(string.Format("读取steam语言设置出错：{0}，跟踪：{1}", e, e.StackTrace));
                        Main.model.settingModel.languageType = LanguageType.English;
                    }
                }
                else
                {
                    Log.Info("Steam未启动");
                    Main.model.settingModel.languageType = LanguageType.English;
                }
            }

            //播放标题界面音乐
            AudioManager.Instance.PlayMusic("start", true);
            AudioManager.Instance.SetMusicLoop(true);
            AudioManager.Instance.StopAmbSound();

            //设置帧率
            Application.targetFrameRate = Main.model.settingModel.otherSetting.fps;
            //读取dlc路径
            DLCManager.Instance().LoadDLCCatalog();

            // LoadLOGO takes an event-argument array so it can also serve as the OnLanguageChange
            // handler; here it is called directly with null to set the initial logo.
            LoadLOGO(null);
            logo.gameObject.SetActive(true);
            // LoadConfig and LoadImages start independently and can finish in either order, while
            // save data is chained behind the config load.
            LoadConfig();
            LoadImages();
            StartCoroutine(WindowControl());
        }

        /// <summary>
        /// Creates the aspect-ratio controller and then the window controller singletons, each
        /// after a 0.1 s wait, in that order.
        /// </summary>
        private IEnumerator WindowControl()
        {
            yield return new WaitForSeconds(0.1f);
            AspectRatioController.Instance();
            yield return new WaitForSeconds(0.1f);
            WindowController.Instance();
        }


        private void LoadSaveData()
        {
            // Each save file falls back to its model's default Init when TryLoad returns false, so
            // a missing file yields a fresh model and loading continues.
            if (Main.dataSave.TryLoad(Main.consts.FISHPOLEDATA_FILE_NAME, out PlayerData playerData))
            {
                Main.model.playerModel.Init(playerData);
            }
            else
            {
                Main.model.playerModel.Init();
            }

            if (Main.dataSave.TryLoad(Main.consts.MAPDATA_FILE_NAME, out MapData mapData))
            {
                Main.model.mapModel.Init(mapData);
            }
            else
            {
                Main.model.mapModel.Init();
            }

            if (Main.dataSave.TryLoad(Main.consts.BACKPACKDATA_FILE_NAME, out BackPackData backPackData))
            {
                Main.model.backPackModel.Init(backPackData);
            }
            else
            {
                Main.model.backPackModel.Init();
            }

            if (Main.dataSave.TryLoad(Main.consts.GUIDEDATA_FILE_NAME, out GuideData guideData))
            {
                Main.model.guideModel.Init(guideData);
            }
            else
            {
                Main.model.guideModel.Init();
            }

            // Set only after all four models are initialized, so CheckAllLoadFinish never reveals
            // the menu with a half-built model.
            isLoadSaveDataFinish = true;
            Log.Info("数据加载完毕");
            CheckAllLoadFinish();


        }

        private void LoadConfig()
        {
            // An empty dictionary means the config tables are not loaded yet, and the async load
            // reports back through LoadConfigFinish. If tables are already present, the callback
            // is invoked at once with null.
            if (ConfigData<object>.dataDic.Count == 0)
            {
                Main.utils.LoadConfigData(LoadConfigFinish);
            }
            else
            {
                LoadConfigFinish(null);
            }
        }

        private void LoadConfigFinish(object[] data)
        {
            // The flag is set and checked before LoadSaveData runs, so on this path the first
            // check still sees save data unfinished; the check inside LoadSaveData is the one that
            // can complete startup once images are in.
            isLoadConfigFinish = true;
            Log.Info("配置表加载完毕");
            CheckAllLoadFinish();

            LoadSaveData();
            // These two calls run only after the player, map, backpack and guide models have been
            // initialized.
            Main.utils.LoadConfigData();
            Main.utils.InitConfigDataMan();
        }

        private void LoadImages()
        {
            // Loads the Texture2D assets of the "images" entry asynchronously; the callback
            // ignores the assets themselves and only records completion.
            Main.assetMgr.LoadAssetsAsync<Texture2D>(new List<string>() { "images" }, (assets) =>
            {
                isLoadImageFinish = true;
                Log.Info("图片加载完毕");
                CheckAllLoadFinish();
            });
        }

        private void CheckAllLoadFinish()
        {
            // GetChild(0) expects each button's first child to carry a LanguageText; the labels
            // are enabled only after every load has finished.
            if (isLoadConfigFinish && isLoadSaveDataFinish && isLoadImageFinish)
            {
                btnGroup.SetActive(true);
                btnStart.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                btnExit.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                btnSetting.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                btnCredits.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                btnQuestionnaire.gameObject.SetActive(true);
                btnQuestionnaire.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                // Subscribed only after loading so later language changes swap the logo and toggle
                // the Pedia button; OnDisable removes it.
                Main.evtMgr.On(EventType.OnLanguageChange, LoadLOGO, this);
                AchievementManager.Instance();
                // The Pedia button is shown only for Simplified or Traditional Chinese; LoadLOGO
                // applies the same rule when the language changes later.
                if (Main.model.settingModel.languageType == LanguageType.Chinese ||
                    Main.model.settingModel.languageType == LanguageType.TraditionalChinese)
                {
                    btnPedia.gameObject.SetActive(true);
                    btnPedia.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
                }
            }
        }

        #endregion


        #region 按钮事件

        private void OnClickBtnStart()
        {
            // A first launch shows the opening animation's parent object. Otherwise the regular
            // transition animation object is activated, SwitchMusic is called with no track and 3,
            // and music looping is turned off.
            if (Main.model.guideModel.isFirstOpeningGame)
            {
                openingAnim.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                anim.gameObject.SetActive(true);
                AudioManager.Instance.SwitchMusic(null, 3);
                AudioManager.Instance.SetMusicLoop(false);
            }
        }

        private void OnClickBtnSetting()
        {
            pageSetting.SetActive(true);
        }

        private void OnClickBtnExit()
        {
            Main.utils.ExitGame();
        }

        private void OnClickBtnbtnQuestionnaire()
        {
            // Opens a language-specific survey page in the system browser for Simplified Chinese,
            // Traditional Chinese and English; any other language does nothing.
            switch (Main.model.settingModel.languageType)
            {
                case LanguageType.Chinese:
                    Application.OpenURL("https://survey.example/form/questionnaire-sc");
                    break;
                case LanguageType.TraditionalChinese:
                    Application.OpenURL("https://survey.example/form/questionnaire-tc");
                    break;
                case LanguageType.English:
                    Application.OpenURL("https://survey.example/form/questionnaire-en");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps Steam UI language codes to LanguageType; for example "koreana" gives Korean, while
        /// a code not listed, such as "spanish", falls to English.
        /// </summary>
        private LanguageType ConvertSteamLanguage(string steamLang)
        {
            switch (steamLang)
            {
                case "schinese":
                    return LanguageType.Chinese; // 简体中文
                case "tchinese":
                    return LanguageType.TraditionalChinese; // 繁体中文
                case "english":
                    return LanguageType.English; // 英语
                case "japanese":
                    return LanguageType.Japanese; // 日语
                case "koreana":
                    return LanguageType.Korean; // 韩语
                case "russian":
                    return LanguageType.Russian; // 俄语
                case "german":
                    return LanguageType.German; // 德语
                case "french":
                    return LanguageType.French; // 法语
                case "latam":
                    return LanguageType.LatinSpanish; // 拉丁美洲西班牙语
                case "brazilian":
                    return LanguageType.BrazilianPortuguese; // 巴西葡萄牙语
                case "turkish":
                    return LanguageType.Turkish; // 土耳其语
                default:
                    return LanguageType.English; // 默认返回英语
            }
        }

        /// <summary>
        /// Chinese, Japanese, Traditional Chinese and Korean have their own logo sprites; every
        /// other language, None included, uses en. The same call also shows or hides the Pedia
        /// button.
        /// </summary>
        private void LoadLOGO(object[] data)
        {

            // 检查当前语言类型并加载对应的 Logo 图片
            if (Main.model.settingModel.languageType == LanguageType.Chinese)
            {
                logo.sprite = sc;
            }
            else if (Main.model.settingModel.languageType == LanguageType.Japanese)
            {
                logo.sprite = jp;
            }
            else if (Main.model.settingModel.languageType == LanguageType.TraditionalChinese)
            {
                logo.sprite = tc;
            }
            else if (Main.model.settingModel.languageType == LanguageType.Korean)
            {
                logo.sprite = ko;
            }
            else
            {
                logo.sprite = en;
            }

            // 中文（简体、繁体）时显示百科按钮，否则隐藏

            if (Main.model.settingModel.languageType == LanguageType.Chinese ||
                Main.model.settingModel.languageType == LanguageType.TraditionalChinese)
            {
                btnPedia.gameObject.SetActive(true);
                btnPedia.transform.GetChild(0).GetComponent<LanguageText>().enabled = true;
            }
            else
            {
                btnPedia.gameObject.SetActive(false);
            }

        }
        private void OnClickCredits()
        {
            pageCredits.SetActive(true);
        }

        /// <summary>
        /// Opens a fixed external web page in the default browser; unlike the survey button, the
        /// link does not depend on the language.
        /// </summary>
        private void OnClickBtnPedia()
        {
            
            
                Application.OpenURL("https://www.gamersky.com/z/fischer-s-fishing-journey/?ref=ingame");
            
            
        }

        #endregion
    }
}
