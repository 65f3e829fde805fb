/*
 * Keeps a game clock derived from real UTC time and runs the idle simulations tied to it. Start
 * first applies offline time since the last save to the map bait timers, then starts two
 * coroutines. One ticks each second to recompute the game hour, switch day-part music, count down
 * bait and NPC timers and check shop refresh; the other runs every 0.08 s to pay out accumulated
 * tank income. Weather is drawn by reseeding Unity's global Random from the UTC date and the map
 * id, then reseeding from the current time. The component is a lazily created singleton reached
 * through Instance.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventType = Framework.EventType;
using Random = UnityEngine.Random;

namespace ProjectCode
{
    public class GameTime : MonoBehaviour
    {
        /// <summary>
        /// Created on the first Instance call; outside play mode Instance returns null and creates
        /// nothing.
        /// </summary>
        private static GameTime instance;
        /// <summary>
        /// Written only by CalTime, once per tick: hour 0–23, minute and second 0–59.
        /// </summary>
        [HideInInspector]
        public int gameHour { get; private set; }
        [HideInInspector]
        public int gameMinute { get; private set; }
        [HideInInspector]
        public int gameSecond { get; private set; }

        public static GameTime Instance()
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            if (instance == null)
            {
                GameObject newObj = new GameObject("GameTime");
                instance = newObj.AddComponent<GameTime>();
            }

            return instance;
        }

        /// <summary>
        /// Handles to the running coroutines, so Start can stop an old one before starting a fresh
        /// one.
        /// </summary>
        private IEnumerator oneSecondTickIE;
        private IEnumerator oneFrameTickIE;

        /// <summary>
        /// CalUnderlineSprinkleTime runs before the per-second tick starts, so the offline gap is
        /// deducted once before the live countdown resumes.
        /// </summary>
        private void Start()
        {
            CalUnderlineSprinkleTime();
            if (oneSecondTickIE != null)
            {
                StopCoroutine(oneSecondTickIE);
            }
            oneSecondTickIE = OneSecondTickIE();
            StartCoroutine(oneSecondTickIE);

            if (oneFrameTickIE != null)
            {
                StopCoroutine(oneFrameTickIE);
            }
            oneFrameTickIE = OneFrameTickIE();
            StartCoroutine(oneFrameTickIE);
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// 1秒钟tick一次
        /// </summary>
        /// <returns></returns>
        private IEnumerator OneSecondTickIE()
        {
            // One cached WaitForSeconds is reused every loop instead of allocating per tick.
            // CalTime runs first, so SetMusic sees this second's game hour and minute.
            WaitForSeconds waitTime = new WaitForSeconds(1f);
            while (true)
            {
                CalTime();
                SetMusic();
                CalSprinkleTime();
                CalNpcLeaveTime();
                CheckShopStatus();
                yield return waitTime;
            }
        }

        /// <summary>
        /// 每帧tick
        /// </summary>
        /// <returns></returns>
        private IEnumerator OneFrameTickIE()
        {
            // Ticks every 0.08 s, about 12.5 times a second rather than every frame, and the wait
            // comes before the first income check.
            WaitForSeconds waitForSeconds = new WaitForSeconds(0.08f);
            while (true)
            {
                yield return waitForSeconds;
                CheckFrameIncome();
            }
        }

        /// <summary>
        /// Only the real minute and second enter the formula, so the game day repeats with each
        /// real hour and matches on any clock synced to UTC. The hour-relative seconds plus 200 are
        /// scaled by 86400 / LENGTH_OF_THE_DAY and wrapped into one day; the largest product, 3799
        /// * 86400, fits in an int.
        /// </summary>
        private void CalTime()
        {
            //算出当前时间
            DateTime now = DateTime.UtcNow;
            //按照一天的长度（LENGTH_OF_THE_DAY 秒）换算游戏内的24小时
            int secondInAllDay = (now.Minute * 60 + now.Second + 200) * 86400 / (int)Consts.Instance().LENGTH_OF_THE_DAY % 86400;
            // Splitting example: 45296 gives hour 12, minute (45296 - 43200) / 60 = 34 and second
            // 45296 - 43200 - 2040 = 56.
            gameHour = secondInAllDay / 3600;
            gameMinute = (secondInAllDay - gameHour * 3600) / 60;
            gameSecond = secondInAllDay - gameHour * 3600 - gameMinute * 60;
        }

        /// <summary>
        /// The hour is zero-padded to two digits and minutes are floored to a multiple of ten, so
        /// 7:38 shows "07:30" and 7:05 shows "07:00".
        /// </summary>
        public string GetFormatGameTime()
        {
            string hour;
            if (gameHour <= 9)
            {
                hour = "0" + gameHour;
            }
            else
            {
                hour = gameHour.ToString();
            }
            int temp = (int)(gameMinute / 10) * 10;
            string minute = temp == 0 ? "00" : temp.ToString();
            return hour + ":" + minute;
        }


        /// <summary>
        /// 计算洒饵剩余时间
        /// </summary>
        private void CalSprinkleTime()
        {
            //鱼饵恢复
            if (Main.model.playerModel.curRemainSprinkleBateNum < Main.model.playerModel.baitChumLimit)
            {
                // restorePercent is computed before the countdown moves, as 1 minus the remaining
                // share of BAIT_RESTORE_TIME; with a restore time of 60 and 15 left it is 0.75.
                FollowMouse.restorePercent = 1- (float)Main.model.playerModel.baitRestoreRemainTime / Main.consts.BAIT_RESTORE_TIME;
                // When the countdown already sits at 0, this tick grants one bait and restarts the
                // timer, so each bait takes BAIT_RESTORE_TIME + 1 ticks; nothing changes once the
                // count reaches baitChumLimit.
                if (Main.model.playerModel.baitRestoreRemainTime > 0)
                {
                    Main.model.playerModel.baitRestoreRemainTime--;
                }
                else
                {
                    Main.model.playerModel.curRemainSprinkleBateNum += 1;
                    Main.model.playerModel.baitRestoreRemainTime = Main.consts.BAIT_RESTORE_TIME;
                    Main.evtMgr.Send(EventType.OnSprinkleBateNumChange);
                }
            }

            //洒饵剩余的时间
            foreach (var i in Main.model.mapModel.unlockMap.Values)
            {
                // Each unlocked map's bait timer drops by one per one-second tick, so it is kept
                // in seconds, and it stops at 0.
                if (i.sprinkleBaitRemainTime > 0)
                {
                    i.sprinkleBaitRemainTime--;
                    if (i.sprinkleBaitRemainTime < 0)
                    {
                        i.sprinkleBaitRemainTime = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the offline gap between Main.dateMgr.Now() and lastSaveTime, in milliseconds, to
        /// the map bait timers. For example, 90,500 ms offline removes 90 s by integer division,
        /// and a timer of 60 clamps to 0.
        /// </summary>
        private void CalUnderlineSprinkleTime()
        {
            long underlineTime = Main.dateMgr.Now() - Main.model.playerModel.lastSaveTime;

            //洒饵剩余的时间
            foreach (var i in Main.model.mapModel.unlockMap.Values)
            {
                if (i.sprinkleBaitRemainTime > 0)
                {
                    i.sprinkleBaitRemainTime -= underlineTime / 1000;
                    if (i.sprinkleBaitRemainTime < 0)
                    {
                        i.sprinkleBaitRemainTime = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Fractional coins carried between 0.08 s ticks until at least one whole coin can be paid.
        /// </summary>
        private float allIncome = 0;

        private void CheckFrameIncome()
        {
            allIncome += CalFrameIncome();
            // Pays only the whole part and keeps the remainder: 2.7 pays 2 and leaves 0.7. The
            // test is strictly greater than 1, so exactly 1.0 waits for the next tick.
            if (allIncome > 1)
            {
                int realIncome = Mathf.FloorToInt(allIncome);
                allIncome -= realIncome;
                ChangeMoney(realIncome);
            }
        }

        /// <summary>
        /// Offline income: each fish in the income tank that has eaten earns only for the part of
        /// the offline gap during which it was still fed, and its earnings are rounded up per fish.
        /// </summary>
        private int CalUnderlineIncome()
        {
            long underlineTime = Main.dateMgr.Now() - Main.model.playerModel.lastSaveTime;
            int allEarn = 0;
            for (int i = 0; i < Main.model.backPackModel.incomeTank.fishInfos.Count; i++)
            {
                FishInfo fishInfo = Main.model.backPackModel.incomeTank.fishInfos[i];
                //没吃过饲料的鱼不计算收入        鱼死了离线也不计算收入
                if (fishInfo.lastEatTime != 0)
                {
                    //饥饿时间
                    long hungryTime = Consts.Instance().FISH_HUNGRY_TIME * 60 * 1000 - (Main.model.playerModel.lastSaveTime - fishInfo.lastEatTime);
                    // A fish already hungry at save time clamps to 0 and earns nothing. Example
                    // with FISH_HUNGRY_TIME 60: a fish fed 20 min before saving has 40 min left,
                    // so 3 h offline is capped to 40 min, about 0.667 h, times its hourly income.
                    hungryTime = hungryTime <= 0 ? 0 : hungryTime;
                    //算出计算收入的时间
                    float calIncomeTime = (underlineTime > hungryTime ? hungryTime : underlineTime) / (float)1000 / 60 / 60;
                    //拿评分
                    FishScore fishScore = Common.Instance().GetFishScore(fishInfo);
                    //计算当前鱼收入
                    int curFishEarn = Mathf.CeilToInt(Common.Instance().GetFishIncome(fishScore, fishInfo) * calIncomeTime);
                    allEarn += curFishEarn;
                }
            }
            //没了食物循环鱼饵减少的收入
            int reduceRate = Common.Instance().GetFishAdd();
            // The total is scaled by GetFishAdd as a percentage and rounded up again: 20 turns 100
            // into 120, and -10 turns it into 90.
            allEarn = Mathf.CeilToInt(allEarn * (1 + reduceRate / 100f));
            return allEarn;
        }

        /// <summary>
        /// 计算一帧内鱼产生的收入
        /// </summary>
        /// <returns></returns>
        private float CalFrameIncome()
        {
            //每只鱼每秒产生的收入率
            float fishCoinPerSec = 6.4f / 288000;
            //当前这一帧计算出的总收入
            float frameIncome = 0;
            // Sums tankIncome times a fixed per-fish rate over the income tank, then applies the
            // same GetFishAdd percentage as the offline path; an empty tank gives 0.
            for (int i = 0; i < Main.model.backPackModel.incomeTank.fishInfos.Count; i++)
            {
                FishInfo fishInfo = Main.model.backPackModel.incomeTank.fishInfos[i];

                //计算每条鱼产生的收入
                float curFishIncome = fishInfo.tankIncome * fishCoinPerSec;
                frameIncome += curFishIncome;
            }
            int reduceRate = Common.Instance().GetFishAdd();
            frameIncome *= (1 + reduceRate / 100f);
            return frameIncome;
        }


        private void ChangeMoney(int income)
        {
            Main.model.backPackModel.AddCoin(income, false);
        }

        /// <summary>
        /// 计算当前天气
        /// </summary>
        /// <param name="mapCfg"></param>
        /// <returns></returns>
        public int GetCurWeather(Fg_spot mapCfg)
        {
            // Seeds Unity's global Random from UTC month, day and hour, the minute split into
            // buckets of LENGTH_OF_THE_DAY / 60 minutes, and the last three digits of the map id.
            // Every call within one bucket therefore draws the same weighted weather; with a
            // bucket size of 20, minute 45 falls in bucket 2. The largest seed, from month 12, day
            // 31 and hour 23, stays below int.MaxValue.
            DateTime nowNZ = DateTime.UtcNow;
            Random.InitState(nowNZ.Month * 100000000 + nowNZ.Day * 1000000 + nowNZ.Hour * 10000 + nowNZ.Minute / (int)(Consts.Instance().LENGTH_OF_THE_DAY / 60) * 100 + mapCfg.id % 1000);
            int curWeather = Main.utils.GetDataByWeight(mapCfg.weather);
            // Reseeds from the current time afterwards, so later users of Random do not repeat the
            // weather sequence.
            Random.InitState((int)(Main.dateMgr.Now() / 10));
            return curWeather;
        }

        /// <summary>
        /// 获取未来几天天气预报
        /// </summary>
        public Dictionary<int, List<int>> GetWeatherForecast()
        {
            // For each unlocked map, builds four weather entries: index 0 for now and 1–3 each
            // LENGTH_OF_THE_DAY seconds further ahead. Each uses the GetCurWeather seed formula
            // with the dictionary key as the map id.
            DateTime nowNZ = DateTime.UtcNow;
            Dictionary<int, List<int>> weatherMap = new Dictionary<int, List<int>>();
            foreach (int mapId in Main.model.mapModel.unlockMap.Keys)
            {
                //读取未来三天的天气
                List<int> weatherList = new List<int>();
                for (int i = 0; i <= 3; i++)
                {
                    DateTime curDate = nowNZ.AddSeconds(Consts.Instance().LENGTH_OF_THE_DAY * i);
                    Random.InitState(curDate.Month * 100000000 + curDate.Day * 1000000 + curDate.Hour * 10000 + curDate.Minute / (int)(Consts.Instance().LENGTH_OF_THE_DAY / 60) * 100 + mapId % 1000);
                    int curWeather = Main.utils.GetDataByWeight(Main.model.mapModel.unlockMap[mapId].mapCfg.weather);
                    weatherList.Add(curWeather);
                }
                weatherMap[mapId] = weatherList;
            }
            // Reseeded once after all maps, as GetCurWeather does after its single draw.
            Random.InitState((int)(Main.dateMgr.Now() / 10));

            return weatherMap;
        }

        /// <summary>
        /// 计算鱼离开的剩余时间
        /// </summary>
        private void CalNpcUnderlineLeaveTime()
        {
            // Offline counterpart of CalNpcLeaveTime. It subtracts the whole offline gap in
            // milliseconds and clears the stop flag. For NPCs whose time ran out, it draws
            // remainRefreshTime from the NPC_ARRIVAL range times 1000, and it sends no OnNpcLeave
            // event.
            long underlineTime = Main.dateMgr.Now() - Main.model.playerModel.lastSaveTime;
            foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
            {
                //解锁的npc
                foreach (var npcInfo in mapInfo.unlockNpc.Values)
                {
                    npcInfo.isStopCalNcpLeaveTime = false;
                    //鱼离开剩余时间减少
                    npcInfo.remainLeaveTime -= underlineTime;
                    if (npcInfo.remainLeaveTime <= 0)
                    {
                        npcInfo.remainLeaveTime = 0;
                        npcInfo.remainRefreshTime = UnityEngine.Random.Range(Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME) * 1000;
                    }
                }
            }
        }
        /// <summary>
        /// 计算鱼离开的剩余时间
        /// </summary>
        private void CalNpcLeaveTime()
        {
            // Per-second tick: remainLeaveTime is in milliseconds, so 1000 comes off each call,
            // and NPCs in a dialog or with isStopCalNcpLeaveTime set are paused. On reaching 0 the
            // time is clamped, a new remainRefreshTime is drawn and OnNpcLeave carries the NPC; an
            // NPC already at 0 is skipped, so the event fires once.
            foreach (var mapInfo in Main.model.mapModel.unlockMap.Values)
            {
                //解锁的npc
                foreach (var npcInfo in mapInfo.unlockNpc.Values)
                {
                    if (npcInfo.remainLeaveTime > 0 && !npcInfo.isDialoging && !npcInfo.isStopCalNcpLeaveTime)
                    {
                        //鱼离开剩余时间减少
                        npcInfo.remainLeaveTime = npcInfo.remainLeaveTime - 1000;
                        if (npcInfo.remainLeaveTime <= 0)
                        {
                            npcInfo.remainLeaveTime = 0;
                            npcInfo.remainRefreshTime = UnityEngine.Random.Range(Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME) * 1000;
                            Main.evtMgr.Send(EventType.OnNpcLeave, new object[] { npcInfo });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cool-down after a music switch: once set, the next five ticks return early, so a later
        /// tick in the same hour/minute window cannot switch again.
        /// </summary>
        private bool isChangingMusic;
        private int musicChangeIndex;
        private void SetMusic() 
        {
            if (isChangingMusic) 
            {
                musicChangeIndex++;
                if (musicChangeIndex == 5) {
                    musicChangeIndex = 0;
                    isChangingMusic = false;
                }
                return;
            }

            // Each switch fires when a tick lands in the first two game minutes of the hour (three
            // at 17:00); the cool-down stops repeats inside that window.
            if (gameHour == 4) 
            {
                if (gameMinute == 0 || gameMinute == 1)
                {
                    // Only the morning switch passes true to GetMusicGroup; the track name is the
                    // group number plus a day-part suffix, so group 2 gives "2_morning".
                    int group = AudioManager.Instance.GetMusicGroup(true);
                    string morning = group.ToString() + "_morning";
                    AudioManager.Instance.SwitchMusic(morning, 4f);
                    isChangingMusic = true;
                    return;
                }
            }
            if (gameHour == 10)
            {
                if (gameMinute == 0 || gameMinute == 1)
                {
                    //先不需要分组
                    int group = AudioManager.Instance.GetMusicGroup(false);
                    string noon = group.ToString() + "_noon";
                    AudioManager.Instance.SwitchMusic(noon, 4f);
                    isChangingMusic = true;
                    return;
                }
            }
            if (gameHour == 17)
            {
                if (gameMinute == 0 || gameMinute == 1 || gameMinute == 2)
                {
                    //先不需要分组
                    int group = AudioManager.Instance.GetMusicGroup(false);
                    string dusk = group.ToString() + "_dusk";
                    AudioManager.Instance.SwitchMusic(dusk, 4f);
                    isChangingMusic = true;
                    return;
                }
            }
            if (gameHour == 22)
            {
                if (gameMinute == 0 || gameMinute == 1)
                {
                    //先不需要分组
                    int group = AudioManager.Instance.GetMusicGroup(false);
                    string night = group.ToString() + "_night";
                    AudioManager.Instance.SwitchMusic(night, 4f);
                    isChangingMusic = true;
                }
            }
        }

        private void CheckShopStatus()
        {
            // Both times are converted to whole seconds before subtracting. The shop refreshes
            // after more than an hour, or when the result is negative because the clock is earlier
            // than the last refresh; after refreshing, the shop page is told to redraw and
            // auto-purchase is checked.
            int passedTime = (int)(Main.dateMgr.Now() / 1000 - Main.model.backPackModel.lastShopRefreshTime / 1000);
            if (passedTime > 3600 || passedTime < 0)
            {
                Main.model.backPackModel.CheckShopRefresh();
                Main.evtMgr.Send(EventType.OnRefreshPageShop);

                Main.model.backPackModel.autoPurchasingSetting.CheckIfAutoPurchase();
            }
        }
    }
}
