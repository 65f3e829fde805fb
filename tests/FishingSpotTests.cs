/*
 * Exercises the fishing screen through the running game. Each test enters play with
 * EnterGameAfterGuide, changes model fields or sends events through Main.evtMgr, then advances
 * with PlayerHost.Step or Run, or clips.Run, and reads the HUD, Campsite, Spot and cat components.
 * Private timers are driven directly: Tick invokes a component's non-public per-second method by
 * reflection, SetClock writes GameTime's hour and minute, and Handles reads AssetManager's private
 * handleMap. The time test calls WaitClearOfTheClockChanges before entering the game, as GameTime
 * follows the wall clock. The offline test quits, edits the saved pole file, then loads again with
 * StartTitle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The fishing spot and the camp: the HUD, the campsite, chumming, time and weather, the cat's moods,
    // auto-sell, the hourly restock and the tank income.
    public class FishingSpotTests : GameTest
    {
        [Fact]
        public void HudFollowsMoneyAndFishAndOpensItsPages()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            // These pages line up with the HUD buttons below, index by index.
            string[] pages = { Main.prefabPaths.PageCataLog, Main.prefabPaths.PageFishBasket, Main.prefabPaths.PageToolBox, Main.prefabPaths.PageSetting };
            PlayerHost.Step();
            // A fresh save shows no coins and an empty basket out of ten.
            Assert.Equal("0", hud.moneyText.text);
            Assert.Equal("0/10", hud.fishCountText.text);

            // AddCoin shows the new total after two 0.1 s steps and floats a +50 text that is
            // hidden again 3.2 s later.
            Main.model.backPackModel.AddCoin(50);
            PlayerHost.Step(0.1f, 2);
            Assert.Equal("50", hud.moneyText.text);
            Text added = hud.moneyText.transform.parent.GetComponentsInChildren<Text>().First(t => t.text == "+50");
            PlayerHost.Run(3.2f);
            Assert.False(added.gameObject.activeSelf);

            for (int i = 0; i < 10; i++)
            {
                Main.model.backPackModel.fishBasket.Add(new FishInfo(true, 19901));
            }
            // The HUD redraws the count on OnFishCountChange, sent here because the basket was
            // filled directly; a full basket turns the text to its warning colour and enables its
            // Animation.
            Main.evtMgr.Send(Framework.EventType.OnFishCountChange);
            Assert.Equal("10/10", hud.fishCountText.text);
            Assert.Equal(new Color(0.9056604f, 0.3008782f, 0.2597365f, 1), hud.fishCountText.color);
            Assert.True(hud.fishCountText.GetComponent<Animation>().enabled);

            Button[] buttons = { hud.btnCollection, hud.btnFishBasket, hud.btnToolbox, hud.btnSetting };
            // Each button opens its page one frame later; closing it before the next button keeps
            // a single page on the layer.
            for (int i = 0; i < pages.Length; i++)
            {
                buttons[i].onClick.Invoke();
                PlayerHost.Step();
                Assert.True(IsOpen(pages[i]));
                Close(Scenes.Find<BaseScriptPopup>("pageLayer"));
            }
            // The setting page's load handle from the loop is kept before Esc loads the page
            // again.
            AsyncOperationHandle first = Handles()[Main.prefabPaths.PageSetting];
            PlayerHost.KeyDown(KeyCode.Escape);
            PlayerHost.Step();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.PageSetting));
            // the page loaded again lets its first load go
            Assert.False(first.IsValid());
        }

        // A listener that joins while the event is sent leaves the others hearing it.
        [Fact]
        public void AListenerJoiningWhileTheFishCountIsSentLeavesTheHudShowingIt()
        {
            // Registered before the game starts, this handler adds a further listener each time
            // the event is sent, so the listener list changes during the very send that must still
            // reach the HUD.
            Main.evtMgr.On(Framework.EventType.OnFishCountChange, data => Main.evtMgr.On(Framework.EventType.OnFishCountChange, d => { }, saveFolder), this);
            EnterGameAfterGuide();
            Main.model.backPackModel.fishBasket.Add(new FishInfo(true, 19901));
            Main.evtMgr.Send(Framework.EventType.OnFishCountChange);
            Assert.Equal("1/10", Scenes.hud.fishCountText.text);
        }

        static Dictionary<string, AsyncOperationHandle> Handles()
        {
            // Reads AssetManager's private instance field handleMap, keyed by prefab path;
            // renaming that field breaks this helper.
            return (Dictionary<string, AsyncOperationHandle>)typeof(AssetManager).GetField("handleMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.assetMgr);
        }

        [Fact]
        public void HudButtonsFollowCoinsItemsAndTheMerchant()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            PlayerHost.Step();
            Assert.False(hud.btnUpgrade.gameObject.activeSelf);
            Assert.False(hud.clockAnim.gameObject.activeSelf);
            Assert.False(hud.fishForecast.activeSelf);
            Assert.False(hud.btnFishTank.gameObject.activeSelf);
            Assert.True(hud.btnChat.gameObject.activeSelf);

            // the upgrade button shows once a gear level is affordable
            Main.model.backPackModel.AddCoin(99, false);
            // The first gear level becomes affordable between 99 and 100 coins, and the button
            // reacts at once, with no frame stepped.
            Assert.False(hud.btnUpgrade.gameObject.activeSelf);
            Main.model.backPackModel.AddCoin(1, false);
            Assert.True(hud.btnUpgrade.gameObject.activeSelf);
            hud.btnUpgrade.onClick.Invoke();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.PageUpgrade));
            // Esc opens no settings over an open page
            PlayerHost.KeyDown(KeyCode.Escape);
            PlayerHost.Step(1f / 60f, 2);
            Assert.False(IsOpen(Main.prefabPaths.PageSetting));

            // the clock and the forecast come with their items
            Main.model.backPackModel.AddItem(6008, 1);
            Assert.True(hud.clockAnim.gameObject.activeSelf);
            Assert.Equal("ClockTime", hud.clockAnim.GetComponentInChildren<Animator>().currentState);
            Main.model.backPackModel.AddItem(6021, 1);
            Assert.True(hud.fishForecast.activeSelf);

            // hide and show the UI
            Animation ani = hud.transform.Find("ani").GetComponent<Animation>();
            // btnHide toggles: the first click plays UIHide and shows the area that brings the UI
            // back, the second plays UIShow and hides it.
            hud.btnHide.onClick.Invoke();
            Assert.Equal("UIHide", ani.played.Last());
            Assert.True(hud.showHideBtnArea.activeSelf);
            hud.btnHide.onClick.Invoke();
            Assert.Equal("UIShow", ani.played.Last());
            Assert.False(hud.showHideBtnArea.activeSelf);

            // the chat button follows the merchant's story
            BusinessmanInfo merchant = Main.model.backPackModel.businessmanInfo;
            // Taking the current manual dialog leaves none to offer and hides the chat button; the
            // side story check for 2006 brings it back.
            merchant.GetCurDialog(DialogType.Manual, out bool unique, out int reward);
            Assert.False(hud.btnChat.gameObject.activeSelf);
            merchant.CheckSideStoryDialog(2006);
            Assert.True(hud.btnChat.gameObject.activeSelf);

            // the tank button comes with the first tank
            Main.evtMgr.Send(Framework.EventType.OnUnlockTank, null);
            hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.Tank));
        }

        [Fact]
        public void CampsiteOpensFromTheHudAndItsItemsOpenTheirPages()
        {
            Game game = EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            Campsite camp = Scenes.campsite;
            // Campsite items by child name, each opening the page at the same index.
            string[] items = { "shop", "map", "upgrade", "newspaper" };
            string[] pages = { Main.prefabPaths.PageShop, Main.prefabPaths.PageMap, Main.prefabPaths.PageUpgrade, Main.prefabPaths.PageWishlist };
            // Item 6502 turns on decorations[2] alone, as checked once the campsite opens.
            Main.model.backPackModel.AddItem(6502, 1);
            PlayerHost.Step();

            hud.btnCampsite.onClick.Invoke();
            // isInCampsite is set at once, while the campsite object appears only after the 0.5 s
            // transition.
            Assert.True(HUD.isInCampsite);
            PlayerHost.Run(0.5f);
            Assert.True(game.campsite.activeSelf);
            Assert.False(hud.btnCampsite.gameObject.activeSelf);
            Assert.True(camp.decorations[2].activeSelf);
            Assert.False(camp.decorations[1].activeSelf);
            Assert.False(camp.decorations[0].activeSelf);
            // guide 9802 the first time
            for (PageGuide guide; (guide = Scenes.Find<PageGuide>("GuideLayer")) != null; PlayerHost.Step())
            {
                guide.btnNext.onClick.Invoke();
            }
            Assert.True(Main.model.guideModel.IsCompletedGuid(9802));

            for (int i = 0; i < items.Length; i++)
            {
                Click(camp.clickItemContent.Find(items[i]));
                Assert.True(IsOpen(pages[i]));
                Close(Scenes.Find<BaseScriptPopup>("pageLayer"));
            }
            GameObject fire = camp.clickItemContent.Find("campfire/fire").gameObject;
            // The campfire click toggles the fire, whichever state it started in.
            bool burning = fire.activeSelf;
            Click(camp.clickItemContent.Find("campfire"));
            Assert.NotEqual(burning, fire.activeSelf);
            // the merchant tells his story
            Click(camp.clickItemContent.Find("merchant"));
            Assert.True(PopManager.isInMainStroyDialog);
            // The dialog box opens within a second of the story starting.
            PlayerHost.Run(1f);
            Assert.True(Main.popMgr.IsTipOpen(Main.prefabPaths.DialogBox));

            hud.btnCloseCampsite.onClick.Invoke();
            // Closing takes 0.3 s before the campsite object is off and the HUD button returns.
            PlayerHost.Run(0.3f);
            Assert.False(game.campsite.activeSelf);
            Assert.False(HUD.isInCampsite);
            Assert.True(hud.btnCampsite.gameObject.activeSelf);
        }

        [Fact]
        public void ChummingTheWaterUsesChargesAndTheyComeBack()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            Spot spot = Scenes.game.spotContent.GetComponentInChildren<Spot>();
            FollowMouse follow = hud.transform.parent.GetComponentInChildren<FollowMouse>();
            PlayerModel player = Main.model.playerModel;
            MapInfo map = Main.model.mapModel.curMapInfo;
            PlayerHost.Step();
            Assert.Equal("5", hud.remainSpinkle.text);

            // a click uses a player charge and adds time
            Click(spot.poly.transform);
            // One click takes one charge for 20 s of chum; a second later the timer reads 00:19 or
            // 00:18, depending on rounding at that frame.
            Assert.Equal(4, player.curRemainSprinkleBateNum);
            Assert.Equal(20f, map.sprinkleBaitRemainTime, 0);
            Assert.True(spot.sprinkleFX.activeSelf);
            Assert.Equal("4", hud.remainSpinkle.text);
            PlayerHost.Run(1f);
            Assert.Matches("00:1[89]", hud.spinkleTime.text);

            // a hold goes on chumming while the charges last
            PlayerHost.SetMouse(spot.poly.transform.position);
            PlayerHost.MouseDown(0);
            PlayerHost.Run(3f);
            PlayerHost.MouseUp(0);
            PlayerHost.Step();
            Assert.True(player.curRemainSprinkleBateNum < 4);
            Assert.True(map.sprinkleBaitRemainTime > 30f);

            // the cat bites at once while the water is chummed
            int caught = Main.model.backPackModel.fishBasket.Count;
            // Eight seconds of chummed water are enough for at least one fish to land in the
            // basket.
            clips.Run(8f);
            Assert.True(Main.model.backPackModel.fishBasket.Count > caught);

            // a charge comes back each BAIT_RESTORE_TIME, FollowMouse shows how far the next one is
            int charges = player.curRemainSprinkleBateNum;
            player.baitRestoreRemainTime = 300;
            PlayerHost.Run(1.1f);
            Assert.Equal(0.5f, follow.percent.localScale.y, 2);
            // With 1 s left, 2.1 s bring the charge back and restart the countdown from
            // BAIT_RESTORE_TIME, which has run at most 2 s more by the check.
            player.baitRestoreRemainTime = 1;
            PlayerHost.Run(2.1f);
            Assert.Equal(charges + 1, player.curRemainSprinkleBateNum);
            Assert.InRange(player.baitRestoreRemainTime, Main.consts.BAIT_RESTORE_TIME - 2, Main.consts.BAIT_RESTORE_TIME);
            Assert.Equal((charges + 1).ToString(), hud.remainSpinkle.text);

            // the chum runs out
            clips.Run(map.sprinkleBaitRemainTime + 2f);
            Assert.Equal(0f, map.sprinkleBaitRemainTime);
            Assert.False(spot.sprinkleFX.activeSelf);
            Assert.False(hud.spinkleTime.gameObject.activeSelf);
        }

        [Fact]
        public void DayAndWeatherDriveTheSpotTheMusicAndTheClockTip()
        {
            // GameTime follows the wall clock, so this must run before the game enters; a day,
            // music or weather change inside the test would shift what is asserted.
            WaitClearOfTheClockChanges();
            Game game = EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            GameTime time = GameTime.Instance();
            AudioSource music = AudioManager.Instance.musicSource;
            // Weather is 1-based: names[weather - 1] is its name.
            int weather = time.GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);
            string[] names = { "Sunny", "Cloudy", "Rainy", "Snowy", "Aurora", "Glowing" };
            float volume = music.volume;
            int hour = time.gameHour;
            // Steps up to 90 frames until the music volume drops, noting the game hour each time,
            // so hour ends as the one when the opening music began to fade.
            for (int i = 0; i < 90 && music.volume >= volume; i++)
            {
                hour = time.gameHour;
                PlayerHost.Step();
            }
            PlayerHost.Run(10f);    // the fade out (4 s) and the pause (4 s) before the new music, with room
            // the music of the hour the game started at, the spot's ambience, the HUD's weather
            string[] periods = { "night", "night", "night", null, "morning", "morning", "morning", "morning", "morning", null, "noon", "noon",
                "noon", "noon", "noon", "noon", null, "dusk", "dusk", "dusk", "dusk", null, "night", "night" };
            // The hour before each change, null in the table, keeps the start music; the other
            // hours play 1_ with their period.
            Assert.Equal(periods[hour] == null ? "start" : "1_" + periods[hour], music.clip.name);
            // Weather 3 plays the rainy ambience, every other weather the sunny one.
            Assert.Equal(weather == 3 ? "amb_rainy" : "amb_sunny", AudioManager.curAmbSound);
            Assert.True(AudioManager.Instance.transform.Find(AudioManager.curAmbSound).GetComponent<AudioSource>().isPlaying);
            Assert.Equal("Weather_" + names[weather - 1], hud.weatherImage.sprite.name);

            // the clock reaches 4:00: a new day for the spot, the clock and the campsite
            game.campsite.SetActive(true);
            SetClock(time, 4, 0);
            // One SetTimeShow tick at 4:00 sends the weather to the spot and the campsite, where
            // Aurora and Glowing (5 and 6) fall back to Sunny; a second tick at the same minute
            // adds no second trigger of that name.
            Tick(hud, "SetTimeShow");
            Animator spotAnim = game.spotContent.GetChild(0).GetComponent<Animator>();
            Assert.Equal(names[weather - 1], spotAnim.triggers.Last());
            Assert.Equal(weather > 4 ? "Sunny" : names[weather - 1], game.campsiteAnim.triggers.Last());
            Assert.Equal("ClockTime", game.timeAnim.currentState);
            Tick(hud, "SetTimeShow");
            Assert.Single(spotAnim.triggers, names[weather - 1]);

            // the music follows the hour: dusk at 17:02, where the clock's 216 s steps show it after 16:58
            SetClock(time, 17, 2);
            volume = music.volume;
            Tick(time, "SetMusic");
            PlayerHost.Step();
            Assert.True(music.volume < volume);     // what played fades out for the dusk music
            PlayerHost.Run(10f);
            // Ten seconds cover the fade and the pause before the new clip.
            Assert.Equal("1_dusk", music.clip.name);

            // the clock tip tells the time of day and the weather, with the forecast once item 6010 is held
            Main.model.backPackModel.AddItem(6010, 1);
            ClockTips tips = hud.clockAnim.GetComponentInChildren<ClockTips>(true);
            // 20:00 is a dusk hour in the table above, so the tip begins with Dusk.
            SetClock(time, 20, 0);
            ((UnityEngine.EventSystems.IPointerEnterHandler)tips).OnPointerEnter(null);
            PlayerHost.Step(1f / 60f, 2);
            Text tip = tips.showTips.GetComponent<ItemTips>().nameText;
            Assert.Equal("Dusk, " + Main.config.Fg_language.GetLanguageText(new[] { "L_990111", "L_990112", "L_990113", "L_990123", "L_990124", "L_990125" }[weather - 1]), tip.text);
            Transform row = tips.showTips.transform.Find("weatherForecast").GetChild(0);
            Assert.Equal("Willow Pond", row.GetChild(0).GetComponent<Text>().text);
            Assert.StartsWith("Weather_", row.GetChild(1).Find("weather3").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void TheCatSlacksOffIsStartledAndPetted()
        {
            EnterGameAfterGuide();
            Main.model.guideModel.completedGuides.Add(9803);
            // The basket is made too large to fill over the long run, so a full basket does not
            // interfere.
            Main.model.playerModel.basketCapacity = 100000;
            Main.model.settingModel.otherSetting.closeTips = true;
            CatAnimatorCtrl cat = CatAnimatorCtrl.Instance;
            bool slacking = false;
            Main.evtMgr.On(Framework.EventType.OnStartSlackingOff, data => slacking = true, this);
            // 590 s in 0.5 s steps pass without slacking off, long enough for the idle yawn and
            // wink.
            clips.Run(590f, 0.5f);
            Assert.False(slacking);
            // random yawns and winks while it waits
            Assert.Contains("Yawn", cat.anim.triggers);
            Assert.Contains("Wink", cat.anim.triggers);
            // Then up to 130 runs of 10 s until OnStartSlackingOff fires, after which Game's state
            // is SlackingOff.
            for (int i = 0; i < 130 && !slacking; i++)
            {
                clips.Run(10f, 0.5f);
            }
            Assert.True(slacking);
            Assert.Equal(FishingState.SlackingOff, Game.curFishingState);

            // a click startles it back to work
            int seen = cat.anim.triggers.Count;
            Click(cat.transform);
            Assert.Contains("Startle", cat.anim.triggers.Skip(seen));
            Assert.False(Game.startled);

            // it can be petted while it waits for a bite
            for (int i = 0; i < 300 && !Game.pettable; i++)
            {
                clips.Run(0.1f);
            }
            Click(cat.transform);
            Assert.Contains(cat.anim.triggers.Last(), new[] { "Pet", "PatHead" });
        }

        [Fact]
        public void AutoSellSellsTheBasketOnItsTimerKeepingWhatIsRetained()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            Framework.AutoSellingSetting setting = backPack.autoSellingSetting;
            FishInfo common = Fish(10101, 0.5f, FishVersion.Normal);
            FishInfo locked = Fish(10102, 0.2f, FishVersion.Normal);
            locked.isLocked = true;
            FishInfo rare = Fish(10105, 5f, FishVersion.Normal);
            FishInfo treasure = new FishInfo(Main.config.Fg_fish.GetValue(17001), 1f, FishVersion.Normal);
            FishInfo trash = new FishInfo(true, 19901);
            backPack.fishBasket.AddRange(new[] { common, locked, rare, treasure, trash });
            // Rarity 4 is retained; with the timer 3 s from its end, the sale falls between the
            // 2.5 s and 3.5 s checks.
            setting.retainedRarities.Add(4);
            setting.isOn = true;
            setting.sellingInterval = 300;
            setting.remainSeconds = 3;
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOn);

            PlayerHost.Run(2.5f);
            Assert.Equal(5, backPack.fishBasket.Count);
            PlayerHost.Run(1f);
            // The locked fish, the 10105 fish and the treasure stay in their order; the coins are
            // exactly the two sold prices, from a start of zero.
            Assert.Equal(new[] { locked, rare, treasure }, backPack.fishBasket);
            Assert.Equal(common.price + trash.price, backPack.goldCoin);
            Assert.Equal(backPack.goldCoin.ToString(), Scenes.hud.moneyText.text);
            Assert.Equal("3/10", Scenes.hud.fishCountText.text);
            // After a sale the timer restarts from sellingInterval.
            Assert.InRange(setting.remainSeconds, 299, 300);

            // switched off, the timer stops
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOff);
            int remain = setting.remainSeconds;
            PlayerHost.Run(3f);
            Assert.Equal(remain, setting.remainSeconds);
        }

        [Fact]
        public void ShopRestocksHourlyAndAutoPurchasesWithinTheCoins()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            PlayerHost.Step();
            long hour = backPack.lastShopRefreshTime;
            // Refresh times are in milliseconds on whole hours: 3600000 ms is one hour.
            Assert.Equal(0, hour % 3600000);
            int refreshed = 0;
            Main.evtMgr.On(Framework.EventType.OnRefreshPageShop, data => refreshed++, this);
            // within the hour nothing comes back
            backPack.propShopStock[5001] = 5;
            PlayerHost.Run(2f);
            Assert.Equal(5, backPack.propShopStock[5001]);
            Assert.Equal(0, refreshed);

            // an hour later the stock comes back and auto-purchase buys bait with the coins there are
            backPack.lastShopRefreshTime = hour - 3600000;
            backPack.autoPurchasingSetting.isOn = true;
            backPack.autoPurchasingSetting.autoPurchaseBait = true;
            backPack.AddCoin(500, false);
            int bait = backPack.baitHold[3002];
            // With 500 coins the run buys 200 more of bait 3002 and 25 of 3003, empties stock
            // 5001, leaves 175 in 5002 and spends every coin.
            PlayerHost.Run(1f);
            Assert.Equal(hour, backPack.lastShopRefreshTime);
            Assert.True(refreshed > 0);
            Assert.Equal(bait + 200, backPack.baitHold[3002]);
            Assert.Equal(0, backPack.propShopStock[5001]);
            Assert.Equal(25, backPack.baitHold[3003]);
            Assert.Equal(175, backPack.propShopStock[5002]);
            Assert.Equal(0, backPack.goldCoin);
        }

        [Fact]
        public void TankFishEarnCoinsWithTheTankBonus()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            for (int i = 0; i < 10; i++)
            {
                // Ten miracle fish in the Glitter version at the top of their weight, with no
                // decorations, so the bonus is 0.
                backPack.incomeTank.fishInfos.Add(Fish(13001, 0f, FishVersion.Glitter));
            }
            float perTick = backPack.incomeTank.fishInfos.Sum(f => f.tankIncome) * 6.4f / 288000;
            Assert.Equal(0, Common.Instance().GetFishAdd());
            PlayerHost.Run(8f);
            // The range allows 78 to 80 ticks of perTick in the 8 s run, with a coin of rounding
            // either way.
            Assert.InRange(backPack.goldCoin, (int)(perTick * 78) - 1, (int)(perTick * 80) + 1);
            Assert.Equal(backPack.goldCoin.ToString(), Scenes.hud.moneyText.text);

            // each treasure in the tank adds 2%
            for (int i = 0; i < 25; i++)
            {
                backPack.incomeTank.tankDecItems.Add(new TankDecItem(17001, 0, 0));
            }
            // 25 treasures at 2% each give a bonus of 50, so the same run pays perTick * 1.5.
            Assert.Equal(50, Common.Instance().GetFishAdd());
            long coins = backPack.goldCoin;
            PlayerHost.Run(8f);
            Assert.InRange(backPack.goldCoin - coins, (int)(perTick * 1.5f * 78) - 1, (int)(perTick * 1.5f * 80) + 1);
        }

        // A fish of that kind and weight as the cat would catch it.
        private static FishInfo Fish(int id, float weight, FishVersion version)
        {
            Fg_fish cfg = Main.config.Fg_fish.GetValue(id);
            // A weight of 0 or below stands for the top of the fish's range, weight[1].
            return new FishInfo(cfg, weight > 0 ? weight : cfg.weight[1], version);
        }

        // The wall clock at that game time (GameTime reads it from the system clock each second).
        private static void SetClock(GameTime time, int hour, int minute)
        {
            // The values hold only until GameTime next reads the wall clock, so the check has to
            // follow before its next one-second tick.
            typeof(GameTime).GetProperty("gameHour").SetValue(time, hour);
            typeof(GameTime).GetProperty("gameMinute").SetValue(time, minute);
        }

        // Waits till the wall clock is clear, for the 4 s the test runs, of the day change and the music changes (4:00,
        // 10:00, 17:00, 22:00, each up to 3 minutes long, as GameTime reads the time: 4 s are 15 game minutes) and of
        // the weather's change (GetCurWeather draws it anew each 6 minutes of the wall clock).
        private static void WaitClearOfTheClockChanges()
        {
            GameTime time = GameTime.Instance();
            int[] changes = { 4, 10, 17, 22 };
            Tick(time, "CalTime");
            // Waits while the game time lies from 15 minutes before a change hour to 2 after: at
            // 3:50 the sum is (230 - 240 + 1440 + 15) % 1440 = 5, under 18, so it waits, while
            // 4:03 gives 18 and goes on. The second condition waits while the wall clock's
            // 6-minute window would turn within 4 s.
            while (changes.Any(hour => (time.gameHour * 60 + time.gameMinute - hour * 60 + 1440 + 15) % 1440 < 18)
                || System.DateTime.UtcNow.AddSeconds(4).Minute / 6 != System.DateTime.UtcNow.Minute / 6)
            {
                System.Threading.Thread.Sleep(100);
                // CalTime recomputes gameHour and gameMinute from the wall clock after each 100 ms
                // wait.
                Tick(time, "CalTime");
            }
        }

        // One tick of a component's one-second timer, as its coroutine makes it.
        private static void Tick(object target, string method)
        {
            // Only non-public instance methods are looked up, and Invoke passes no arguments; a
            // public or static method of that name would make GetMethod return null.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
        }

        [Fact]
        public void ChummingTakesTheRegionalChargeFirstAndNothingWithoutCharges()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            Spot spot = Scenes.game.spotContent.GetComponentInChildren<Spot>();
            PlayerModel player = Main.model.playerModel;
            MapInfo map = Main.model.mapModel.curMapInfo;
            // Using item 6041 adds a regional charge, counted with the player's five as 6 and
            // drawn in its own colour.
            Main.model.backPackModel.AddItem(6041, 1);
            Main.model.backPackModel.UseItem(6041, 1);
            PlayerHost.Step();
            Assert.Equal("6", hud.remainSpinkle.text);
            Assert.Equal(new Color(1, 0.8f, 0, 1), hud.remainSpinkle.color);

            // The first click takes the regional charge and leaves the player's; the second, 1.2 s
            // later, takes a player charge, and the colour returns to white.
            Click(spot.poly.transform);
            Assert.Equal(0, map.regionalSprinkleBait);
            Assert.Equal(5, player.curRemainSprinkleBateNum);
            PlayerHost.Run(1.2f);
            Click(spot.poly.transform);
            Assert.Equal(4, player.curRemainSprinkleBateNum);
            Assert.Equal(Color.white, hud.remainSpinkle.color);

            // no charge left: a click and a hold add nothing
            player.curRemainSprinkleBateNum = 0;
            PlayerHost.Run(1.2f);
            float remain = map.sprinkleBaitRemainTime;
            Click(spot.poly.transform);
            PlayerHost.MouseDown(0);
            PlayerHost.Run(2f);
            PlayerHost.MouseUp(0);
            PlayerHost.Step();
            // The chum time can only have run down, never grown.
            Assert.True(map.sprinkleBaitRemainTime <= remain);
            Assert.Equal(0, player.curRemainSprinkleBateNum);
        }

        [Fact]
        public void ChummingGoesOnAfterTheSpotIsHiddenDuringItsAnimation()
        {
            EnterGameAfterGuide();
            Spot spot = Scenes.game.spotContent.GetComponentInChildren<Spot>();
            PlayerHost.Step();
            Click(spot.poly.transform);
            Assert.Equal(4, Main.model.playerModel.curRemainSprinkleBateNum);

            // Hiding and showing the spot a frame after the click interrupts the chum animation;
            // 1.2 s later the animation object is off and the next click still takes a charge.
            spot.gameObject.SetActive(false);
            PlayerHost.Step();
            spot.gameObject.SetActive(true);
            PlayerHost.Run(1.2f);
            Assert.False(spot.sprinkleAnim.gameObject.activeSelf);
            Click(spot.poly.transform);
            Assert.Equal(3, Main.model.playerModel.curRemainSprinkleBateNum);
        }

        [Fact]
        public void ChargesComeBackWhileTheGameIsClosedAndTheNextOneKeepsItsTimeLeft()
        {
            EnterGameAfterGuide();
            // Two charges with 100 s to the next, saved on Quit.
            Main.model.playerModel.curRemainSprinkleBateNum = 2;
            Main.model.playerModel.baitRestoreRemainTime = 100;
            PlayerHost.Quit();

            // closed for 1800 s, 200 s at the offline pace: one charge back at 100 s, the next 500 s away
            string poleFile = saveFolder + Main.consts.FISHPOLEDATA_FILE_NAME;
            var data = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(poleFile));
            // lastSaveTime is in milliseconds and is moved 1800 s back in the pole file before
            // loading.
            data["lastSaveTime"] = (long)data["lastSaveTime"] - 1800 * 1000;
            System.IO.File.WriteAllText(poleFile, data.ToString());
            StartTitle();
            Assert.Equal(3, Main.model.playerModel.curRemainSprinkleBateNum);
            // Of the 200 s, 100 s restore the third charge and the other 100 s count down the
            // next; the lower bound allows a few seconds of run time.
            Assert.InRange(Main.model.playerModel.baitRestoreRemainTime, 495, 500);
        }

        [Fact]
        public void CampsiteShowsUnlocksAndMedalsAndTheMerchantChatsByHimself()
        {
            EnterGameAfterGuide();
            Campsite camp = Scenes.campsite;
            Main.model.guideModel.completedGuides.Add(9802);
            var collection = Main.model.playerModel.collection;
            // Spot 2001's fish up to id 13000 and every treasure from 17000 to 19000 that is not
            // hidden, caught at the bottom weight with no goals.
            foreach (Fg_fish fish in Main.config.Fg_fish.list.Where(f => f.spot == 2001 && f.id <= 13000 || f.id >= 17000 && f.id <= 19000 && f.hidden != 1))
            {
                collection[fish.id] = new FishCataLogInfo(false, fish.weight[0]);
            }
            Main.model.backPackModel.businessmanInfo.GetCurDialog(DialogType.Manual, out bool unique, out int reward);
            Scenes.hud.btnCampsite.onClick.Invoke();
            PlayerHost.Run(0.5f);
            // silver for a spot all caught, gold for every treasure
            Assert.True(camp.silverMedals[0].activeSelf);
            Assert.False(camp.goldMedals[0].activeSelf);
            Assert.True(camp.goldMedals[5].activeSelf);
            Assert.False(camp.silverMedals[1].activeSelf);

            // a decoration and the first tank show at once
            Main.model.backPackModel.AddItem(6501, 1);
            Assert.True(camp.decorations[1].activeSelf);
            // Before OnUnlockTank the tank item is hidden and a click on it opens nothing.
            Assert.False(camp.clickItemContent.Find("tank").gameObject.activeSelf);
            Click(camp.clickItemContent.Find("tank"));
            Assert.False(IsOpen(Main.prefabPaths.Tank));
            Main.evtMgr.Send(Framework.EventType.OnUnlockTank, null);
            Assert.True(camp.decorations[0].activeSelf);
            Click(camp.clickItemContent.Find("tank"));
            Assert.True(IsOpen(Main.prefabPaths.Tank));

            // the merchant chats by himself every 30 s
            Assert.False(Main.popMgr.IsTipOpen(Main.prefabPaths.DialogBox));
            PlayerHost.Run(4f);
            Assert.True(Main.popMgr.IsTipOpen(Main.prefabPaths.DialogBox));
        }

        private static bool IsOpen(string path)
        {
            // Pages sit on the object tagged pageLayer, each named by its prefab path; a page
            // there but inactive in the hierarchy counts as closed, and no match returns false.
            Transform layer = GameObject.FindGameObjectWithTag("pageLayer").transform;
            for (int i = 0; i < layer.childCount; i++)
            {
                if (layer.GetChild(i).name == path && layer.GetChild(i).gameObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
