/*
 * Drives the main fishing-screen overlay: its buttons open popups through Main.popMgr or broadcast
 * events through Main.evtMgr, and event handlers keep the counters, weather icon, clock and bait
 * displays in step with the models under Main.model. Handlers are subscribed in OnEnable and
 * removed in OnDisable with matching pairs; Start then calls several of them with null data to
 * fill the first display. Two coroutines run alongside: a one-second tick that sends OnDayChange
 * once near game hour 4, and a countdown for the sprinkle-bait timer that is restarted through the
 * shared sprinkleBaitIE field. Entering and leaving the campsite go through a short delayed
 * Invoke, with the static isInCampsite flag and Campsite.isInTransition marking the state in
 * between.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class HUD : MonoBehaviour
    {
        public Button btnCollection; // 图鉴按钮
        public Button btnFishBasket; // 鱼筐按钮
        public Button btnToolbox; // 工具箱按钮
        public Button btnCampsite; // 营地按钮
        public Button btnCloseCampsite; // 关闭营地按钮
        public Button btnFishTank; // 鱼缸按钮
        public Button btnClock; // 时钟按钮
        public Button btnHide; // 隐藏按钮
        public GameObject showHideBtnArea; // 显示/隐藏按钮
        public Button btnSetting; // 设置按钮
        public Button btnDesktopPet; // 桌宠按钮
        public GameObject desktopPetObject; // 桌宠
        public Button btnUpgrade; // 升级按钮
        public Button btnChat; // 交谈按钮
        public Text showText; // 显示tips
        public Text fishCountText; // 鱼蛋数量
        public Text moneyText; // 守护值
        public Image weatherImage; // 天气显示
        /// <summary>
        /// Static, so every HUD shares it; set true as soon as entry to the campsite starts but set
        /// false only after the delayed CloseCampsite runs, and read by OpenTank, OnClickBtnChat
        /// and OnWindowStateChange.
        /// </summary>
        public static bool isInCampsite;
        public Text timeText; // 时间
        public Text baitText; // 诱饵剩余数量
        public Text catalogText; // 目录完成比例
        public Animation clockAnim; // 时钟动画
        public Transform sprinkleBaitInfo; // 撒饵信息
        public Text spinkleTime; // 撒饵剩余时间
        public Text remainSpinkle; // 可用撒饵次数
        public GameObject fishForecast; // 预报按钮
        public ParticleSystem transitionCar; // 过渡小车
        public Animation transitionFast; // 过渡光效
        public Text version; // 版本号


        bool isRodLifting;
        /// <summary>
        /// Flips on each press of the hide button and picks which of the two branches in
        /// OnClickBtnHide runs.
        /// </summary>
        bool isHidingUI; // 正处于UI隐藏中
        /// <summary>
        /// Latch set by SetTimeShow when the day-change window is hit, so OnDayChange is sent once;
        /// ShowTimeAndWeather clears it after five one-second ticks.
        /// </summary>
        bool TimeAndWeatherChanged; // 时间显示天气是否已经变化
        void Start()
        {
            // Reset on every Start because the static flag would otherwise carry over from an
            // earlier HUD instance.
            isInCampsite = false;
            if (!Main.model.backPackModel.propHold.ContainsKey(6008) && !Main.model.backPackModel.propHold.ContainsKey(6010)) clockAnim.gameObject.SetActive(false); // 当没有时钟与其强化时关闭时钟
            if (!Main.model.backPackModel.propHold.ContainsKey(6021)) fishForecast.SetActive(false); // 当没有预测仪时关闭预报按钮
            if (Main.model.playerModel.tankCfg.id == 40599) btnFishTank.gameObject.SetActive(false); // 第一套鱼缸时关闭鱼缸按钮

            // The handlers called below ignore their data argument, so null is passed just to run
            // their refresh logic for the first frame.
            StartFishing();
            StartCoroutine(ShowTimeAndWeather());
            OnRecvWeatherChange(null);
            OnBaitNumChange(null);
            OnUnlockFish(null);
            OnWindowStateChange(null);
            SetCanUseSprinkleBaitNum(null);
            if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0) // 加载地图时如果还剩撒饵时间的话显示
            {
                // Stopping the stored enumerator before starting a new one keeps only one
                // countdown running; the same pattern appears in OnRecvSpotChange and
                // OnClickBtnSprinkleBait.
                if (sprinkleBaitIE != null) StopCoroutine(sprinkleBaitIE);
                sprinkleBaitIE = SprinkleBaitIE();
                StartCoroutine(sprinkleBaitIE);
            }
            // The chat button shows only when at least one of the three businessman counters is
            // non-zero; OnRecvOnBusinussManUpgrade and OnRecvCloseBtnChat change it later.
            if(Main.model.backPackModel.businessmanInfo.specialDialog == 0 && Main.model.backPackModel.businessmanInfo.rewardToBeCollected == 0 && Main.model.backPackModel.businessmanInfo.sideStoryDialog == 0)
            {
                btnChat.gameObject.SetActive(false);
            }
            else
            {
                btnChat.gameObject.SetActive(true);
            }
            version.text = Application.version;
        }
        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so these subscriptions are in place before
            // Start's first refresh; every line here has a matching removal in OnDisable, and a
            // new subscription needs both.
            btnCollection.onClick.AddListener(OnClickBtnCollection);
            btnFishBasket.onClick.AddListener(OnClickBtnBasket);
            btnToolbox.onClick.AddListener(OnClickBtnToolbox);
            btnHide.onClick.AddListener(OnClickBtnHide);
            btnCampsite.onClick.AddListener(OnClickBtnCampsite);
            btnCloseCampsite.onClick.AddListener(OnClickBtnCloseCampsite);
            btnClock.onClick.AddListener(OnClickBtnClock);
            btnFishTank.onClick.AddListener(OnClickBtnFishTank);
            btnDesktopPet.onClick.AddListener(OnClickBtnDesktopPet);
            btnSetting.onClick.AddListener(OnClickBtnSetting);
            btnUpgrade.onClick.AddListener(OnClickBtnUpgrade);
            btnChat.onClick.AddListener(OnClickBtnChat);
            Main.evtMgr.On(EventType.OnClickTank, OnClickTank, this);
            Main.evtMgr.On(EventType.OnMoneyChange, OnMoneyChange, this);
            Main.evtMgr.On(EventType.OnBaitNumChange, OnBaitNumChange, this);
            // A language change reuses the bait handler because the bait label can hold localized
            // text instead of a number.
            Main.evtMgr.On(EventType.OnLanguageChange, OnBaitNumChange, this);
            Main.evtMgr.On(EventType.OnUnlockFish, OnUnlockFish, this);
            Main.evtMgr.On(EventType.OnFishCountChange, ShowFishCount, this);
            Main.evtMgr.On(EventType.OnBasketCapacityChange, ShowFishCount, this);
            // A new day reuses the weather handler, so the weather icon is recomputed each time
            // OnDayChange is sent.
            Main.evtMgr.On(EventType.OnDayChange, OnRecvWeatherChange, this);
            Main.evtMgr.On(EventType.OnSpotChange, OnRecvSpotChange, this);
            Main.evtMgr.On(EventType.OnShowSprinkleBaitInfo, OnRecvShowSprinkBaitInfo, this);
            Main.evtMgr.On(EventType.OnHideSprinkleBaitInfo, OnRecvHideSprinkBaitInfo, this);
            Main.evtMgr.On(EventType.OnSprinkleBateNumChange, SetCanUseSprinkleBaitNum, this);
            Main.evtMgr.On(EventType.OnSprinkleBait, OnClickBtnSprinkleBait, this);
            Main.evtMgr.On(EventType.OnClickSpot, PlayCarTransition, this);
            Main.evtMgr.On(EventType.OnWindowStateChange, OnWindowStateChange, this);
            Main.evtMgr.On(EventType.OnBusinussManUpgrade, OnRecvOnBusinussManUpgrade, this);
            Main.evtMgr.On(EventType.OnCloseBtnChat, OnRecvCloseBtnChat, this);
            Main.evtMgr.On(EventType.OnUnlockUI, OnRecvUnlockUI, this);
            Main.evtMgr.On(EventType.OnUnlockTank, OnRecvUnlockTank, this);
            Main.evtMgr.On(EventType.OnStartMainStoryDialog, OnRecvStartMainStoryDialog, this);
            Main.evtMgr.On(EventType.OnFinishMainStoryDialog, OnRecvFinishMainStoryDialog, this);
        }
        private void OnDisable()
        {
            btnFishBasket.onClick.RemoveListener(OnClickBtnBasket);
            btnCollection.onClick.RemoveListener(OnClickBtnCollection);
            btnToolbox.onClick.RemoveListener(OnClickBtnToolbox);
            btnHide.onClick.RemoveListener(OnClickBtnHide);
            btnCampsite.onClick.RemoveListener(OnClickBtnCampsite);
            btnCloseCampsite.onClick.RemoveListener(OnClickBtnCloseCampsite);
            btnClock.onClick.RemoveListener(OnClickBtnClock);
            btnFishTank.onClick.RemoveListener(OnClickBtnFishTank);
            btnDesktopPet.onClick.RemoveListener(OnClickBtnDesktopPet);
            btnSetting.onClick.RemoveListener(OnClickBtnSetting);
            btnUpgrade.onClick.RemoveListener(OnClickBtnUpgrade);
            btnChat.onClick.RemoveListener(OnClickBtnChat);
            Main.evtMgr.Off(EventType.OnClickTank, OnClickTank, this);
            Main.evtMgr.Off(EventType.OnMoneyChange, OnMoneyChange, this);
            Main.evtMgr.Off(EventType.OnBaitNumChange, OnBaitNumChange, this);
            Main.evtMgr.Off(EventType.OnLanguageChange, OnBaitNumChange, this);
            Main.evtMgr.Off(EventType.OnUnlockFish, OnUnlockFish, this);
            Main.evtMgr.Off(EventType.OnFishCountChange, ShowFishCount, this);
            Main.evtMgr.Off(EventType.OnBasketCapacityChange, ShowFishCount, this);
            Main.evtMgr.Off(EventType.OnDayChange, OnRecvWeatherChange, this);
            Main.evtMgr.Off(EventType.OnSpotChange, OnRecvSpotChange, this);
            Main.evtMgr.Off(EventType.OnShowSprinkleBaitInfo, OnRecvShowSprinkBaitInfo, this);
            Main.evtMgr.Off(EventType.OnHideSprinkleBaitInfo, OnRecvHideSprinkBaitInfo, this);
            Main.evtMgr.Off(EventType.OnSprinkleBateNumChange, SetCanUseSprinkleBaitNum, this);
            Main.evtMgr.Off(EventType.OnSprinkleBait, OnClickBtnSprinkleBait, this);
            Main.evtMgr.Off(EventType.OnClickSpot, PlayCarTransition, this);
            Main.evtMgr.Off(EventType.OnWindowStateChange, OnWindowStateChange, this);
            Main.evtMgr.Off(EventType.OnBusinussManUpgrade, OnRecvOnBusinussManUpgrade, this);
            Main.evtMgr.Off(EventType.OnCloseBtnChat, OnRecvCloseBtnChat, this);
            Main.evtMgr.Off(EventType.OnUnlockUI, OnRecvUnlockUI, this);
            Main.evtMgr.Off(EventType.OnUnlockTank, OnRecvUnlockTank, this);
            Main.evtMgr.Off(EventType.OnStartMainStoryDialog, OnRecvStartMainStoryDialog, this);
            Main.evtMgr.Off(EventType.OnFinishMainStoryDialog, OnRecvFinishMainStoryDialog, this);
        }
        private void Update()
        {
            // Escape opens settings only when no popup is open, so it does not stack settings on
            // top of another page.
            if (Input.GetKeyDown(KeyCode.Escape) && !Main.popMgr.IsHaveOpenPopup()) OnClickBtnSetting();
        }


        /// <summary>
        /// Only shows or hides the pet object and the button's first child according to the current
        /// window state; in any other state it does nothing, and the window state itself is not
        /// changed here.
        /// </summary>
        private void OnClickBtnDesktopPet()
        {
            if (Main.model.settingModel.windowState == WindowState.FullScreen)
            {
                desktopPetObject.SetActive(true);
                btnDesktopPet.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                desktopPetObject.SetActive(false);
                btnDesktopPet.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        // 打开图鉴界面
        private void OnClickBtnCollection()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageCataLog, null);
        }
        // 打开鱼筐界面
        private void OnClickBtnBasket()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageFishBasket);
        }
        private void OnClickBtnAid()
        {
            Main.evtMgr.Send(EventType.OnAid);
        }
        private void OnClickBtnToolbox()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageToolBox, null);
        }
        // 打开便签界面
        private void OnClickBtnNote()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageNote, null);
        }
        private void OnClickBtnFishTank()
        {
            Main.evtMgr.Send(EventType.OnClickTank, null);
        }
        private void OnClickBtnUpgrade()
        {
            if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                OpenUpgradePage();
            }
            else
            {
                OpenUpgradePage();
            }
        }
        /// <summary>
        /// If any popup is open, the tank popup is closed first, then the upgrade page is opened.
        /// </summary>
        private void OpenUpgradePage()
        {
            if (Main.popMgr.IsHaveOpenPopup())
            {
                Main.popMgr.ClosePopup(Main.prefabPaths.Tank);
            }
            Main.popMgr.OpenPopup(Main.prefabPaths.PageUpgrade, null);
        }
        // 隐藏ui
        private void OnClickBtnHide()
        {
            // The "ani" child's animation does the visual hiding; showHideBtnArea stays active
            // while the UI is hidden, and OnHideUI or OnShowUI is sent so other listeners follow.
            if (!isHidingUI)
            {
                transform.Find("ani").GetComponent<Animation>().Play("UIHide");
                isHidingUI = true;
                showHideBtnArea.SetActive(true);
                btnHide.transform.GetChild(0).gameObject.SetActive(false);
                Main.evtMgr.Send(EventType.OnHideUI);
            }
            else
            {
                transform.Find("ani").GetComponent<Animation>().Play("UIShow");
                isHidingUI = false;
                showHideBtnArea.SetActive(false);
                btnHide.transform.GetChild(0).gameObject.SetActive(true);
                Main.evtMgr.Send(EventType.OnShowUI);
            }
        }
        // 打开营地
        private void OnClickBtnCampsite()
        {
            // The desktop pet button is hidden inside the campsite; OnClickBtnCloseCampsite shows
            // it again in full screen.
            if (Main.model.settingModel.windowState == WindowState.FullScreen)
            {
                btnDesktopPet.gameObject.SetActive(false);
            }
            // The flash transition plays only when no popup is open; dialogs are then closed
            // before the delayed switch.
            if (!Main.popMgr.IsHaveOpenPopup()) transitionFast.Play();
            Main.popMgr.CloseAllDialog();
            isInCampsite = true;
            AudioManager.Instance.PlayAudio("sfx_enter_room", false, false);
            AudioManager.Instance.SwitchIndoors();
            // Invoke looks up the method by its name string, so renaming EnterCampsite without
            // updating this string stops the campsite from opening; the 0.15 s delay lets the swap
            // happen after the transition has started.
            Invoke("EnterCampsite", 0.15f);
        }
        /// <summary>
        /// Runs after the delay: announces the campsite and swaps which of the two campsite buttons
        /// is visible.
        /// </summary>
        private void EnterCampsite()
        {
            Main.evtMgr.Send(EventType.OnShowCampsite);
            btnCampsite.gameObject.SetActive(false);
            btnCloseCampsite.gameObject.SetActive(true);
        }
        private void OnClickBtnCloseCampsite()
        {
            if (Main.model.settingModel.windowState == WindowState.FullScreen)
            {
                btnDesktopPet.gameObject.SetActive(true);
            }
            transitionFast.Play();
            // Campsite.isInTransition stays true from here until CloseCampsite clears it after the
            // 0.15 s delay.
            Campsite.isInTransition = true;
            AudioManager.Instance.PlayAudio("sfx_enter_room", false, false);
            AudioManager.Instance.SwitchOutdoors();
            Invoke("CloseCampsite", 0.15f);
        }
        /// <summary>
        /// isInCampsite is cleared only here, after the delay, so during the transition the HUD
        /// still counts as inside the campsite.
        /// </summary>
        private void CloseCampsite()
        {
            Main.evtMgr.Send(EventType.OnHideCampsite);
            btnCampsite.gameObject.SetActive(true);
            btnCloseCampsite.gameObject.SetActive(false);
            isInCampsite = false;
            Main.popMgr.CloseAllDialog();
            Campsite.isInTransition = false;
        }
        // 打开鱼缸ui
        private void OnClickTank(object[] data)
        {
            OpenTank();
        }
        private void OpenTank()
        {
            // 开启鱼缸ui
            Main.popMgr.OpenPopup(Main.prefabPaths.Tank);
            // Opening the tank from inside the campsite also clears Campsite.isInTransition.
            if (isInCampsite)
            {
                Campsite.isInTransition = false;
            }
        }
        private void CloseTank()
        {
            Main.popMgr.ClosePopup(Main.prefabPaths.Tank);
        }
        private void PlayCarTransition(object[] data)
        {
            // Plays the animation on the first child of the particle system's transform together
            // with the particle system itself.
            transitionCar.transform.GetChild(0).GetComponent<Animation>().Play();
            transitionCar.Play();
        }
        // 播放时钟动画
        private void OnClickBtnClock()
        {
            clockAnim.Play();
        }
        private void OnClickBtnSetting()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageSetting);
        }
        // 商人升级
        private void OnRecvOnBusinussManUpgrade(object[] data)
        {
            // Only ever turns the chat button on; hiding it is left to OnRecvCloseBtnChat.
            if(Main.model.backPackModel.businessmanInfo.specialDialog != 0 || Main.model.backPackModel.businessmanInfo.sideStoryDialog != 0 || Main.model.backPackModel.businessmanInfo.rewardToBeCollected != 0)
            {
                btnChat.gameObject.SetActive(true);
            }
        }
        // 关闭交谈按钮
        private void OnRecvCloseBtnChat(object[] data)
        {
            btnChat.gameObject.SetActive(false);
        }
        // 打开对话
        private void OnClickBtnChat()
        {
            // In TablePet state the pet object and button indicator are hidden first, and the
            // campsite is entered only if the HUD is not already inside it.
            if(Main.model.settingModel.windowState == WindowState.TablePet)
            {
                desktopPetObject.SetActive(false);
                btnDesktopPet.transform.GetChild(0).gameObject.SetActive(false);
            }
            if (!isInCampsite) OnClickBtnCampsite();
        }

        // 刚进入钓鱼模式时检查
        void StartFishing()
        {
            CheckUpgradeable();
            ShowFishCount(null);
            ShowMoney();
        }
        // 鱼蛋数量发生变化
        void ShowFishCount(object[] data)
        {
            // Shows "count/capacity"; for example 12 fish with capacity 12 gives "12/12" and takes
            // the full-basket branch below.
            fishCountText.text = Main.model.backPackModel.fishBasket.Count.ToString() + "/" + Main.model.playerModel.basketCapacity.ToString();
            // At or above capacity the text gets the warning color and its animation is enabled;
            // below capacity it goes back to white with the animation off.
            if (Main.model.backPackModel.fishBasket.Count >= Main.model.playerModel.basketCapacity)
            {
                fishCountText.color = new Color(0.9056604f, 0.3008782f, 0.2597365f, 1);
                fishCountText.GetComponent<Animation>().enabled = true;
            }
            else
            {
                fishCountText.color = new Color(1, 1, 1, 1);
                fishCountText.GetComponent<Animation>().enabled = false;
            }
        }
        // 守护值发生变化（显示）
        void ShowMoney()
        {
            moneyText.text = Main.model.backPackModel.goldCoin.ToString();
        }
        /// <summary>
        /// Builds the floating change label: positive values get a "+" prefix, negative values keep
        /// their own "-", and zero shows as "0".
        /// </summary>
        void ShowMoneyAni(int numChange)
        {
            var strNumChange = numChange.ToString();
            if (numChange > 0) strNumChange = "+" + strNumChange;
            // A pooled label is reused when available; otherwise the prefab is loaded
            // asynchronously, its pool is created, and the label text travels through the load's
            // data argument.
            if (Main.poolMgr.TryGet(Main.prefabPaths.MoneyAdded, out GameObject obj))
            {
                obj.SetActive(true);
                obj.transform.SetParent(moneyText.transform.parent, false);
                obj.GetComponent<Text>().text = strNumChange;
                StartCoroutine(CloseMoneyAni(obj));
            }
            else
            {
                Main.assetMgr.LoadAssetAsync<GameObject>(Main.prefabPaths.MoneyAdded, (asset, path, data) =>
                {
                    Main.poolMgr.InitPool(asset as GameObject, path);
                    if (Main.poolMgr.TryGet(Main.prefabPaths.MoneyAdded, out obj))
                    {
                        obj.SetActive(true);
                        obj.transform.SetParent(moneyText.transform.parent, false);
                        obj.GetComponent<Text>().text = (string)data[0];
                        StartCoroutine(CloseMoneyAni(obj));
                    }
                }, strNumChange);
            }
        }
        /// <summary>
        /// Each label goes back to the pool after three seconds.
        /// </summary>
        IEnumerator CloseMoneyAni(GameObject obj)
        {
            yield return new WaitForSeconds(3);
            Main.poolMgr.Put(obj);
        }
        void CheckUpgradeable()
        {
            // Hides the upgrade button only when all four costs are strictly above the coin count;
            // with 100 coins and costs 150, 120, 100 and 200 the third cost is not above 100, so
            // the button stays visible.
            if (Main.model.playerModel.distanceCfg.cost > Main.model.backPackModel.goldCoin && Main.model.playerModel.sizeCfg.cost > Main.model.backPackModel.goldCoin &&
                Main.model.playerModel.strengthCfg.cost > Main.model.backPackModel.goldCoin && Main.model.playerModel.tankCfg.cost > Main.model.backPackModel.goldCoin)
            {
                btnUpgrade.gameObject.SetActive(false);
            }
            else
            {
                btnUpgrade.gameObject.SetActive(true);
            }
        }
        void OnRecvUnlockTank(object[] data)
        {
            btnFishTank.gameObject.SetActive(true);
        }
        /// <summary>
        /// data[0] carries the id of the unlocked item; only 6008 and 6021 are handled here.
        /// </summary>
        void OnRecvUnlockUI(object[] data)
        {
            if ((int)data[0] == 6008)
            {
                clockAnim.gameObject.SetActive(true);
                var animator = clockAnim.GetComponentInChildren<Animator>();
                var gameTime = GameTime.Instance();
                var gameHour = gameTime.gameHour;
                // Converts the game time to fractional hours: minutes divided by 60 and seconds by
                // 3600, so 6:30:00 gives 6.5.
                float gameMinute = (float)gameTime.gameMinute / 60;
                float gameSecond = (float)gameTime.gameSecond / 3600;
                float hour = gameHour + gameMinute + gameSecond;
                // Starts the clock state at the matching point of the day; 6.5 / 24 gives a
                // normalized time of about 0.271.
                animator.Play("ClockTime", 0, (float)hour / 24f);
                // Playback speed is inversely proportional to LENGTH_OF_THE_DAY; for example a
                // value of 48 gives speed 0.5.
                animator.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;

                // Refreshes the weather icon at the moment the clock is unlocked.
                OnRecvWeatherChange(null);
            }
            else if ((int)data[0] == 6021)
            {
                fishForecast.SetActive(true);
            }
        }

        void OnRecvStartMainStoryDialog(object[] data)
        {
            // Sets the static PopManager flag together with the focus animation;
            // OnRecvFinishMainStoryDialog resets both.
            PopManager.isInMainStroyDialog = true;
            transform.Find("ani").GetComponent<Animation>().Play("DialogFocus");
        }
        void OnRecvFinishMainStoryDialog(object[] data)
        {
            PopManager.isInMainStroyDialog = false;
            transform.Find("ani").GetComponent<Animation>().Play("DialogFocusEnd");
        }
        #region 计时器  
        /// <summary>
        /// Ticks once a second for the HUD's lifetime; one WaitForSeconds is reused for every tick.
        /// </summary>
        IEnumerator ShowTimeAndWeather()
        {
            var waitTime = new WaitForSeconds(1);
            int index = 0;
            while (true)
            {
                SetTimeShow();
                // After the day-change latch is set, five ticks are counted before it is cleared,
                // so the latch only blocks repeat sends for those five ticks.
                if (TimeAndWeatherChanged)
                {
                    if (++index == 5)
                    {
                        index = 0;
                        TimeAndWeatherChanged = false;
                    }
                }
                yield return waitTime;
            }
        }
        void SetTimeShow()
        {
            var time = GameTime.Instance();
            // The window is game hour 4 with minute 0 or 1; the latch keeps this from sending
            // OnDayChange on each one-second tick inside it.
            if (time.gameHour == 4 && time.gameMinute <= 1 && !TimeAndWeatherChanged)
            {
                TimeAndWeatherChanged = true;
                Main.evtMgr.Send(EventType.OnDayChange);
            }
        }
        #endregion
        void OnRecvWeatherChange(object[] data)
        {
            // Weather codes 1 to 6 select an icon file name; any other code leaves the path at its
            // bare prefix when passed to SetImage.
            var curWeather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);
            string url = "Assets/Images/Weather/Weather_";
            switch (curWeather)
            {
                case 1:
                    url += "Sunny.png";
                    break;
                case 2:
                    url += "Cloudy.png";
                    break;
                case 3:
                    url += "Rainy.png";
                    break;
                case 4:
                    url += "Snowy.png";
                    break;
                case 5:
                    url += "Aurora.png";
                    break;
                case 6:
                    url += "Glowing.png";
                    break;
            }
            Main.utils.SetImage(weatherImage, url);
        }
        /// <summary>
        /// On a spot change the countdown restarts if the new map still has sprinkle time, and the
        /// weather is recomputed from the new map's config.
        /// </summary>
        void OnRecvSpotChange(object[] data)
        {
            if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0) // 加载地图时如果还剩撒饵时间的话显示（切换地图时）
            {
                if (sprinkleBaitIE != null) StopCoroutine(sprinkleBaitIE);
                sprinkleBaitIE = SprinkleBaitIE();
                StartCoroutine(sprinkleBaitIE);
            }
            OnRecvWeatherChange(null);
        }
        // 打开撒饵事件信息
        void OnRecvShowSprinkBaitInfo(object[] data)
        {
            // data[0] holds a Vector2 position; the info panel is placed 200 local units above it.
            Vector2 pos = (Vector2)data[0];
            pos.y += 200;
            sprinkleBaitInfo.localPosition = pos;
            sprinkleBaitInfo.gameObject.SetActive(true);
        }
        // 关闭撒饵事件信息
        void OnRecvHideSprinkBaitInfo(object[] data)
        {
            sprinkleBaitInfo.gameObject.SetActive(false);
        }
        // 守护值发生变化
        void OnMoneyChange(object[] data)
        {
            ShowMoney();
            // data may be null, as when called without a change amount, in which case no floating
            // label is shown.
            if (data != null) ShowMoneyAni((int)data[0]);
            // A money change also refreshes the fish count and upgrade button, since both depend
            // on the same models.
            ShowFishCount(null);
            CheckUpgradeable();
        }
        // 诱饵数变化
        void OnBaitNumChange(object[] data)
        {
            // Bait id 3001 shows a localized text instead of a count; any other id looks up its
            // count in baitHold by id.
            if (Main.model.playerModel.baitId == 3001)
            {
                baitText.text = Main.config.Fg_language.GetLanguageText("L_3001");
            }
            else
            {
                baitText.text = Main.model.backPackModel.baitHold[Main.model.playerModel.baitId].ToString();
            }
        }
        // 解锁鱼条目
        void OnUnlockFish(object[] data)
        {
            var ratio = Common.Instance().GetAllCompletionRate();
            // The ratio is scaled by 100 and formatted to one decimal, so 0.4567 shows as "45.7%".
            catalogText.text = (ratio * 100).ToString("f1") + "%";
        }
        void ShowTip(object[] data)
        {
            showText.text = data[0] as string;
        }
        // 使用了撒饵
        void OnClickBtnSprinkleBait(object[] data)
        {
            // Places the info panel 200 local units above the given position, restarts the
            // countdown, and refreshes the remaining-uses count.
            Vector2 pos = (Vector2)data[0];
            pos.y += 200;
            sprinkleBaitInfo.localPosition = pos;
            if (sprinkleBaitIE != null) StopCoroutine(sprinkleBaitIE);
            sprinkleBaitIE = SprinkleBaitIE();
            StartCoroutine(sprinkleBaitIE);
            SetCanUseSprinkleBaitNum(null);
        }
        // 窗口状态改变
        void OnWindowStateChange(object[] data)
        {
            // In Wallpaper state the two lower-right groups are raised by the taskbar height; in
            // other states they go back to zero offset.
            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                transform.Find("ani/LowerRight1/offset1").localPosition = new Vector3(0, WindowController.taskbarHeight, 0);
                transform.Find("ani/LowerRight2/offset2").localPosition = new Vector3(0, WindowController.taskbarHeight, 0);
            }
            else
            {
                transform.Find("ani/LowerRight1/offset1").localPosition = new Vector3(0, 0, 0);
                transform.Find("ani/LowerRight2/offset2").localPosition = new Vector3(0, 0, 0);
            }
            // The desktop pet button appears only in full screen outside the campsite, with its
            // indicator child turned off.
            if (Main.model.settingModel.windowState == WindowState.FullScreen && !isInCampsite)
            {
                btnDesktopPet.gameObject.SetActive(true);
                btnDesktopPet.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                btnDesktopPet.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Holds the running countdown so it can be stopped before a restart; SprinkleBaitIE sets
        /// it back to null when it ends on its own.
        /// </summary>
        IEnumerator sprinkleBaitIE;
        /// <summary>
        /// Only reads the remaining time once a second and never lowers it; it ends once the value
        /// is zero or below.
        /// </summary>
        IEnumerator SprinkleBaitIE()
        {
            spinkleTime.gameObject.SetActive(true);
            var wait = new WaitForSeconds(1);
            while (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0)
            {
                SetSprinkleTime();
                yield return wait;
            }
            // On finishing, the end event is sent, the timer text is hidden, the remaining time is
            // clamped to exactly 0, and the text is written one last time as "00:00".
            Main.evtMgr.Send(EventType.OnSprinkleBaitTimeOver);
            spinkleTime.gameObject.SetActive(false);
            Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime = 0;
            sprinkleBaitIE = null;
            SetSprinkleTime();
        }
        void SetSprinkleTime()
        {
            // Remaining time is rounded up to whole seconds before splitting; 125.3 becomes 126,
            // giving 2 minutes and 6 seconds and the text "02:06".
            var minute = Mathf.CeilToInt(Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime) / 60;
            var second = Mathf.CeilToInt(Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime) % 60;
            // Values under 10 get a leading zero; minutes above 99 simply show three digits.
            string minStr = minute > 9 ? minute.ToString() : "0" + minute.ToString();
            string secStr = second > 9 ? second.ToString() : "0" + second.ToString();
            spinkleTime.text = minStr + ":" + secStr;
        }
        // 设置可用撒饵数量
        void SetCanUseSprinkleBaitNum(object[] data)
        {
            // The shown count adds the player's remaining uses to the map's regional ones, while
            // the highlight below checks only the player's part against BAIT_LAYER_LIMIT.
            var count = Main.model.playerModel.curRemainSprinkleBateNum + Main.model.mapModel.curMapInfo.regionalSprinkleBait;
            remainSpinkle.text = count.ToString();
            if (Main.model.playerModel.curRemainSprinkleBateNum >= Main.consts.BAIT_LAYER_LIMIT)
            {
                remainSpinkle.color = new Color(1, 0.8f, 0, 1);
            }
            else
            {
                remainSpinkle.color = new Color(1, 1, 1, 1);
            }
        }
    }
}
