/*
 * Runs an idle fishing scene in Unity. It loads the current spot prefab and the campsite sprites,
 * then drives a per-cast coroutine loop that waits for a bite, draws a fish from a weighted pool,
 * decides between a catch and trash, and files the result into the basket, catalog, achievements
 * and merchant progress. The loop moves forward only when the static curFishingState is set to
 * Throwing, Lifting or Successing from outside; this class itself only resets it to Waiting. A
 * minigame cooldown coroutine and an away coroutine hand control to each other, ticking timers
 * every second. Events subscribed in OnEnable start the aid minigame, swap spots, toggle
 * auto-selling and resync the weather and clock animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    // 钓鱼场景
    public class Game : MonoBehaviour
    {
        //资源相关
        public Transform spotContent;                // 主要画面
        /// <summary>
        /// OnShowCampsite and OnHideCampsite toggle this object. Its activeSelf decides whether day
        /// changes and timeline syncs also drive campsiteAnim.
        /// </summary>
        public GameObject campsite;                  // 背面档次替换画面（可选择隐藏）
        public Animator campsiteAnim;                // 切换动画
        /// <summary>
        /// LoadCampsiteBG passes this renderer as callback data, and LoadBgFinish assigns the
        /// loaded camp_&lt;mapId&gt;0 sprite to it.
        /// </summary>
        public SpriteRenderer campsiteSky;           // 替换图片的背景
        /// <summary>
        /// Receives the camp_&lt;mapId&gt;1 sprite through the same LoadBgFinish callback as
        /// campsiteSky.
        /// </summary>
        public SpriteRenderer campsiteScene;         // 替换图片的场景

        //游戏时间相关
        public Animator timeAnim;                    // 时间动画

        //组件相关
        public CanvasScaler canvasScaler;            // 画布比例

        //游戏相关
        public static FishingState curFishingState = FishingState.Waiting; //钓鱼状态
        /// <summary>
        /// SlackOffCountDownIE waits for this to become true, then sets it back to false. Nothing
        /// in this class sets it to true.
        /// </summary>
        public static bool startled = false;         // 猫是否被鼠标吓到
        /// <summary>
        /// True only in the window between the rod settling (after the fixed 2-second delay) and
        /// the end of the bite wait in FishingIE. It is cleared again after the bite and whenever a
        /// spot finishes loading.
        /// </summary>
        public static bool pettable = false;         // 猫是否可被抚摸

        /// <summary>
        /// Seconds counted by TimingIE since the latest cast. It is reset to 0 at each cast and
        /// only read for the log line at the end of a cast.
        /// </summary>
        private int fishingTime;
        /// <summary>
        /// Set by OnRecvAid and cleared by OnRecvAidFinish. While it is set, the bite wait in
        /// FishingIE breaks at once, the rod-lift countdown stops ticking and the hooked fish's
        /// shine colour is not applied.
        /// </summary>
        private bool isAiding;
        /// <summary>
        /// Set when the minigame popup reports its result. It breaks the rod-lift loop and selects
        /// the minigame branch in FishingIE, which clears it again after the fish are basketed.
        /// </summary>
        private bool isAidFinish;
        /// <summary>
        /// Animator of the currently loaded spot prefab. It stays null until the first load
        /// completes, so OnRecvDayChange and ShowTimeByTimeline skip it until then.
        /// </summary>
        private Animator spotAnim;

        /// <summary>
        /// 钓鱼相关
        /// </summary>
        public static Fg_bait baitCfg;
        /// <summary>
        /// Strength minus fish difficulty, written through the out parameter of GetRodLiftTime and
        /// read by JudgeResult in the same cast. It is reset to 0 at the top of each loop.
        /// </summary>
        private int relativeDiff;
        /// <summary>
        /// Fish drawn for the current cast. JudgeResult reads its rarity from this field rather
        /// than from a parameter, so it must be assigned before JudgeResult runs.
        /// </summary>
        private Fg_fish fishCfg;
        /// <summary>
        /// Filled with the rolled fish by OnRecvAid. OnRecvAidFinish then replaces it with the list
        /// returned by the minigame popup, which FishingIE basketes.
        /// </summary>
        private List<Fg_fish> fishList;
        /// <summary>
        /// Set by SlackOffIE after its probability roll succeeds. FishingIE blocks on it, and it is
        /// cleared by the slack timer ending, by a startle, by a full basket or by StartFishing.
        /// </summary>
        private bool slackingOff;     //猫是否在摸鱼

        /// <summary>
        /// 画面相关
        /// </summary>
        private int lastWidth;
        /// <summary>
        /// Both sizes start at 0, so the first Update always sees a change and lays out the
        /// background once.
        /// </summary>
        private int lastHeight;

        /// <summary>
        /// 协程
        /// </summary>
        private IEnumerator minigameCountdownIE;
        /// <summary>
        /// Each running coroutine's enumerator is kept in a field because StopCoroutine needs the
        /// same instance that was started. Every restart path stops the old one before assigning a
        /// new one.
        /// </summary>
        private IEnumerator minigameAwayIE;
        private IEnumerator autoSellingIE;
        private IEnumerator fishingIE;
        private IEnumerator slackOffIE;
        private IEnumerator slackOffCountDownIE;
        private IEnumerator timingIE;
        private IEnumerator randomAniIE;

        /// <summary>
        /// GameTime is created before GameSave, as the existing comment requires. The spot prefab
        /// is requested only when mapModel exists; without it no spot loads and StartFishing is
        /// never reached.
        /// </summary>
        private void Awake()
        {
            //游戏时间初始化需要优先于游戏存档，避免拿旧时间做计算
            GameTime.Instance();

            //初始化游戏存档
            GameSave.Instance();

            //开启背景音乐
            StartCoroutine(StartMusic());

            if (Main.model.mapModel != null)
            {
                //先根据curId获取对应地点（若无则为默认地点）画面
                string path = "Assets/Prefabs/Spot/Spot_" + Main.model.mapModel.curMapId.ToString() + ".prefab";
                // The load completes asynchronously. Fishing starts only in LoadGameObjectFinish,
                // not here.
                Main.assetMgr.LoadAssetAsync<GameObject>(path, LoadGameObjectFinish);
            }
        }

        /// <summary>
        /// Runs after Awake. It loads the campsite sprites, caches the bait, resumes auto-selling
        /// if it was saved as on, starts the minigame timers and checks merchant rewards.
        /// </summary>
        void Start()
        {
            CursorManager.Instance.ShowDefaultTexture();

            LoadCampsiteBG();

            // Caches the bait config into the static field used by the aid minigame pool and by
            // JudgeResult. FishingIE refreshes it at every cast.
            baitCfg = Main.model.playerModel.baitCfg;

            //自动上交鱼
            if (Main.model.backPackModel.autoSellingSetting.isOn)
            {
                // Auto-selling starts here only if the saved setting is on. After that,
                // OnRecvAutoSellingOn and OnRecvAutoSellingOff control it.
                autoSellingIE = AutoSellingIE();
                StartCoroutine(autoSellingIE);
            }

            //开启地点小游戏的倒计时
            StartMinigameCountdown(false);

            //商人进度更新
            Main.model.backPackModel.businessmanInfo.CheckReward(1000);
            // CheckReward receives 1000 here, the same argument PutFishIntoBasket passes for fish
            // ids 13000 to 13999. The upgrade event is sent only while a reward is still waiting
            // to be collected.
            if (Main.model.backPackModel.businessmanInfo.rewardToBeCollected != 0)
            {
                Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
            }
        }

        /// <summary>
        /// Every subscription passes this component as owner and is matched one-for-one by an Off
        /// call in OnDisable, so a disabled scene stops receiving these events.
        /// </summary>
        private void OnEnable()
        {
            Main.evtMgr.On(EventType.OnAid, OnRecvAid, this);
            Main.evtMgr.On(EventType.OnShowCampsite, OnRecvShowCampsite, this);
            Main.evtMgr.On(EventType.OnHideCampsite, OnRecvHideCampsite, this);
            Main.evtMgr.On(EventType.OnAidFinish, OnRecvAidFinish, this);
            Main.evtMgr.On(EventType.OnSpotChange, OnRecvSpotChange, this);
            Main.evtMgr.On(EventType.OnDayChange, OnRecvDayChange, this);
            Main.evtMgr.On(EventType.OnAutoSellingOn, OnRecvAutoSellingOn, this);
            Main.evtMgr.On(EventType.OnAutoSellingOff, OnRecvAutoSellingOff, this);
        }

        private void OnDisable()
        {
            Main.evtMgr.Off(EventType.OnAid, OnRecvAid, this);
            Main.evtMgr.Off(EventType.OnShowCampsite, OnRecvShowCampsite, this);
            Main.evtMgr.Off(EventType.OnHideCampsite, OnRecvHideCampsite, this);
            Main.evtMgr.Off(EventType.OnAidFinish, OnRecvAidFinish, this);
            Main.evtMgr.Off(EventType.OnSpotChange, OnRecvSpotChange, this);
            Main.evtMgr.Off(EventType.OnDayChange, OnRecvDayChange, this);
            Main.evtMgr.Off(EventType.OnAutoSellingOn, OnRecvAutoSellingOn, this);
            Main.evtMgr.Off(EventType.OnAutoSellingOff, OnRecvAutoSellingOff, this);
        }

        /// <summary>
        /// Polls the screen size every frame and reruns the layout only when the width or height
        /// differs from the last recorded values.
        /// </summary>
        private void Update()
        {
            if (Screen.width != lastWidth || Screen.height != lastHeight)
            {
                ExpandBackgroundForWidescreen();
                lastWidth = Screen.width;
                lastHeight = Screen.height;
            }
        }

        /// <summary>
        /// Runs when a spot prefab finishes loading. A null asset leaves the old spot in place and
        /// does not restart fishing.
        /// </summary>
        private void LoadGameObjectFinish(Object obj, string path, object[] data)
        {
            if (obj != null)
            {
                // 获取spotContent的子对象数量
                int childCount = spotContent.childCount;

                // 立即销毁子对象
                for (int i = childCount - 1; i >= 0; i--)
                {
                    // Children are walked from the last index down, so destroying them does not
                    // shift the indices still to be visited.
                    Transform child = spotContent.GetChild(i);
                    // Destroy takes effect at the end of the frame, so the child is deactivated
                    // first to hide it immediately.
                    child.gameObject.SetActive(false);
                    Destroy(child.gameObject);
                }

                GameObject newSpotGo = Instantiate(obj as GameObject);
                newSpotGo.SetActive(true);
                // Passing false keeps the prefab's local position and scale under spotContent
                // instead of preserving its world placement.
                newSpotGo.transform.SetParent(spotContent, false);
                // Must be assigned before ShowTimeByTimeline, which plays this Animator at the
                // current game time.
                spotAnim = newSpotGo.GetComponent<Animator>();

                ShowTimeByTimeline();

                Log.Info("地点加载完毕：" + Main.model.mapModel.curMapId.ToString());

                //成就：进入某个地点
                AchievementManager.Instance().CheckConditionalAchievement("FIRST_ENTER_MAP_" + (Main.model.mapModel.curMapId % 2000).ToString(), true);

                // Restarts both the fishing loop and the slack-off loop for the new spot.
                StartFishing();
                pettable = false;
            }
        }

        /// <summary>
        /// Stops the fishing and idle-animation coroutines at once, restarts the minigame timers
        /// for the now-current map, and defers the asset swap by 1.4 seconds through Invoke.
        /// </summary>
        private void OnRecvSpotChange(object[] data)
        {
            if (fishingIE != null)
                StopCoroutine(fishingIE);
            if (randomAniIE != null)
                StopCoroutine(randomAniIE);

            // Rebuilds the cooldown or away coroutine so it reads curMapInfo of the map that was
            // just selected.
            StartMinigameCountdown(false);

            Invoke(nameof(ChangeSpot), 1.4f);
        }

        /// <summary>
        /// Releases every asset loaded through assetMgr and forces a collection before loading the
        /// campsite sprites and the new spot prefab.
        /// </summary>
        private void ChangeSpot()
        {
            //清除前一个场景的资源
            Main.assetMgr.ReleaseAll();
            Resources.UnloadUnusedAssets();
            // 强制垃圾回收
            System.GC.Collect();

            LoadCampsiteBG();

            //读取场景
            string path = "Assets/Prefabs/Spot/Spot_" + Main.model.mapModel.curMapId.ToString() + ".prefab";

            //判断旧鱼饵是否能在新地点使用
            if (!IsBaitUsable(Main.model.playerModel.baitCfg))
            {
                // Scans the new map's usable baits from the last entry to the first and takes the
                // first one that is held or is 3001. For example, with {3001, 3002, 3005} and only
                // 3002 held, it picks 3002. If none match, baitId is left unchanged.
                for (int i = Main.model.mapModel.curMapInfo.mapCfg.bait_usable.Length - 1; i >= 0; i--)
                {
                    // Bait 3001 counts as available without a baitHold entry, matching FishingIE,
                    // which never decrements it.
                    if (Main.model.backPackModel.baitHold.ContainsKey(Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i]) || Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i] == 3001)
                    {
                        Main.model.playerModel.baitId = Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i];
                        break;
                    }
                }
                Main.evtMgr.Send(EventType.OnBaitNumChange);
            }
            // Sent on every spot change, whether or not the bait was switched.
            Main.evtMgr.Send(EventType.OnSprinkleBateNumChange);

            Main.assetMgr.LoadAssetAsync<GameObject>(path, LoadGameObjectFinish);
        }

        private void OnRecvShowCampsite(object[] data)
        {
            campsite.SetActive(true);
            // The campsite is activated first because ShowCampsiteTimeByTimeline plays its
            // Animator at the current game time.
            ShowCampsiteTimeByTimeline();
        }

        private void OnRecvHideCampsite(object[] data)
        {
            campsite.SetActive(false);
        }

        /// <summary>
        /// Replaces any running fishing loop and slack-off loop with fresh ones, and clears both
        /// the slack countdown and any pending slack request so the new spot starts idle.
        /// </summary>
        private void StartFishing()
        {
            if (fishingIE != null)
            {
                StopCoroutine(fishingIE);
            }
            fishingIE = FishingIE();
            StartCoroutine(fishingIE);

            if (slackOffIE != null)
            {
                StopCoroutine(slackOffIE);
            }
            if (slackOffCountDownIE != null)
            {
                StopCoroutine(slackOffCountDownIE);
            }
            slackingOff = false;
            slackOffIE = SlackOffIE();
            StartCoroutine(slackOffIE);
        }

        /// <summary>
        /// Stops both minigame timers before starting one, so only a single timer ticks at a time.
        /// A positive remaining time means the minigame was still showing, so the away phase
        /// resumes; otherwise a cooldown begins. showAgain is forwarded only to the cooldown.
        /// </summary>
        private void StartMinigameCountdown(bool showAgain = false)
        {
            if (minigameCountdownIE != null)
            {
                StopCoroutine(minigameCountdownIE);
            }

            if (minigameAwayIE != null)
            {
                StopCoroutine(minigameAwayIE);
            }

            //如果在小游戏离开倒计时中退出，则由前一过程接手后续
            if (Main.model.mapModel.curMapInfo.minigameRemainTime > 0)      
            {
                minigameAwayIE = MinigameAwayIE();
                StartCoroutine(minigameAwayIE);
            }
            else
            {
                minigameCountdownIE = MinigameCountdownIE(showAgain);
                StartCoroutine(minigameCountdownIE);
            }
        }

        /// <summary>
        /// Counts the current map's cooldown down once per second, then shows the minigame for
        /// MINIGAME_DURATION seconds by handing over to MinigameAwayIE. When showAgain is set, it
        /// spends one stored minigame and shows it immediately without waiting.
        /// </summary>
        private IEnumerator MinigameCountdownIE(bool showAgain = false)
        {
            var waitForSecond = new WaitForSeconds(1f);

            // 倒计时前再次判断，避免在满足出现条件过程中等待切换的情况
            Main.model.mapModel.curMapInfo.minigameShow = false;

            Log.Info("小游戏冷却倒计时：" + Main.model.mapModel.curMapInfo.minigameCooldown.ToString());

            while (true)
            {
                if (showAgain)
                {
                    // FishingIE passes showAgain only when minigameStored is at least 1, so this
                    // decrement does not drop below 0 through that path.
                    Main.model.mapModel.curMapInfo.minigameStored--;
                    break;
                }

                // The cheat flag or an already expired cooldown skips the wait. The cooldown is
                // clamped to 0 so a negative value is not carried forward.
                if (Main.model.mapModel.curMapInfo.minigameCooldown <= 0 || Cheat.fastMinigame)
                {
                    Main.model.mapModel.curMapInfo.minigameCooldown = 0;
                    break;
                }
                else
                {
                    yield return waitForSecond;

                    Main.model.mapModel.curMapInfo.minigameCooldown--;

                    // While the current map cools down, only the away timers of the other unlocked
                    // maps are counted down. A map whose showing minigame runs out there is hidden
                    // and given a new random cooldown, but its cooldown is not ticked in this
                    // loop.
                    foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
                    {
                        //跳过当前地图
                        if (mapInfo == Main.model.mapModel.curMapInfo) continue;

                        //处理每个解锁地图的冷却逻辑
                        if (mapInfo.minigameRemainTime > 0)
                        {
                            mapInfo.minigameRemainTime--;
                        }

                        if (mapInfo.minigameShow && mapInfo.minigameRemainTime <= 0)
                        {
                            mapInfo.minigameRemainTime = 0;
                            mapInfo.minigameShow = false;
                            mapInfo.minigameCooldown = Random.Range(Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN);
                        }
                    }
                }
            }

            Log.Info("小游戏冷却完毕！");

            Main.model.mapModel.curMapInfo.minigameShow = true;
            // Gives the shown minigame its full duration. MinigameAwayIE counts this value down.
            Main.model.mapModel.curMapInfo.minigameRemainTime = Consts.Instance().MINIGAME_DURATION;

            if (minigameAwayIE != null)
            {
                StopCoroutine(minigameAwayIE);
            }
            minigameAwayIE = MinigameAwayIE();
            StartCoroutine(minigameAwayIE);
        }

        /// <summary>
        /// Keeps the minigame shown while the current map's remaining time counts down once per
        /// second, ticking other maps the same way as the cooldown does. On expiry it hides the aid
        /// button, may store one minigame, rolls a new cooldown and restarts the cycle.
        /// </summary>
        private IEnumerator MinigameAwayIE()
        {
            var waitForSecond = new WaitForSeconds(1f);

            Main.model.mapModel.curMapInfo.minigameShow = true;
            Log.Info("小游戏消失倒计时：" + Main.model.mapModel.curMapInfo.minigameRemainTime.ToString());

            while (true)
            {
                if (Main.model.mapModel.curMapInfo.minigameRemainTime <= 0)
                {
                    break;
                }
                else
                {
                    yield return waitForSecond;

                    Main.model.mapModel.curMapInfo.minigameRemainTime--;

                    foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
                    {
                        //跳过当前地图
                        if (mapInfo == Main.model.mapModel.curMapInfo) continue;

                        //处理每个解锁地图的冷却逻辑
                        if (mapInfo.minigameRemainTime > 0)
                        {
                            mapInfo.minigameRemainTime--;
                        }

                        if (mapInfo.minigameShow && mapInfo.minigameRemainTime <= 0)
                        {
                            mapInfo.minigameRemainTime = 0;
                            mapInfo.minigameShow = false;
                            mapInfo.minigameCooldown = Random.Range(Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN);
                        }
                    }
                }
            }

            Log.Info("小游戏离开！");
            Main.evtMgr.Send(EventType.OnHideBtnAid);
            Main.model.mapModel.curMapInfo.minigameShow = false;

            //若拥有暂存道具，则进行暂存
            if (Main.model.backPackModel.propHold.ContainsKey(6025))
            {
                // Storing is capped at one: a stored count of 0 becomes 1, and a count of 1 stays
                // 1.
                Main.model.mapModel.curMapInfo.minigameStored += Main.model.mapModel.curMapInfo.minigameStored >= 1 ? 0 : 1;
            }

            // 倒计时开启时再次判断
            Main.model.mapModel.curMapInfo.minigameCooldown = Random.Range(Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN);
            // The remaining time is now 0, so StartMinigameCountdown takes the cooldown branch,
            // which also hides the minigame.
            StartMinigameCountdown(false);
        }


        /// <summary>
        /// Starts the aid minigame. It freezes the cast through isAiding, ends the current showing
        /// with a fresh cooldown, rolls how many fish the minigame offers and opens the popup with
        /// them.
        /// </summary>
        private void OnRecvAid(object[] data)
        {
            isAiding = true;
            isAidFinish = false;

            if (minigameAwayIE != null)
            {
                StopCoroutine(minigameAwayIE);
            }

            Main.model.mapModel.curMapInfo.minigameCooldown = Random.Range(Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN);
            // A remaining time of 0 makes the next StartMinigameCountdown call begin a cooldown
            // instead of resuming the away phase.
            Main.model.mapModel.curMapInfo.minigameRemainTime = 0;

            Main.evtMgr.Send(EventType.OnHideBtnAid);

            int num;
            // A single draw picks the count from cumulative thresholds. With prop 6013 held, the
            // odds are 3 fish 38%, 4 fish 32%, 5 fish 24% and 6 fish 6%. Otherwise they are 48%,
            // 36%, 13% and 3%. The cheat gives 5 or 6 at even odds.
            float rng = Random.value;

            if (Cheat.fastMinigame)
            {
                if (rng < 0.5) num = 5;
                else num = 6;
            }
            else if (Main.model.backPackModel.propHold.ContainsKey(6013))
            {
                if (rng < 0.38)
                    num = 3;
                else if (rng < 0.7)
                    num = 4;
                else if (rng < 0.94)
                    num = 5;
                else
                    num = 6;
            }
            else
            {
                if (rng < 0.48)
                    num = 3;
                else if (rng < 0.84)
                    num = 4;
                else if (rng < 0.97)
                    num = 5;
                else
                    num = 6;
            }

            // Passing false leaves task fish out of the minigame pool.
            List<object[]> allFish = GetAllFishInPool(baitCfg, out int allWeight, false);
            fishList = new List<Fg_fish>();

            // Tracks the highest rarity among the drawn fish, starting at 1, so the cat's shine
            // reflects the best fish offered.
            int rareMax = 1;

            for (int i = 0; i < num; i++)
            {
                // Each draw is independent, so the same species can appear more than once in the
                // list.
                Fg_fish fShow = GetFishByWeight(allFish, allWeight);  //抽出一条鱼
                fishList.Add(fShow);
                if (fShow.rare > rareMax)
                {
                    rareMax = fShow.rare;
                }
            }

            CatAnimatorCtrl.Instance.SetShineColor(rareMax);

            // The popup receives fishList and later sends its result back through OnAidFinish.
            Main.popMgr.OpenPopup(Main.prefabPaths.MiniGameZone, fishList);
        }

        /// <summary>
        /// The popup's list replaces the one rolled in OnRecvAid. If it arrives empty, FishingIE's
        /// minigame branch yields trash instead of fish.
        /// </summary>
        private void OnRecvAidFinish(object[] data)
        {
            fishList = data[0] as List<Fg_fish>;
            isAidFinish = true;
            isAiding = false;
        }

        /// <summary>
        /// Counts remainSeconds down once per second and calls AutoSell whenever it reaches 0, then
        /// reloads it from sellingInterval. Because the counter lives in the model, turning selling
        /// off and on again resumes from the stored value rather than restarting. For example, with
        /// an interval of 60, a sale happens every 60 ticks.
        /// </summary>
        private IEnumerator AutoSellingIE()
        {
            var waitForSeconds = new WaitForSeconds(1);

            while (true)
            {
                yield return waitForSeconds;

                Main.model.backPackModel.autoSellingSetting.remainSeconds -= 1;

                if (Main.model.backPackModel.autoSellingSetting.remainSeconds <= 0)
                {
                    Main.model.backPackModel.autoSellingSetting.remainSeconds = Main.model.backPackModel.autoSellingSetting.sellingInterval;

                    Main.model.backPackModel.AutoSell();
                }
            }
        }

        /// <summary>
        /// Stops any running instance first, so repeated On events never leave two countdowns
        /// ticking.
        /// </summary>
        private void OnRecvAutoSellingOn(object[] data)
        {
            if (autoSellingIE != null)
            {
                StopCoroutine(autoSellingIE);
            }

            autoSellingIE = AutoSellingIE();
            StartCoroutine(autoSellingIE);
        }

        private void OnRecvAutoSellingOff(object[] data)
        {
            if (autoSellingIE != null)
            {
                StopCoroutine(autoSellingIE);
            }
        }

        /// <summary>
        /// One loop iteration is one cast. It handles the full basket and slacking, waits for
        /// Throwing, may show the aid button, spends bait, waits for a bite, draws the fish, waits
        /// for Lifting, counts the rod-lift time, resolves the minigame, catch or trash, waits for
        /// Successing to basket the result, and finally resets the state to Waiting.
        /// </summary>
        IEnumerator FishingIE()
        {
            // Yields one frame before the first cast begins.
            yield return null;

            while (true)
            {
                relativeDiff = 0;
                fishCfg = null;

                #region 如果鱼篓满了，就停止钓鱼
                // With a full basket the cat rests and the slack-off loop is stopped. Fishing
                // resumes only once the basket count drops below capacity, for example through
                // selling, and a fresh slack-off loop is started then.
                if (Main.model.backPackModel.fishBasket.Count >= Main.model.playerModel.basketCapacity)
                {
                    if (slackOffIE != null)
                    {
                        StopCoroutine(slackOffIE);
                    }
                    slackingOff = false;

                    Log.Info("鱼篓装满了！小猫休息中...");
                    CatAnimatorCtrl.Instance.SetAction("Rest");
                    CatAnimatorCtrl.Instance.PlayBasketFullAni(true);

                    randomAniIE = RandomAniIE();
                    StartCoroutine(randomAniIE);

                    yield return new WaitUntil(() => Main.model.backPackModel.fishBasket.Count < Main.model.playerModel.basketCapacity);

                    StopCoroutine(randomAniIE);
                    
                    slackOffIE = SlackOffIE();
                    StartCoroutine(slackOffIE);

                    CatAnimatorCtrl.Instance.SetAction("RestOver");
                    CatAnimatorCtrl.Instance.PlayBasketFullAni(false);

                }
                #endregion

                #region 摸鱼机制，此处同样处理猫从别的状态到摸鱼状态的转变
                // Slacking is honoured only while no sprinkle bait is active. The loop blocks
                // until slackingOff is cleared by the slack timer or a startle.
                if (slackingOff && Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime <= 0f)     //撒饵状态摸鱼机制不生效
                {
                    CatAnimatorCtrl.Instance.SetAction("Rest");

                    Log.Info("小猫摸鱼中...");

                    randomAniIE = RandomAniIE();
                    StartCoroutine(randomAniIE);

                    yield return new WaitUntil(() => !slackingOff);

                    StopCoroutine(randomAniIE);
                }
                #endregion

                // curFishingState is set to Throwing outside this class; the cast does not proceed
                // until then.
                yield return new WaitUntil(() => curFishingState == FishingState.Throwing);

                //等钓竿抛出去
                Log.Info("小猫抛出了钓竿！");

                #region 出现小游戏相关按键
                // The aid button appears only while the minigame is showing and no sprinkle bait
                // is active. The first time, guide 9803 opens once the campsite view is closed,
                // and the cast blocks until that guide is completed.
                if (Main.model.mapModel.curMapInfo.minigameShow && Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime <= 0f)
                {
                    Main.evtMgr.Send(EventType.OnShowBtnAid);
                    Log.Info("激活小游戏！");
                    if (!Main.model.guideModel.IsCompletedGuid(9803))
                    {
                        if (HUD.isInCampsite)
                        {
                            yield return new WaitUntil(() => !HUD.isInCampsite);
                        }

                        Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, 9803);
                        yield return new WaitUntil(() => Main.model.guideModel.IsCompletedGuid(9803));
                    }
                }
                #endregion

                fishingTime = 0;
                if (timingIE != null)
                {
                    StopCoroutine(timingIE);
                }
                timingIE = TimingIE();
                StartCoroutine(timingIE);

                #region 鱼饵使用相关处理
                // The bait config is read before any switch below, so this cast still fishes with
                // the bait just spent. Bait 3001 is never consumed. Any other bait loses one unit,
                // and at 0 it is removed and replaced by the same reverse scan over bait_usable
                // used in ChangeSpot.
                int preBaitId = Main.model.playerModel.baitId;
                baitCfg = Main.model.playerModel.baitCfg;

                if (preBaitId != 3001)
                {
                    Main.model.backPackModel.baitHold[preBaitId]--;

                    //剩余鱼饵个数为0则更换鱼饵
                    if (Main.model.backPackModel.baitHold[preBaitId] == 0)
                    {
                        Main.model.backPackModel.baitHold.Remove(preBaitId);

                        for (int i = Main.model.mapModel.curMapInfo.mapCfg.bait_usable.Length - 1; i >= 0; i--)
                        {
                            if (Main.model.backPackModel.baitHold.ContainsKey(Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i]) || Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i] == 3001)
                            {
                                Main.model.playerModel.baitId = Main.model.mapModel.curMapInfo.mapCfg.bait_usable[i];
                                break;
                            }
                        }

                        Log.Info($"切换鱼饵：{preBaitId}");
                    }
                    Main.evtMgr.Send(EventType.OnBaitNumChange);
                }
                #endregion

                #region 计算鱼饵咬钩等待时间
                int minWaitTime = Main.config.Fg_const.GetValue(1001).value; //咬钩下限
                int maxWaitTime = Main.config.Fg_const.GetValue(1002).value; //咬钩上限
                // Random.Range with int arguments excludes the maximum, and the strength bonus is
                // given in ten-thousandths. For example, a minimum of 10, a maximum of 30 and a
                // bonus of 2000 give a draw of 10 to 29 scaled by 0.8, which is 8 to 23.2 seconds.
                float waitTime = Random.Range(minWaitTime, maxWaitTime) * (1f - Main.model.playerModel.strengthCfg.attached_value[0] / 10000f);

                yield return new WaitForSeconds(2f);        //防止因耽搁时间过短导致前脚抛出钓竿后脚就咬钩的尴尬问题

                // Resetting to Waiting lets outside code detect the new throw, and the cat becomes
                // pettable only for this waiting window.
                curFishingState = FishingState.Waiting;
                pettable = true;

                Log.Info("等待中：" + waitTime + "s");
                #endregion

                float randomTime = 4f;
                int ratio = 0;
                // The wait is spent frame by frame using Time.deltaTime. An active sprinkle bait
                // or the start of the aid minigame ends it at once.
                while (waitTime > 0)
                {
                    if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0f || isAiding)    //撒饵效果不走时间
                    {
                        break;
                    }

                    yield return null;

                    randomTime -= Time.deltaTime;
                    // Every 4 seconds a 0 to 99 draw plays a yawn for values 0 to 19 (20%), a wink
                    // for 20 to 49 (30%), and nothing otherwise.
                    if (randomTime <= 0f)
                    {
                        ratio = Random.Range(0, 100);
                        if (ratio < 20)
                        {
                            CatAnimatorCtrl.Instance.SetAction("Yawn");
                        }
                        else if (ratio < 50)
                        {
                            CatAnimatorCtrl.Instance.SetAction("Wink");
                        }

                        randomTime = 4f;
                    }

                    float val = Time.deltaTime;
                    waitTime -= val;
                }

                pettable = false;

                #region （剧情）等待直到钓鱼引导完成
                // The bite is held back until guide 9801 is completed, so no fish is drawn before
                // it finishes.
                if (!Main.model.guideModel.IsCompletedGuid(9801))
                {
                    yield return new WaitUntil(() => Main.model.guideModel.IsCompletedGuid(9801));
                }
                #endregion

                #region 计算上钩鱼
                // The pool includes task fish here. The weight and rarity rolled now are used in
                // the single-fish and multiple-fish branches; in the minigame branch they are
                // overwritten, since each minigame fish gets its own roll.
                List<object[]> fishInPool = GetAllFishInPool(baitCfg, out int allWeight); //获得池子里所有鱼以及其权值
                fishCfg = GetFishByWeight(fishInPool, allWeight);                //抽出一条鱼

                float realWeight = GetFishRealWeight(fishCfg);                   //获取真实重量
                bool isRatity = IsRarityFish(fishCfg);                           //是否是特殊品种

                Main.evtMgr.Send(EventType.OnHideBtnAid);

                CatAnimatorCtrl.Instance.SetAction("TakeTheBait");   
                // During the aid minigame the shine colour was already set from the best minigame
                // fish, so it is not replaced by the hooked fish.
                if (!isAiding)
                {
                    CatAnimatorCtrl.Instance.SetShineColor(fishCfg.rare);
                }
                #endregion

                // curFishingState is set to Lifting outside this class.
                yield return new WaitUntil(() => curFishingState == FishingState.Lifting);
                Log.Info("上钩");

                #region 计算起竿时间
                float rodLiftTime = GetRodLiftTime(fishCfg, out relativeDiff);

                // Time does not pass while the aid minigame runs. A sprinkle bait speeds it up by
                // 3.9 times, so 10 seconds take about 2.56 seconds. A finished minigame ends the
                // wait at once.
                while (rodLiftTime > 0)
                {
                    yield return null;

                    if (isAidFinish)
                    {
                        break;
                    }

                    if (!isAiding)
                    {
                        float val = Time.deltaTime;
                        if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0f)
                        {
                            val *= 3.9f;
                        }
                        rodLiftTime -= val;
                    }
                }
                #endregion

                #region 根据能力计算概率得到fishingResult
                bool fishingResult;
                // Always evaluated, but a finished minigame takes precedence over its result in
                // the branch below.
                JudgeResult(relativeDiff, out fishingResult);
                #endregion

                #region 小游戏判定
                // The minigame branch applies only if the minigame is still marked as shown and
                // its popup has reported back. Each listed fish gets its own weight and rarity
                // roll, and all are basketed after Successing.
                if (Main.model.mapModel.curMapInfo.minigameShow && isAidFinish)
                {
                    Log.Info("完成小游戏：" + fishList.Count);

                    //判断是否满足成就条件
                    AchievementManager.Instance().CheckConditionalAchievement("SIX_FISHES_AT_ONE_TIME", fishList.Count == 6);

                    if (fishList.Count > 0)
                    {
                        List<FishInfo> fishInfos = new List<FishInfo>();

                        for (int i = 0; i < fishList.Count; i++)
                        {
                            realWeight = GetFishRealWeight(fishList[i]);              //获取真实重量
                            isRatity = IsRarityFish(fishList[i]);                     //是否是特殊品种

                            FishInfo fishInfo = GetFishInfo(fishList[i], realWeight, isRatity);
                            fishInfos.Add(fishInfo);
                        }

                        CatAnimatorCtrl.Instance.SetFishImage(fishInfos);
                        CatAnimatorCtrl.Instance.SetAction("CatLiftSuccessMultiple");

                        yield return new WaitUntil(() => curFishingState == FishingState.Successing);

                        for (int i = 0; i < fishInfos.Count; i++)
                        {
                            PutFishIntoBasket(fishInfos[i]);
                        }
                    }
                    else
                    {
                        //根据垃圾种类数目随机生成垃圾FishInfo
                        int NUM_OF_TRASH_TYPES = Consts.Instance().NUM_OF_TRASH_TYPES;
                        // Draws one of NUM_OF_TRASH_TYPES ids starting at 19901; with 5 types that
                        // gives 19901 to 19905. A 0.6% second draw replaces it with 19990.
                        int trashId = 19901 + (int)(Random.value * NUM_OF_TRASH_TYPES);
                        if (Random.value < 0.006)
                        {
                            trashId = 19990;
                        }
                        FishInfo trashInfo = new FishInfo(true, trashId);

                        CatAnimatorCtrl.Instance.SetFishImage(trashInfo.fishCfg, false);
                        CatAnimatorCtrl.Instance.SetAction("CatLiftFail");

                        yield return new WaitUntil(() => curFishingState == FishingState.Successing);

                        PutTrashIntoBasket(trashInfo);
                    }

                    // Clearing the flag keeps the next cast from taking this branch again.
                    isAidFinish = false;

                    Main.model.mapModel.curMapInfo.minigameShow = false;

                    // Passing true when a minigame is stored makes the next cooldown skip waiting
                    // and spend that stored one.
                    StartMinigameCountdown(Main.model.mapModel.curMapInfo.minigameStored >= 1);
                }
                #endregion

                #region fishingResult为true，上钩鱼为好鱼
                else if (fishingResult)
                {
                    //计算是否为一杆多鱼以鱼的数量
                    int fishNum = GetMultipleFishNum();

                    // A multiple catch needs an active sprinkle bait, a fish id below 17000 and
                    // more than one fish from GetMultipleFishNum. The first fish keeps the rolled
                    // weight and rarity, and each extra copy of the same species re-rolls both.
                    if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0f && fishCfg.id < 17000 && fishNum > 1)
                    {
                        Log.Info("一竿多鱼！" + fishNum);
                        List<FishInfo> fishInfos = new List<FishInfo>();

                        FishInfo fishInfo = GetFishInfo(fishCfg, realWeight, isRatity);
                        fishInfos.Add(fishInfo);

                        for (int i = 0; i < fishNum - 1; i++)
                        {
                            realWeight = GetFishRealWeight(fishCfg);              //获取真实重量
                            isRatity = IsRarityFish(fishCfg);                      //是否是特殊品种

                            fishInfos.Add(GetFishInfo(fishCfg, realWeight, isRatity));
                        }

                        CatAnimatorCtrl.Instance.SetFishImage(fishInfos);
                        CatAnimatorCtrl.Instance.SetAction("CatLiftSuccessMultiple");

                        yield return new WaitUntil(() => curFishingState == FishingState.Successing);

                        for (int i = 0; i < fishInfos.Count; i++)
                        {
                            PutFishIntoBasket(fishInfos[i]);
                        }

                        // The achievement condition is true only when exactly three fish came up
                        // in one bait-time cast.
                        AchievementManager.Instance().CheckConditionalAchievement("THREE_FISHES_AT_BAIT_TIME", fishNum == 3);
                    }
                    else
                    {
                        CatAnimatorCtrl.Instance.SetFishImage(fishCfg, isRatity);
                        CatAnimatorCtrl.Instance.SetAction("CatLiftSuccess");

                        yield return new WaitUntil(() => curFishingState == FishingState.Successing);

                        FishInfo fishInfo = GetFishInfo(fishCfg, realWeight, isRatity);
                        PutFishIntoBasket(fishInfo);
                    }
                }
                #endregion

                #region fishingResult为false，上钩鱼为垃圾
                else
                {
                    //根据垃圾种类数目随机生成垃圾FishInfo
                    int NUM_OF_TRASH_TYPES = Consts.Instance().NUM_OF_TRASH_TYPES;
                    // Uses the same trash draw as the empty-minigame case: ids counted from 19901,
                    // replaced by 19990 with a 0.6% chance.
                    int trashId = 19901 + (int)(Random.value * NUM_OF_TRASH_TYPES);
                    if (Random.value < 0.006)
                    {
                        trashId = 19990;
                    }
                    FishInfo trashInfo = new FishInfo(true, trashId);

                    CatAnimatorCtrl.Instance.SetFishImage(trashInfo.fishCfg, false);
                    CatAnimatorCtrl.Instance.SetAction("CatLiftFail");

                    yield return new WaitUntil(() => curFishingState == FishingState.Successing);

                    PutTrashIntoBasket(trashInfo);
                }
                #endregion

                Log.Info("本次钓鱼时间：" + fishingTime.ToString() + "s");

                // Resetting to Waiting before the NPC task check prepares the state for the next
                // iteration's Throwing wait.
                curFishingState = FishingState.Waiting;

                //判定钓鱼任务
                Main.model.mapModel.curMapInfo.CheckNpcTask();
            }
        }

        /// <summary>
        /// Loops forever. It waits 600 seconds, then checks every SLACK_OFF_INTERVAL with a chance
        /// rising by 10 points per check. After a success it waits for the SlackingOff state, lets
        /// the cat slack for SLACK_OFF_TIME seconds or until startled, then starts over.
        /// </summary>
        IEnumerator SlackOffIE()
        {
            while (true)
            {
                Log.Info("开始摸鱼倒计时...");
                #region 初始阶段，先等十分钟
                yield return new WaitForSeconds(600);
                #endregion

                #region 核心阶段，摸鱼概率随时间增加，直到摸鱼
                WaitForSeconds waitTime = new WaitForSeconds(Main.consts.SLACK_OFF_INTERVAL);
                int slackOffProb = 0;       //猫摸鱼概率：初始为0%，每检定一次增加10%

                do
                {
                    // The first check has a 10% chance. By the tenth the chance is 100, and since
                    // Random.Range(0, 100) never returns 100, slacking is certain within ten
                    // intervals.
                    yield return waitTime;

                    slackOffProb += 10;

                } while (Random.Range(0, 100) >= slackOffProb);

                slackingOff = true;
                Log.Info("小猫想要摸鱼...");
                #endregion

                #region 等猫空闲状态时才执行摸鱼动作
                // curFishingState is set to SlackingOff outside this class, once FishingIE has put
                // the cat to rest.
                yield return new WaitUntil(() => curFishingState == FishingState.SlackingOff);
                #endregion

                #region 猫处于摸鱼状态时，等摸鱼时间完毕结束摸鱼
                slackOffCountDownIE = SlackOffCountDownIE();
                StartCoroutine(slackOffCountDownIE);

                // The countdown coroutine runs in parallel and ends the slack early if the cat is
                // startled. It is stopped once the time runs out.
                yield return new WaitForSeconds(Main.consts.SLACK_OFF_TIME);
                
                StopCoroutine(slackOffCountDownIE);

                // If a startle already cleared the flag, the countdown has already played Startle
                // and sent the stop event, so nothing is repeated here.
                if (slackingOff)
                {
                    slackingOff = false;
                    CatAnimatorCtrl.Instance.SetAction("RestOver");
                    Main.evtMgr.Send(EventType.OnStopSlackingOff);
                }
                #endregion
            }
        }

        /// <summary>
        /// Announces the start of slacking, then waits for the static startled flag. On a startle
        /// it ends slacking, resets the flag, plays the startle animation and reports the stop.
        /// SlackOffIE stops it if time runs out first.
        /// </summary>
        IEnumerator SlackOffCountDownIE()
        {
            Main.evtMgr.Send(EventType.OnStartSlackingOff);

            //惊吓中断摸鱼
            yield return new WaitUntil(() => startled);

            Log.Info("打断摸鱼！");
            AchievementManager.Instance().CheckConditionalAchievement("INTERRUPT_CAT", true);
            slackingOff = false;
            startled = false;

            CatAnimatorCtrl.Instance.SetAction("Startle");
            Main.evtMgr.Send(EventType.OnStopSlackingOff);
        }

        /// <summary>
        /// Adds one to fishingTime every second until stopped. FishingIE restarts it at each cast
        /// after setting the counter to 0.
        /// </summary>
        IEnumerator TimingIE()
        {
            WaitForSeconds waitTime = new WaitForSeconds(1f);
            while (true)
            {
                yield return waitTime;

                fishingTime++;
            }
        }

        // 随机动作协程
        private IEnumerator RandomAniIE()
        {
            // Rolls before the first wait, so a DrinkTea action can play immediately, and then
            // every 3 seconds with a 35% chance.
            WaitForSeconds randomTime = new WaitForSeconds(3f);
            while (true)
            {
                if (Random.Range(0, 100) < 35)
                {
                    CatAnimatorCtrl.Instance.SetAction("DrinkTea");
                }
                yield return randomTime;
            }
        }

        #region 计算上钩鱼
        /// <summary>
        /// 获取倍数鱼数量（金线/幸运符）
        /// </summary>
        /// <returns></returns>
        private int GetMultipleFishNum()
        {
            // Starts at one fish. Props 6014 and 6022 each add a fish with an independent 5%
            // chance, so the result is 1 to 3, and 3 only with both held (0.25%).
            int num = 1;

            if (Main.model.backPackModel.propHold.ContainsKey(6014))
            {
                num += Random.value < 0.05 ? 1 : 0;
            }

            if (Main.model.backPackModel.propHold.ContainsKey(6022))
            {
                num += Random.value < 0.05 ? 1 : 0;
            }

            return num;
        }

        // 计算出池子里所有鱼以及其权值
        private List<object[]> GetAllFishInPool(Fg_bait baitCfg, out int allWeight, bool task = true)
        {
            // Builds a list of {Fg_fish, int weight} pairs for the spot's fishable list and sums
            // the weights into allWeight. Each weight is scaled down by distance shortfall, wrong
            // weather or time, and bait mismatch, and scaled up by props and rarity. Task fish are
            // appended after the loop.
            Fg_spot curMapCfg = Main.config.Fg_spot.GetValue(Main.model.mapModel.curMapId);

            //将记录当前地图所有可钓上来的鱼（及各自的权值）装进此列表
            allWeight = 0;
            List<object[]> allFish = new List<object[]>();

            #region 先更新一遍可钓鱼列表
            // Example: a base weight of 100, constant 1003 equal to 5 (a factor of 0.05) and a
            // fish needing distance 10 at distance 4 gives 100 × (1 − 0.05 × 6) = 70. The 0.01
            // floor keeps at least 1 of a base of 100.
            for (int i = 0; i < curMapCfg.spot_fishable.Length; i++)
            {
                int searchId = curMapCfg.spot_fishable[i][0];
                Fg_fish search = Main.config.Fg_fish.GetValue(searchId);

                // 距离损失系数
                float posLossFactor = Main.config.Fg_const.GetValue(1003).value / 100f;
                // 当前所在距离
                int curDis = Main.model.playerModel.distanceCfg.value;
                // 计算当前权重，最低为原权重的 0.01 倍
                int curWeight = (int)(curMapCfg.spot_fishable[i][1] * Mathf.Max(0.01f, 1f - posLossFactor * Mathf.Max(0, search.max_distance - curDis)));

                //（1）不在规定天气或时间里钓到的权值大幅降低
                if (!IsInCurWeather(search) || !IsInCurTime(search))
                {
                    // Integer division, so 70 becomes 17.
                    curWeight /= 4;
                }

                //猫粮多管齐下降低公共鱼权重
                if (!IsFishInBaitData(baitCfg, search))
                {
                    // Bait 3008 keeps five sixths of a non-matching fish's weight (70 / 6 × 5 = 55
                    // in integers). Any other bait keeps one fifth.
                    if (baitCfg.id == 3008)
                    {
                        curWeight = curWeight / 6 * 5;
                    }
                    else
                    {
                        curWeight /= 5;
                    }
                }


                //（2）提升对还没钓上来的鱼的概率（以高稀有度鱼为主）
                float catFactor = 1f;

                //（3）提升对保底三条的鱼的概率
                FishCataLogInfo info;
                // && binds tighter than ||. The bonus applies to fish not yet in the collection,
                // to ids below 13000 with fewer than three goals, and to ids below 14000 with
                // fewer than one goal.
                if (!Main.model.playerModel.collection.TryGetValue(search.id, out info) || info == null 
                    || search.id < 13000 && info != null && info.goalsCompleted.Count < 3 || search.id < 14000 && info != null && info.goalsCompleted.Count < 1)
                {
                    if (Main.model.backPackModel.propHold.ContainsKey(6024))
                    {
                        catFactor += 0.15f;
                    }
                    if (Main.model.backPackModel.propHold.ContainsKey(6026))
                    {
                        catFactor += 0.15f;
                    }
                }

                #region 根据稀有度来提升概率
                // The rarity bonus comes from distanceCfg.attached_value in ten-thousandths, with
                // index 3 for rarity 6, index 0 for 5, index 1 for 4 and index 2 for 3. For
                // example, 1500 adds 0.15. Other rarities get nothing.
                switch (search.rare)
                {
                    case 6:
                        catFactor += Main.model.playerModel.distanceCfg.attached_value[3] / 10000f;
                        break;
                    case 5:
                        catFactor += Main.model.playerModel.distanceCfg.attached_value[0] / 10000f;
                        break;
                    case 4:
                        catFactor += Main.model.playerModel.distanceCfg.attached_value[1] / 10000f;
                        break;
                    case 3:
                        catFactor += Main.model.playerModel.distanceCfg.attached_value[2] / 10000f;
                        break;
                }
                #endregion

                // Rounding to int is needed because the weights are summed as ints and drawn with
                // Random.Range(0, allWeight).
                curWeight = Mathf.RoundToInt(curWeight * catFactor);
                //添加到仓库
                allFish.Add(new object[2] { search, curWeight });
                allWeight += curWeight;
            }
            #endregion

            #region 额外计算当前任务鱼的概率
            // Task fish are added only when the player's current bait is not 3001 and task is
            // true. This reads playerModel.baitCfg, not the baitCfg parameter.
            if (Main.model.playerModel.baitCfg.id != 3001 && task)
            {
                for (int i = 0; i < curMapCfg.task_item.Length; i++)
                {
                    int searchId = curMapCfg.task_item[i][0];
                    // Only ids still listed in curMapInfo.taskFishs count. PutFishIntoBasket
                    // removes an id from that list once it is caught.
                    if (Main.model.mapModel.curMapInfo.taskFishs.Contains(searchId))
                    {
                        // The NPC key is the fish id modulo 100 plus 801; for example, 12345 gives
                        // 846. The fish is skipped only when that NPC exists and has a nonzero
                        // specialDialog.
                        NpcInfo npcSearch;
                        //排除绵绵如果拿过印章的情况
                        if (!Main.model.mapModel.curMapInfo.unlockNpc.TryGetValue(searchId % 100 + 801, out npcSearch)
                            || npcSearch.specialDialog == 0)
                        {
                            // Task fish skip the weather, time, bait and bonus scaling and use a
                            // higher floor of 0.03.
                            Fg_fish search = Main.config.Fg_fish.GetValue(searchId);
                            // 距离损失系数
                            float posLossFactor = Main.config.Fg_const.GetValue(1003).value / 100f;
                            // 当前所在距离
                            int curDis = Main.model.playerModel.distanceCfg.value;
                            // 计算当前权重，最低为原权重的 0.03 倍
                            int curWeight = (int)(curMapCfg.task_item[i][1] * Mathf.Max(0.03f, 1f - posLossFactor * Mathf.Max(0, search.max_distance - curDis)));
                            //添加到仓库
                            allFish.Add(new object[2] { search, curWeight });
                            allWeight += curWeight;
                        }
                    }
                }
            }
            #endregion

            return allFish;
        }
        //判定是否处于指定天气
        private bool IsInCurWeather(Fg_fish fishCfg)
        {
            //判断天气
            if (fishCfg.weather_limit[0] == 0)
            {
                // A first entry of 0 means the fish has no weather restriction.
                return true;
            }

            // Otherwise the fish matches when any listed weather equals the current map's weather.
            int weather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);
            for (int i = 0; i < fishCfg.weather_limit.Length; i++)
            {
                if (weather == fishCfg.weather_limit[i])
                {
                    return true;
                }
            }

            return false;
        }
        //判定是否处于指定时间
        private bool IsInCurTime(Fg_fish fishCfg)
        {
            //判断时间段
            if (fishCfg.time_limit[0][0] == 0)
            {
                // A first entry of 0 in the first row means no time restriction.
                return true;
            }

            int t;

            // Buckets the game hour into four periods: 4 to 8 is 1, 9 to 15 is 2, 16 to 20 is 3,
            // and 21 to 3 is 4. Only the first row of time_limit is checked.
            int curTime = GameTime.Instance().gameHour;

            if (curTime >= 4 && curTime < 9)
            {
                t = 1;
            }
            else if (curTime >= 9 && curTime < 16)
            {
                t = 2;
            }
            else if (curTime >= 16 && curTime < 21)
            {
                t = 3;
            }
            else
            {
                t = 4;
            }

            for (int i = 0; i < fishCfg.time_limit[0].Length; i++)
            {
                if (fishCfg.time_limit[0][i] == t)
                {
                    return true;
                }
            }

            return false;
        }

        //判定是否是指定鱼饵可以吊上来的鱼
        private bool IsFishInBaitData(Fg_bait baitCfg, Fg_fish fishCfg)
        {
            // A linear match of the bait id against the fish's bait list. An empty list never
            // matches.
            for (int i = 0; i < fishCfg.bait.Length; i++)
            {
                if (baitCfg.id == fishCfg.bait[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the pairs adding up weights and returns the first fish whose running sum exceeds
        /// the drawn number. For example, weights 30, 50 and 20 with a draw of 45 return the second
        /// fish. An empty list or a total of 0 returns null.
        /// </summary>
        private Fg_fish GetFishByWeight(List<object[]> allFish, int allWeight)
        {
            //随机抽出一条鱼
            int rng = Random.Range(0, allWeight);
            int sum = 0;
            for (int i = 0; i < allFish.Count; i++)
            {
                sum += (int)allFish[i][1];
                if (rng < sum)
                {
                    return allFish[i][0] as Fg_fish;
                }
            }

            return null;
        }

        //判定是否是稀有品种
        private bool IsRarityFish(Fg_fish fishCfg)
        {
            // Ids of 13000 and above are never rare.
            if (fishCfg.id / 1000 >= 13)
            {
                return false;
            }

            // The chance is out of 10000. Constant 1004 is multiplied by the size margin clamped
            // to 12 to 100, divided by 10 (integer arithmetic, multiplication first), plus
            // sizeCfg.attached_value[0]. For example, a constant of 10 and a margin of 50 give 50
            // plus the bonus.
            int allWeight = Main.config.Fg_const.GetValue(1004).value * Mathf.Clamp(Main.model.playerModel.sizeCfg.value - fishCfg.weight_difficulty, 12, 100) / 10;
            allWeight += Main.model.playerModel.sizeCfg.attached_value[0];

            int rng = Random.Range(0, 10000);

            // After more than 50 catches without the glitter goal, each extra catch lowers the
            // draw by 200; 60 catches lower it by 2000.
            if (Main.model.playerModel.collection.TryGetValue(fishCfg.id, out FishCataLogInfo searchInfo) && searchInfo != null && !searchInfo.goalsCompleted.Contains(FishGoals.GlitterUnlocked) && searchInfo.gotNum > 50)
            {
                rng -= (searchInfo.gotNum - 50) * 200;
            }

            if (rng < allWeight)
            {
                return true;
            }

            return false;
        }

        //计算获取该鱼的真实重量
        private float GetFishRealWeight(Fg_fish fishCfg)
        {
            // The upper bound runs from weight[0] toward the bonus-boosted weight[1] by the size
            // margin clamped to 20 to 100 percent. For example, with weights 1 and 3, no bonus and
            // a margin of 40, the bound is 1 + 2 × 0.4 = 1.8.
            float weight = fishCfg.weight[0] + (fishCfg.weight[1] * (1f + Main.model.playerModel.sizeCfg.attached_value[1] / 10000f) - fishCfg.weight[0]) * Mathf.Clamp(Main.model.playerModel.sizeCfg.value - fishCfg.weight_difficulty, 20, 100) / 100f;

            float extRft = 0;

            // After more than 45 catches of a fish below 17000 without the weight goal, the lower
            // bound rises by (count − 45) × (weight[1] − weight[0]) / 50; 55 catches of a 1 to 3
            // fish add 0.4.
            if (Main.model.playerModel.collection.TryGetValue(fishCfg.id, out FishCataLogInfo searchInfo) && searchInfo != null &&
                fishCfg.id < 17000 && !searchInfo.goalsCompleted.Contains(FishGoals.WeightReached) &&
                searchInfo.gotNum > 45)
            {
                extRft = (searchInfo.gotNum - 45) * (fishCfg.weight[1] - fishCfg.weight[0]) / 50f;
            }

            // Draws between the raised minimum and the upper bound and rounds to four decimal
            // places.
            return Mathf.Round(Random.Range(fishCfg.weight[0] + extRft, weight) * 10000f) / 10000f;
        }

        private FishInfo GetFishInfo(Fg_fish fishCfg, float realWeight, bool isRatity)
        {
            FishVersion fishVersion = FishVersion.Normal;
            // Ids from 18000 to 18999 stay Normal even when the rarity roll succeeded.
            if (isRatity && fishCfg.id / 1000 != 18)
            {
                fishVersion = FishVersion.Glitter;
            }

            return new FishInfo(fishCfg, realWeight, fishVersion);
        }

        /// <summary>
        /// Adds the fish to the basket, shows a tip, then updates the catalog entry, creating it
        /// with a count of 1 and an unlock tip if it is new. Goals, achievements and merchant
        /// checks depend on the id band: below 13000, 13000 to 13999, and 14000 to 19899. Finally a
        /// caught task fish is removed from the map's task list.
        /// </summary>
        private void PutFishIntoBasket(FishInfo fishInfo)
        {
            Main.model.backPackModel.fishBasket.Add(fishInfo);
            Main.evtMgr.Send(EventType.OnFishCountChange);

            Main.popMgr.OpenTip(Main.prefabPaths.FishTips, fishInfo);

            #region 处理图鉴相关支线
            // An existing entry keeps the best weight, marks glitter once seen and counts the
            // catch.
            if (Main.model.playerModel.collection.TryGetValue(fishInfo.fishCfg.id, out FishCataLogInfo searchInfo) && searchInfo != null)
            {
                if (!searchInfo.glitterUnlocked && fishInfo.fishVersion == FishVersion.Glitter)
                {
                    searchInfo.glitterUnlocked = true;
                }
                if (searchInfo.maxWeight < fishInfo.weight)
                {
                    searchInfo.maxWeight = fishInfo.weight;
                }
                searchInfo.gotNum += 1;
            }
            else
            {
                searchInfo = new FishCataLogInfo((fishInfo.fishVersion == FishVersion.Glitter), fishInfo.weight);
                Main.model.playerModel.collection[fishInfo.fishCfg.id] = searchInfo;
                searchInfo.gotNum = 1;
                
                //先解锁图鉴新鱼的支线
                Main.evtMgr.Send(EventType.OnUnlockFish);

                //再弹个解锁新鱼提示
                Main.popMgr.OpenTip(Main.prefabPaths.UnlockFishTips, fishInfo);
            }

            //不同地图解锁相应图鉴支线
            if (fishInfo.fishCfg.id < 13000)     //原汁原味任务鱼
            {
                //钓鱼数量增加
                Main.model.mapModel.curMapInfo.totalFishesCaught += 1;

                // Each goal is added only once. Adding one sets newBadge and sends OnUnlockFish.
                if (!searchInfo.goalsCompleted.Contains(FishGoals.GlitterUnlocked) && fishInfo.fishVersion == FishVersion.Glitter)
                {
                    searchInfo.goalsCompleted.Add(FishGoals.GlitterUnlocked);
                    searchInfo.newBadge = true;

                    //解锁图鉴的最外侧已发现条目
                    Main.evtMgr.Send(EventType.OnUnlockFish);
                }

                //入籃數量達到指定數量 任務1)
                if(!searchInfo.goalsCompleted.Contains(FishGoals.NumReached) && searchInfo.gotNum >= 30)
                {
                    // The count goal is reached at 30 catches of the same fish.
                    searchInfo.goalsCompleted.Add(FishGoals.NumReached);
                    searchInfo.newBadge = true;

                    //解锁图鉴的最外侧已发现条目
                    Main.evtMgr.Send(EventType.OnUnlockFish);
                }

                //如果抓到S及以上的大鱼 任務2)
                if (!searchInfo.goalsCompleted.Contains(FishGoals.WeightReached) && (int)Common.Instance().GetFishScore(fishInfo) == 0)
                {
                    // The weight goal counts only when GetFishScore returns the score whose
                    // integer value is 0.
                    searchInfo.goalsCompleted.Add(FishGoals.WeightReached);
                    searchInfo.newBadge = true;

                    //解锁图鉴的最外侧已发现条目
                    Main.evtMgr.Send(EventType.OnUnlockFish);
                }

                AchievementManager.Instance().CheckFishCatalogAchievement(Main.model.mapModel.curMapId);
                //钓到流光版
                AchievementManager.Instance().CheckConditionalAchievement("FIRST_CAUGHT_BRILLANT", fishInfo.fishVersion == FishVersion.Glitter);
                //钓到S鱼
                AchievementManager.Instance().CheckConditionalAchievement("FIRST_CAUGHT_RAINBOW", Common.Instance().GetFishScore(fishInfo) == FishScore.Rainbow);
                //钓到S流光
                AchievementManager.Instance().CheckConditionalAchievement("FIRST_CAUGHT_RAINBOW_BRILLANT", (int)Common.Instance().GetFishScore(fishInfo) == 0 && fishInfo.fishVersion == FishVersion.Glitter);

                //商人进度更新
                Main.model.backPackModel.businessmanInfo.CheckReward(Main.model.mapModel.curMapId);

                //商人副线相关对话检查
                Main.model.backPackModel.businessmanInfo.CheckSideStoryDialog(Main.model.mapModel.curMapId);
            }
            else if (fishInfo.fishCfg.id < 14000)    //凡尔赛宫鱼之类
            {
                //钓鱼数量增加
                Main.model.mapModel.curMapInfo.totalFishesCaught += 1;
                //如果抓到S及以上的大鱼 任務2)
                if (!searchInfo.goalsCompleted.Contains(FishGoals.WeightReached) && (int)Common.Instance().GetFishScore(fishInfo) == 0)
                {
                    searchInfo.goalsCompleted.Add(FishGoals.WeightReached);
                    searchInfo.newBadge = true;

                    //解锁图鉴的最外侧已发现条目
                    Main.evtMgr.Send(EventType.OnUnlockFish);
                }

                // Fish from 13000 to 13999 still count towards the map total and the weight goal,
                // but have no glitter or count goals here.
                AchievementManager.Instance().CheckFishCatalogAchievement(Main.model.mapModel.curMapId);
                AchievementManager.Instance().CheckConditionalAchievement("FIRST_CAUGHT_MIRACLE_FISH", fishInfo.fishCfg.rare == 6);

                //商人进度更新
                Main.model.backPackModel.businessmanInfo.CheckReward(1000);
            }
            else if (fishInfo.fishCfg.id < 19900)    //宝物
            {
                //成就：钓上来杂鱼之外的图鉴鱼则为宝物图鉴进步
                AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.TreasureCatalog, Common.Instance().GetTreasuresCompletionRate());

                //商人进度更新
                Main.model.backPackModel.businessmanInfo.CheckReward(2000);
            }

            //商人升级检查
            Main.model.backPackModel.businessmanInfo.Upgrade(false);

            // Removing the id stops GetAllFishInPool from adding this task fish again.
            if (Main.model.mapModel.curMapInfo.taskFishs.Contains(fishInfo.fishCfg.id))
            {
                Main.model.mapModel.curMapInfo.taskFishs.Remove(fishInfo.fishCfg.id);
            }
            #endregion
        }

        /// <summary>
        /// Trash is basketed without a tip. It raises the map's trash count, checks the trash
        /// achievement against the model's overall total, grants decoration 7036 for trash 19903,
        /// and counts the item in the collection.
        /// </summary>
        private void PutTrashIntoBasket(FishInfo trashInfo)
        {
            Main.model.backPackModel.fishBasket.Add(trashInfo);

            Main.model.mapModel.curMapInfo.totalTrashCaught++;
            AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.Trash, Main.model.mapModel.allTrashCaught);

            //给予捞鱼兔
            if (trashInfo.fishCfgId == 19903)
            {
                Main.model.backPackModel.catDecHold.Add(7036);
            }

            // Trash entries are created with no glitter and a weight of 0, and only their count
            // changes afterwards.
            if (Main.model.playerModel.collection.TryGetValue(trashInfo.fishCfg.id, out FishCataLogInfo searchInfo))
            {
                searchInfo.gotNum++;
            }
            else
            {
                searchInfo = new FishCataLogInfo(false, 0);
                Main.model.playerModel.collection[trashInfo.fishCfg.id] = searchInfo;
                searchInfo.gotNum = 1;
            }

            Main.evtMgr.Send(EventType.OnFishCountChange);
        }

        //获取猫快乐收杆的等待时间
        private float GetRodLiftTime(Fg_fish fishCfg, out int relativeDiff)
        {
            // The wait is banded by how far strength exceeds difficulty: 30 or more gives 1
            // second, 0 to 29 gives 10, −1 to −30 gives 20, and below −30 gives 30. For example,
            // strength 50 against difficulty 65 gives −15, so 20 seconds.
            relativeDiff = Main.model.playerModel.strengthCfg.value - fishCfg.difficulty;

            float liftTime;
            if (relativeDiff >= 30)
            {
                liftTime = 1f;
            }
            else if (relativeDiff >= 0)
            {
                liftTime = 10f;
            }
            else if (relativeDiff >= -30)
            {
                liftTime = 20f;
            }
            else
            {
                liftTime = 30f;
            }

            return liftTime;
        }

        private bool IsBaitUsable(Fg_bait baitCfg)
        {
            // A bait is usable when the current map id appears in its spot_usable list. An empty
            // list makes it unusable everywhere.
            for (int i = 0; i < baitCfg.spot_usable.Length; i++)
            {
                if (Main.model.mapModel.curMapId == baitCfg.spot_usable[i])
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 处理猫对时间和天气的反馈
        /// <summary>
        /// Triggers the weather state on the spot and, if it is shown, on the campsite, which uses
        /// Sunny for weathers 5 and 6. It then restarts the clock at normalized time 10/60, which
        /// is 4:00 on a 24-hour dial.
        /// </summary>
        private void OnRecvDayChange(object[] data)
        {
            int weather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);

            // Weather values outside 1 to 6 trigger nothing.
            if (spotAnim != null)     //地点加载中时，加载完毕后由ShowTimeByTimeline播放当前天气
            {
                switch (weather)
                {
                    case 1:
                        Log.Info("晴");
                        spotAnim.SetTrigger("Sunny");
                    
                        break;
                    case 2:
                        Log.Info("阴");
                        spotAnim.SetTrigger("Cloudy");
                        break;
                    case 3:
                        Log.Info("雨");
                        spotAnim.SetTrigger("Rainy");
                        break;
                    case 4:
                        Log.Info("雪");
                        spotAnim.SetTrigger("Snowy");
                        break;
                    case 5:
                        Log.Info("极光");
                        spotAnim.SetTrigger("Aurora");
                        break;
                    case 6:
                        Log.Info("荧光海");
                        spotAnim.SetTrigger("Glowing");
                        break;
                }
            }

            if (campsite.gameObject.activeSelf)     //若在场景内的露营场景有切换动作
            {
                switch (weather)
                {
                    case 1:
                    case 5:
                    case 6:
                        campsiteAnim.SetTrigger("Sunny");
                        break;
                    case 2:
                        campsiteAnim.SetTrigger("Cloudy");
                        break;
                    case 3:
                        campsiteAnim.SetTrigger("Rainy");
                        break;
                    case 4:
                        campsiteAnim.SetTrigger("Snowy");
                        break;
                }
            }

            timeAnim.Play("ClockTime", 0, 10f / 60f);
            // The playback speed is 24 / LENGTH_OF_THE_DAY; for example, a day length of 1200
            // gives 0.05.
            timeAnim.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;
        }

        /// <summary>
        /// Converts the game clock to fractional hours and starts the spot, clock and campsite
        /// animations at the matching normalized time. For example, 13:30:00 gives 13.5, so the
        /// clock plays at 0.5625 and the spot at 0.5625 − 0.16667 = 0.3958, because the spot
        /// timelines begin at 4:00.
        /// </summary>
        private void ShowTimeByTimeline()
        {
            int gameHour = GameTime.Instance().gameHour;
            float gameMinute = (float)(GameTime.Instance().gameMinute / 60.0);
            float gameSecond = (float)(GameTime.Instance().gameSecond / 3600.0);
            float time = gameHour + gameMinute + gameSecond;

            int weather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);

            // State names combine the map id and the weather, such as Spot_<id>_Rainy. The
            // campsite maps Aurora and Glowing to Sunny. Any other weather leaves the name ending
            // in an underscore.
            string spotName = "Spot_" + Main.model.mapModel.curMapId.ToString() + "_";
            string campsiteName = "Spot_2000_";
            switch (weather)
            {
                case 1:
                    spotName += "Sunny";
                    campsiteName += "Sunny";
                    break;
                case 2:
                    spotName += "Cloudy";
                    campsiteName += "Cloudy";
                    break;
                case 3:
                    spotName += "Rainy";
                    campsiteName += "Rainy";
                    break;
                case 4:
                    spotName += "Snowy";
                    campsiteName += "Snowy";
                    break;
                case 5:
                    spotName += "Aurora";
                    campsiteName += "Sunny";
                    break;
                case 6:
                    spotName += "Glowing";
                    campsiteName += "Sunny";
                    break;
            }

            if (spotAnim != null)
            {
                spotAnim.Play(spotName, 0, time / 24f - 0.16667f);      //偏移量为 10/60
                spotAnim.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;
            }

            timeAnim.Play("ClockTime", 0, time / 24f);
            timeAnim.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;

            if (campsite.gameObject.activeSelf)     //若在场景内的露营场景有切换动作
            {
                campsiteAnim.Play(campsiteName, 0, time / 24f - 0.16667f);      //偏移量为 10/60
                campsiteAnim.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;
            }
        }

        /// <summary>
        /// Uses the same time and weather mapping as ShowTimeByTimeline, but only for the campsite,
        /// which is needed whenever the campsite is shown mid-day.
        /// </summary>
        private void ShowCampsiteTimeByTimeline()
        {
            int gameHour = GameTime.Instance().gameHour;
            float gameMinute = (float)(GameTime.Instance().gameMinute / 60.0);
            float gameSecond = (float)(GameTime.Instance().gameSecond / 3600.0);
            float time = gameHour + gameMinute + gameSecond;

            int weather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);

            string campsiteName = "Spot_2000_";
            switch (weather)
            {
                case 1:
                case 5:
                case 6:
                    campsiteName += "Sunny";
                    break;
                case 2:
                    campsiteName += "Cloudy";
                    break;
                case 3:
                    campsiteName += "Rainy";
                    break;
                case 4:
                    campsiteName += "Snowy";
                    break;
            }

            campsiteAnim.Play(campsiteName, 0, time / 24f - 0.16667f);      //偏移量为 10/60
            campsiteAnim.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;
        }
        #endregion

        // 上钩鱼判定
        private void JudgeResult(int relativeDiff, out bool fishingResult)
        {
            int probability;

            // The base chance is in thousandths, with rarity capped at 5. Rarity 1 gives 900 and
            // rarity 3 gives 780.
            int baseProb = 960 - (fishCfg.rare > 5 ? 5 : fishCfg.rare) * 60;     //960/900/840/780/720/660/600

            if (relativeDiff <= 0)
            {
                // A deficit costs 10 per point and is clamped to 250 to 1000. For example, 780 −
                // 200 = 580. A positive margin only keeps the base chance.
                probability = Mathf.Clamp(baseProb + relativeDiff * 10, 250, 1000);
            }
            else
            {
                probability = baseProb;             //小差别（正值）不会增加太多概率
            }
            // The strength bonus in attached_value[1] is divided by 10 and added after the clamp.
            probability += Main.model.playerModel.strengthCfg.attached_value[1] / 10;

            if (baitCfg.id == 3001)
            {
                // Bait 3001 caps the chance at 400 in 1000.
                probability = probability < 400 ? probability : 400;
            }
            
            // 猫猫钓鱼保底机制：钓满第9条鱼之前都可以钓上鱼
            if (Random.Range(0, 1000) < probability || Main.model.mapModel.allFishesCaught < 8)
            {
                fishingResult = true;
            }
            else
            {
                fishingResult = false;
            }
            Log.Info(fishingResult ? "成功！" : "失败！");
        }

        #region 处理猫露营场景的背景图片
        /// <summary>
        /// data[0] is the SpriteRenderer passed by LoadCampsiteBG. A null asset leaves the old
        /// sprite in place.
        /// </summary>
        private void LoadBgFinish(Object asset, string path, object[] data)
        {
            if (asset != null)
            {
                (data[0] as SpriteRenderer).sprite = asset as Sprite;
            }
        }

        /// <summary>
        /// Loads the sky and scene images for the current map into their renderers. Both are called
        /// from Start and from ChangeSpot.
        /// </summary>
        private void LoadCampsiteBG()
        {
            string path = "Assets/Images/Scenes/2000/camp_" + Main.model.mapModel.curMapId.ToString() + "0.png";
            Main.assetMgr.LoadAssetAsync<Sprite>(path, LoadBgFinish, campsiteSky);

            path = "Assets/Images/Scenes/2000/camp_" + Main.model.mapModel.curMapId.ToString() + "1.png";
            Main.assetMgr.LoadAssetAsync<Sprite>(path, LoadBgFinish, campsiteScene);
        }
        #endregion

        #region 处理背景音乐的播放
        /// <summary>
        /// Waits one second, turns off music looping, and picks a track for the current game hour.
        /// Hours 4 to 8 ask for a group with true, while noon (10 to 15), dusk (17 to 20) and night
        /// (22 to 2) take the group without it. At hours 3, 9, 16 and 21 no track is switched here.
        /// </summary>
        private IEnumerator StartMusic()
        {
            yield return new WaitForSeconds(1f);

            AudioManager.Instance.SetMusicLoop(false);

            int hour = GameTime.Instance().gameHour;

            if (hour >= 4 && hour < 9)
            {
                int group = AudioManager.Instance.GetMusicGroup(true);
                string name = group + "_morning";
                AudioManager.Instance.SwitchMusic(name, 4);
            }
            else if (hour >= 10 && hour < 16)
            {
                //根据上一时间段获取抽取的音乐组
                int group = AudioManager.Instance.GetMusicGroup();
                string name = group + "_noon";
                AudioManager.Instance.SwitchMusic(name, 4);
            }
            else if (hour >= 17 && hour < 21)
            {
                int group = AudioManager.Instance.GetMusicGroup();
                string name = group + "_dusk";
                AudioManager.Instance.SwitchMusic(name, 4);
            }
            else if (hour >= 22 || hour < 3)
            {
                int group = AudioManager.Instance.GetMusicGroup();
                string name = group + "_night";
                AudioManager.Instance.SwitchMusic(name, 4);
            }
        }
        #endregion

        #region 背景相机自适应游戏画面
        /// <summary>
        /// Fits the background to the screen's aspect ratio. Anything wider than 16:9 is scaled up,
        /// capped at 1.35 beyond 2.4, and anchored at the origin. Narrower screens keep scale 1 and
        /// shift right by a banded offset. Each band also sets how much the UI canvas matches
        /// height (1) versus width (0).
        /// </summary>
        private void ExpandBackgroundForWidescreen()
        {
            float standardAspect = 16f / 9f;
            float currentAspect = (float)Screen.width / (float)Screen.height;

            if (currentAspect > 2.4f) //最大值对应21:9
            {
                //2.4 : 1.35 / 5
                float scale = 1.35f;
                Vector3 newScale = transform.localScale;
                newScale.x = scale;
                newScale.y = scale;
                transform.localScale = newScale;
                if (transform.position != Vector3.zero)
                {
                    transform.position = Vector3.zero;
                }
                canvasScaler.matchWidthOrHeight = 1;
            }
            else if (currentAspect > standardAspect) //超过16:9
            {
                // For example, an aspect of 2.0 gives a scale of 2.0 / 1.778, about 1.125.
                float scale = currentAspect / standardAspect;
                Vector3 newScale = transform.localScale;
                newScale.x = scale;
                newScale.y = scale;
                transform.localScale = newScale;
                if (transform.position != Vector3.zero)
                {
                    transform.position = Vector3.zero;
                }
                canvasScaler.matchWidthOrHeight = 1;
            }
            else if (currentAspect < 0.8f) //偏竖屏 最小值5:8
            {
                // Below 0.8 the offset is 7. Up to 1.1 it is 5, up to 1.4 it is 2.8, and up to
                // 1.64 it is 1. These portrait-leaning bands lean the canvas towards width
                // matching.
                Vector3 newScale = new Vector3(1f, 1f);
                Vector3 newPos = new Vector3(7f, 0f, 0f);
                transform.localScale = newScale;
                transform.position = newPos;
                canvasScaler.matchWidthOrHeight = 0.1f;
            }
            else if (currentAspect < 1.1f) //2.5:3
            {
                Vector3 newScale = new Vector3(1f, 1f);
                Vector3 newPos = new Vector3(5f, 0f, 0f);
                transform.localScale = newScale;
                transform.position = newPos;
                canvasScaler.matchWidthOrHeight = 0.1f;
            }
            else if (currentAspect < 1.4f) //20:16
            {
                Vector3 newScale = new Vector3(1f, 1f);
                Vector3 newPos = new Vector3(2.8f, 0f, 0f);
                transform.localScale = newScale;
                transform.position = newPos;
                canvasScaler.matchWidthOrHeight = 0.4f;
            }
            else if (currentAspect < 1.64f) //小于16:9
            {
                Vector3 newScale = new Vector3(1f, 1f);
                Vector3 newPos = new Vector3(1f, 0f, 0f);
                transform.localScale = newScale;
                transform.position = newPos;
                canvasScaler.matchWidthOrHeight = 1;
            }
            else
            {
                // Between 1.64 and 16:9 the background stays unscaled at the origin, and the z
                // scale is kept.
                transform.localScale = new Vector3(1f, 1f, transform.localScale.z);
                if (transform.position != Vector3.zero)
                {
                    transform.position = Vector3.zero;
                }
                canvasScaler.matchWidthOrHeight = 1;
            }
        }
        #endregion
    }
}
