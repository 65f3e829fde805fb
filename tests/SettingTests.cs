/*
 * Tests the title-screen Setting panel and the in-game PageSetting popup. The game's window code
 * reads and writes a SimulatedDesktop: its monitors, window rectangle, style, topmost flag and
 * parent. Tests also check the audio mixer, the saved setting and backpack files, and the URLs
 * opened. Each test starts by clearing WindowController's static instance and rebuilding the
 * desktop, and Dispose repeats both resets so no static state reaches the next test. Volumes are
 * compared in decibels through Db. Tests restart through StartTitle after exit or quit to show
 * that settings survive a new process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Windows;
using Xunit;

namespace Tests
{
    public class SettingTests : GameTest, IDisposable
    {
        /// <summary>
        /// The second monitor is 2560x1440 and sits to the right of the main one, starting at x
        /// 1920.
        /// </summary>
        public SettingTests()
        {
            ResetProcess();
            ResetDesktop(SimulatedDesktop.Monitor(1920, 0, 2560, 1440, 0, false));
        }

        /// <summary>
        /// new hides GameTest's Dispose. Because this class lists IDisposable again, xUnit calls
        /// this method through the interface, so the resets run before base.Dispose.
        /// </summary>
        public new void Dispose()
        {
            ResetProcess();
            ResetDesktop();
            base.Dispose();
        }

        // The stand-in desktop as it starts: the main monitor and these, the window not yet moved.
        static void ResetDesktop(params MONITORINFO[] more)
        {
            // The main monitor is 1920x1080 at 0,0. The window starts at 160,90 to 1760,990, which
            // is 1600x900, not parented and not topmost.
            SimulatedDesktop.monitors = new List<MONITORINFO> { SimulatedDesktop.Monitor(0, 0, 1920, 1080, 40, true) };
            SimulatedDesktop.monitors.AddRange(more);
            SimulatedDesktop.windowRect = new RECT { Left = 160, Top = 90, Right = 1760, Bottom = 990 };
            SimulatedDesktop.windowStyle = 0;
            SimulatedDesktop.topmost = false;
            SimulatedDesktop.windowParent = IntPtr.Zero;
        }

        // What a new process has: no window controller yet.
        static void ResetProcess()
        {
            // Clears the private static instance field by reflection, so the next start makes a
            // new controller that reads the current desktop.
            typeof(WindowController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Converts a linear volume to decibels as 20 * log10(v). For example 0.5 gives about
        /// -6.02, 0.8 gives about -1.94, 1 gives 0, and 0 gives negative infinity.
        /// </summary>
        static float Db(float volume)
        {
            return (float)Math.Log10(volume) * 20f;
        }

        static float Mixer(string group)
        {
            return AudioManager.Instance.audioMixer.floats[group];
        }

        [Fact]
        public void TitleSettingSwitchesWindowModesAndKeepsTheSettingsForTheNextStart()
        {
            Login login = StartTitle();
            PlayerHost.Run(0.5f);
            Setting setting = login.pageSetting.GetComponent<Setting>();
            login.btnSetting.onClick.Invoke();
            PlayerHost.Step();
            // The wishlist button opens exactly one URL, and the game starts in full screen.
            setting.Wishlist.onClick.Invoke();
            Assert.StartsWith("steam://openurl/", Assert.Single(PlayerHost.openedUrls));
            Assert.Equal(WindowState.FullScreen, Main.model.settingModel.windowState);

            // Windowed mode asks first. After confirming, the window is back to 1600 wide and the
            // button shows the selected sprite.
            setting.btnOrdinary.onClick.Invoke();
            Assert.True(setting.windowedSettingConfirm.gameObject.activeSelf);
            setting.windowedSettingConfirm.btnConfirm.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Equal(WindowState.Normal, Main.model.settingModel.windowState);
            Assert.Equal(1600, SimulatedDesktop.windowRect.Right - SimulatedDesktop.windowRect.Left);
            Assert.Equal(setting.selectSp, setting.btnOrdinary.GetComponent<Image>().sprite);
            // Setting isOn fires the toggle's handler, which makes the window topmost.
            setting.topToggle.isOn = true;
            Assert.True(SimulatedDesktop.topmost);

            // Wallpaper mode parents the window to workerW and opens a second confirm counting
            // down from 15. Giving no answer for 15.5 seconds reverts to Normal, removes the
            // parent and hides the confirm.
            setting.btnWallpaper.onClick.Invoke();
            setting.wallpaperSettingConfirm.btnConfirm.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Equal(WindowState.Wallpaper, Main.model.settingModel.windowState);
            Assert.Equal(SimulatedDesktop.workerW, SimulatedDesktop.windowParent);
            Assert.Equal("Keep these settings?( 15 )", setting.wallpaperSettingConfirmAgain.confirmText.text);
            PlayerHost.Run(15.5f);
            Assert.Equal(WindowState.Normal, Main.model.settingModel.windowState);
            Assert.Equal(IntPtr.Zero, SimulatedDesktop.windowParent);
            Assert.False(setting.wallpaperSettingConfirmAgain.gameObject.activeSelf);

            // Full screen fills the main monitor, so Right is 1920.
            setting.btnFullScreen.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Equal(WindowState.FullScreen, Main.model.settingModel.windowState);
            Assert.Equal(1920, SimulatedDesktop.windowRect.Right);

            // Dropdown index 3 sets the frame rate to 30.
            setting.fpsDropdown.value = 3;
            Assert.Equal(30, Application.targetFrameRate);
            // Language dropdown indices are enum values minus one, so index 0 is Chinese. Japanese
            // hides the questionnaire button. Chinese shows it, swaps the logo to sc, shows the
            // pedia button and applies the Font set here.
            FontManager.Instance.chineseFont = new Font();
            setting.languageDropDown.value = (int)LanguageType.Japanese - 1;
            Assert.False(setting.btnQuestionnaire.gameObject.activeSelf);
            setting.languageDropDown.value = 0;
            Assert.Equal(LanguageType.Chinese, Main.model.settingModel.languageType);
            Assert.True(setting.btnQuestionnaire.gameObject.activeSelf);
            Assert.Equal(login.sc, login.logo.sprite);
            Assert.True(login.btnPedia.gameObject.activeSelf);
            Assert.Equal(FontManager.Instance.chineseFont, login.btnStart.GetComponentInChildren<Text>().font);
            // A BGM slider value of 0.5 sets the BGM group to about -6.02 dB, compared to three
            // decimals.
            setting.bgmSlider.value = 0.5f;
            Assert.Equal(Db(0.5f), Mixer("BGM"), 3);
            setting.btnBack.onClick.Invoke();
            Assert.False(login.pageSetting.activeSelf);

            login.btnSetting.onClick.Invoke();
            // Exit writes the settings file. After a process reset and a new start, all five
            // settings are read back and the mixer is set again from them.
            setting.btnExit.onClick.Invoke();
            Assert.True(File.Exists(saveFolder + Main.consts.SETTINGDATA_FILE_NAME));
            ResetProcess();
            StartTitle();
            SettingModel read = Main.model.settingModel;
            Assert.Equal(WindowState.FullScreen, read.windowState);
            Assert.True(read.windowInfo.Top);
            Assert.Equal(LanguageType.Chinese, read.languageType);
            Assert.Equal(30, read.otherSetting.fps);
            Assert.Equal(0.5f, read.bgmVolume);
            Assert.Equal(Db(0.5f), Mixer("BGM"), 3);
        }

        [Fact]
        public void PageSettingMovesTheWallpaperToAMonitorMutesInTheBackgroundAndStopsTips()
        {
            EnterGameAfterGuide();
            PageSetting page = OpenPageSetting();
            // The monitor dropdown names each monitor as Dn width x height and tags the main one.
            Assert.Equal(new[] { "D1 1920x1080[Main]", "D2 2560x1440" }, page.screenDropdown.options.ConvertAll(o => o.text));
            // Choosing the second monitor moves the window to x 1920 and sizes it to that
            // monitor's 2560 width.
            page.screenDropdown.value = 1;
            Assert.Equal(1920, SimulatedDesktop.windowRect.Left);
            Assert.Equal(2560, SimulatedDesktop.windowRect.Right - SimulatedDesktop.windowRect.Left);

            // After the wallpaper confirm and 0.3 s, the window is parented to workerW and the
            // background-mute row is hidden.
            page.btnWallpaper.onClick.Invoke();
            PlayerHost.Step();
            Popup<SettingConfirmCustom>(SettingPrefabs.Wallpaper).btnConfirm.onClick.Invoke();
            PlayerHost.Run(0.3f, 1f / 60f);
            Assert.Equal(WindowState.Wallpaper, Main.model.settingModel.windowState);
            Assert.Equal(SimulatedDesktop.workerW, SimulatedDesktop.windowParent);
            Assert.False(page.backgroundMute.transform.parent.gameObject.activeSelf);
            // Switching back to the main monitor while in wallpaper mode makes the window cover it
            // from x 0 down to 1080.
            page.screenDropdown.value = 0;
            Assert.Equal(0, SimulatedDesktop.windowRect.Left);
            Assert.Equal(1080, SimulatedDesktop.windowRect.Bottom);
            // Leaving the second confirm unanswered for 15.5 s closes it and returns to Normal,
            // where the topmost row is shown again.
            PlayerHost.Run(15.5f);
            Assert.Null(Popup<SettingConfirmWait>(SettingPrefabs.WallpaperAgain));
            Assert.Equal(WindowState.Normal, Main.model.settingModel.windowState);
            Assert.Equal(IntPtr.Zero, SimulatedDesktop.windowParent);
            Assert.True(page.topToggle.transform.parent.gameObject.activeSelf);

            // With background mute on, losing focus sets Master to -80, and regaining focus
            // restores the 0.8 level of about -1.94 dB.
            page.overallSlider.value = 0.8f;
            page.backgroundMute.isOn = true;
            PlayerHost.Focus(false);
            Assert.Equal(-80f, Mixer("Master"));
            PlayerHost.Focus(true);
            Assert.Equal(Db(0.8f), Mixer("Master"), 3);

            // With close tips on, the low tip layer's backdrop is off after CloseAll, and a fish
            // tip refuses to open.
            page.closeTipsToggle.isOn = true;
            Main.popMgr.CloseAll();
            Assert.False(GameObject.FindGameObjectWithTag("lowTipLayer").GetComponent<Image>().enabled);
            FishInfo fish = new FishInfo(Main.config.Fg_fish.GetValue(10101), 1f, FishVersion.Normal);
            Main.popMgr.OpenTip(Main.prefabPaths.FishTips, new object[] { fish });
            PlayerHost.Step(1f / 60f, 2);
            Assert.False(Main.popMgr.IsTipOpen(Main.prefabPaths.FishTips));

            // After quit and restart, mute, close tips and volume are kept. The window state comes
            // back as Normal, the state the timeout left it in.
            PlayerHost.Quit();
            ResetProcess();
            StartTitle();
            Assert.True(Main.model.settingModel.otherSetting.backgroundMute);
            Assert.True(Main.model.settingModel.otherSetting.closeTips);
            Assert.Equal(0.8f, Main.model.settingModel.overallVolume);
            Assert.Equal(WindowState.Normal, Main.model.settingModel.windowState);
        }

        [Fact]
        public void PageSettingExitsToTheTitleResetsTheGameCopiesTheSavePathAndOpensLinks()
        {
            EnterGameAfterGuide();
            // Coins are added and the campsite is opened first, so the later exit leaves from the
            // campsite.
            Main.model.backPackModel.AddCoin(5000, false);
            Main.model.guideModel.completedGuides.Add(9802);
            Scenes.hud.btnCampsite.onClick.Invoke();
            PlayerHost.Run(0.3f);
            PageSetting page = OpenPageSetting();

            // Recover copies the persistent data path to the clipboard and shows a confirm that
            // closes on OK.
            page.btnRecover.onClick.Invoke();
            PlayerHost.Step();
            Assert.Equal(Application.persistentDataPath, GUIUtility.systemCopyBuffer);
            Popup<SettingConfirmCustom>(SettingPrefabs.SaveCopied).btnConfirm.onClick.Invoke();
            PlayerHost.Step();
            Assert.Null(Popup<SettingConfirmCustom>(SettingPrefabs.SaveCopied));

            // The three link buttons open one URL each, in this order. The questionnaire opens a
            // fourth URL, which ends like the bug report's.
            page.Discord.onClick.Invoke();
            page.QQ.onClick.Invoke();
            page.bugReport.onClick.Invoke();
            Assert.Equal(3, PlayerHost.openedUrls.Count);
            Assert.StartsWith("https://discord.gg/", PlayerHost.openedUrls[0]);
            Assert.EndsWith("form-en", PlayerHost.openedUrls[2]);
            page.btnQuestionnaire.onClick.Invoke();
            Assert.EndsWith("form-en", PlayerHost.openedUrls[3]);
            // After Japanese is chosen, the questionnaire button stays hidden on the title after
            // exit and again in the game.
            page.languageDropDown.value = (int)LanguageType.Japanese - 1;
            Assert.False(page.btnQuestionnaire.gameObject.activeSelf);

            // Exit is pressed with a guide popup open, and the backpack file still holds the 5000
            // coins, which reload on the next start.
            Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, 9803);
            PlayerHost.Step(1f / 60f, 3);
            page.btnExit.onClick.Invoke();
            Assert.Contains("\"goldCoin\":5000", File.ReadAllText(saveFolder + Main.consts.BACKPACKDATA_FILE_NAME));
            StartTitle().btnSetting.onClick.Invoke();
            Assert.Equal(5000, Main.model.backPackModel.goldCoin);
            Assert.False(Scenes.login.pageSetting.GetComponent<Setting>().btnQuestionnaire.gameObject.activeSelf);

            EnterGame();
            // Entering again carries over no popup.
            Assert.False(Main.popMgr.IsHaveOpenPopup());
            // left from the campsite: a click on the water chums
            Spot spot = Scenes.game.spotContent.GetComponentInChildren<Spot>();
            Click(spot.poly.transform);
            // After one click, curRemainSprinkleBateNum reads 4.
            Assert.Equal(4, Main.model.playerModel.curRemainSprinkleBateNum);
            page = OpenPageSetting();
            Assert.False(page.btnQuestionnaire.gameObject.activeSelf);
            // Reset asks with L_990402. Confirming sets coins to 0, sets the first-opening flag,
            // rewrites the save and returns to the title's button group.
            page.btnReSet.onClick.Invoke();
            PlayerHost.Step();
            SettingConfirm confirm = Popup<SettingConfirm>(Main.prefabPaths.SettingConfirm);
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_990402"), confirm.infoText.text);
            confirm.btnConfirm.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Equal(0, Main.model.backPackModel.goldCoin);
            Assert.True(Main.model.guideModel.isFirstOpeningGame);
            Assert.Contains("\"goldCoin\":0", File.ReadAllText(saveFolder + Main.consts.BACKPACKDATA_FILE_NAME));
            PlayerHost.Run(0.5f);
            Assert.True(Scenes.login.btnGroup.activeSelf);
        }

        [Fact]
        public void WindowModesAskFirstAndAPressedModeAlreadyOnDoesNothing()
        {
            EnterGameAfterGuide();
            PageSetting page = OpenPageSetting();
            // Full screen is already on, so pressing it again changes nothing. Closing the
            // Windowed prompt with btnClose keeps full screen and the window at x 0.
            page.btnFullScreen.onClick.Invoke();
            page.btnOrdinary.onClick.Invoke();
            PlayerHost.Step();
            Popup<SettingConfirmCustom>(SettingPrefabs.Windowed).transform.Find("btnClose").GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Equal(WindowState.FullScreen, Main.model.settingModel.windowState);
            Assert.Equal(0, SimulatedDesktop.windowRect.Left);

            // Confirming switches to Normal. Pressing Windowed again opens no prompt, because that
            // mode is already on.
            page.btnOrdinary.onClick.Invoke();
            PlayerHost.Step();
            Popup<SettingConfirmCustom>(SettingPrefabs.Windowed).btnConfirm.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Equal(WindowState.Normal, Main.model.settingModel.windowState);
            page.btnOrdinary.onClick.Invoke();
            PlayerHost.Step();
            Assert.Null(Popup<SettingConfirmCustom>(SettingPrefabs.Windowed));

            // Full screen from windowed needs no prompt. The stored windowed width stays 1600, and
            // the monitor dropdown stays on the main one of two.
            page.btnFullScreen.onClick.Invoke();
            PlayerHost.Run(0.3f, 1f / 60f);
            Assert.Equal(WindowState.FullScreen, Main.model.settingModel.windowState);
            Assert.Equal(1600, Main.model.settingModel.windowInfo.width);
            Assert.Equal(new[] { 0, 1 }, new[] { page.screenDropdown.value, page.screenDropdown.options.Count - 1 });

            // back from the wallpaper at once: the window leaves the desktop with its own style
            int style = SimulatedDesktop.windowStyle;
            page.btnWallpaper.onClick.Invoke();
            PlayerHost.Step();
            Popup<SettingConfirmCustom>(SettingPrefabs.Wallpaper).btnConfirm.onClick.Invoke();
            PlayerHost.Run(0.3f, 1f / 60f);
            // Cancelling the second confirm at once removes the parent and restores the style read
            // before wallpaper mode.
            Popup<SettingConfirmWait>(SettingPrefabs.WallpaperAgain).btnCancel.onClick.Invoke();
            Assert.Equal(IntPtr.Zero, SimulatedDesktop.windowParent);
            Assert.Equal(style, SimulatedDesktop.windowStyle);
        }

        [Fact]
        public void CheatPanelGivesEverythingAndItsSwitchesSpeedTheGameUp()
        {
            EnterGameAfterGuide();
            PageSetting page = OpenPageSetting();
            page.cheat.SetActive(true);
            Cheat cheat = page.cheat.GetComponent<Cheat>();
            BackPackModel backPack = Main.model.backPackModel;
            // The static Consts values are copied so the finally block can put them back. The
            // toggles rewrite these shared statics, and later tests would otherwise see the fast
            // values.
            int[] consts = { Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME, Consts.NPC_LEAVE_MIN_TIME, Consts.NPC_LEAVE_TIME, Consts.DIALOG_ADD_FAVORABLE, Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN };
            try
            {
                // Each button is checked by its effect: a million coins, every fish id below 19900
                // collected, one merchant level, 999 of a stackable backpack item, decorations
                // without the DLC umbrella, fish including a glitter one, and both NPCs unlocked.
                cheat.addMoney.onClick.Invoke();
                Assert.Equal(1000000, backPack.goldCoin);
                cheat.unlockCatalog.onClick.Invoke();
                Assert.Equal(Main.config.Fg_fish.list.FindAll(f => f.id < 19900).Count, Main.model.playerModel.collection.Count);
                int shopLevel = backPack.businessmanInfo.level;
                cheat.shopUpgrade.onClick.Invoke();
                Assert.Equal(shopLevel + 1, backPack.businessmanInfo.level);
                cheat.addItem.onClick.Invoke();
                Fg_item stackable = Main.config.Fg_item.list.Find(i => i.stackable == 1 && i.enter_backpack == 1);
                Assert.Equal(999, backPack.propHold[stackable.id]);
                cheat.addDecor.onClick.Invoke();
                Assert.Contains(7001, backPack.catDecHold);
                Assert.DoesNotContain(DLCManager.DLC1_UMBRELLA, backPack.catDecHold);
                Assert.Contains(7201, backPack.tankDecHold.wallHold);
                int basket = backPack.fishBasket.Count;
                cheat.addFish.onClick.Invoke();
                Assert.Contains(backPack.fishBasket, f => f.fishVersion == FishVersion.Glitter);
                Assert.True(backPack.fishBasket.Count > basket);
                cheat.unlockNpc.onClick.Invoke();
                Assert.Equal(2, Main.model.mapModel.curMapInfo.unlockNpc.Count);

                // The four toggles set the fast values, for example arrivals from 5 to 5 and a
                // mini-game cooldown of 0. Reopening the panel keeps their state. Turning them off
                // writes back 600, 900, 300, 1200, 1, 600 and 1200.
                cheat.npcRefresh.isOn = true;
                cheat.npcFastUprade.isOn = true;
                cheat.npcFastCommit.isOn = true;
                cheat.minigameFast.isOn = true;
                Assert.Equal(new[] { 5, 5, 5, 30, 4, 0, 0 }, new[] { Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME, Consts.NPC_LEAVE_MIN_TIME, Consts.NPC_LEAVE_TIME, Consts.DIALOG_ADD_FAVORABLE, Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN });
                Assert.True(Cheat.fastRefresh && Cheat.fastUpgrade && Cheat.fastCommit && Cheat.fastMinigame);
                cheat.close.onClick.Invoke();
                Assert.False(page.cheat.activeSelf);
                page.cheat.SetActive(true);
                Assert.True(cheat.minigameFast.isOn);
                cheat.npcRefresh.isOn = false;
                cheat.npcFastUprade.isOn = false;
                cheat.npcFastCommit.isOn = false;
                cheat.minigameFast.isOn = false;
                Assert.Equal(new[] { 600, 900, 300, 1200, 1, 600, 1200 }, new[] { Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME, Consts.NPC_LEAVE_MIN_TIME, Consts.NPC_LEAVE_TIME, Consts.DIALOG_ADD_FAVORABLE, Consts.MINIGAME_MIN_COOLDOWN, Consts.MINIGAME_MAX_COOLDOWN });
                Assert.False(Cheat.fastRefresh || Cheat.fastUpgrade || Cheat.fastCommit || Cheat.fastMinigame);
            }
            finally
            {
                // Runs even after a failed assertion, since the flags and constants are static.
                Cheat.fastRefresh = Cheat.fastUpgrade = Cheat.fastCommit = Cheat.fastMinigame = false;
                Consts.NPC_ARRIVAL_MIN_TIME = consts[0];
                Consts.NPC_ARRIVAL_MAX_TIME = consts[1];
                Consts.NPC_LEAVE_MIN_TIME = consts[2];
                Consts.NPC_LEAVE_TIME = consts[3];
                Consts.DIALOG_ADD_FAVORABLE = consts[4];
                Consts.MINIGAME_MIN_COOLDOWN = consts[5];
                Consts.MINIGAME_MAX_COOLDOWN = consts[6];
            }
        }

        [Fact]
        public void LosingFocusMutesOnlyWhenAskedAndNeverAsWallpaper()
        {
            StartTitle();
            SettingModel setting = Main.model.settingModel;
            // Master at 1 is 0 dB. In Normal without mute, focus loss leaves it at 0. In Wallpaper
            // it stays at 0 even with mute on. Only full screen with mute on drops to -80.
            Common.Instance().SetVolume("Master", 1f);
            setting.windowState = WindowState.Normal;
            PlayerHost.Focus(false);
            Assert.Equal(0f, Mixer("Master"));
            setting.otherSetting.backgroundMute = true;
            setting.windowState = WindowState.Wallpaper;
            PlayerHost.Focus(false);
            Assert.Equal(0f, Mixer("Master"));
            setting.windowState = WindowState.FullScreen;
            PlayerHost.Focus(false);
            Assert.Equal(-80f, Mixer("Master"));
        }

        // The in-game settings page as the HUD's settings button opens it.
        PageSetting OpenPageSetting()
        {
            Scenes.hud.btnSetting.onClick.Invoke();
            // Three frames let the popup appear under pageLayer.
            PlayerHost.Step(1f / 60f, 3);
            return Popup<PageSetting>(Main.prefabPaths.PageSetting);
        }

        /// <summary>
        /// Returns the first T under pageLayer whose GameObject name equals the path, or null.
        /// GetComponentsInChildren without includeInactive skips inactive popups, so a closed one
        /// reads as null.
        /// </summary>
        static T Popup<T>(string path) where T : Component
        {
            foreach (T popup in GameObject.FindGameObjectWithTag("pageLayer").GetComponentsInChildren<T>())
            {
                if (popup.name == path)
                {
                    return popup;
                }
            }
            return null;
        }
    }
}
