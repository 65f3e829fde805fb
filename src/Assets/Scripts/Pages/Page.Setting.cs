/*
 * Drives a settings popup whose controls write straight into Main.model.settingModel and apply
 * each change at once. A control's change goes to a handler that updates the model and calls
 * WindowController, DesktopWallpaper, Common or Application. Switching to windowed or wallpaper
 * mode first opens a confirm popup; the switch runs only when that popup sends the matching event
 * back through Main.evtMgr. UI and event listeners are attached in OnEnable and detached in
 * OnDisable, so the page reacts only while it is active. Start then loads the stored values into
 * the controls.
 */
using Framework;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    /// <summary>
    /// Settings popup for window mode, monitor, frame rate, language, volumes, background mute, tip
    /// suppression, reset, backup path and external links.
    /// </summary>
    public class PageSetting : BaseScriptPopup
    {
        public Button btnFullScreen;
        public Button btnOrdinary;
        public Button btnWallpaper;

        public Transform windowBtnGroup;

        /// <summary>
        /// selectSp marks the highlighted window-mode button and noSelectSp the others, as applied
        /// by ShowWindowBtnSp.
        /// </summary>
        public Sprite selectSp;
        public Sprite noSelectSp;

        public Toggle topToggle;

        public Dropdown fpsDropdown;
        public Dropdown screenDropdown;
        public Dropdown languageDropDown;

        public Slider overallSlider;
        public Slider bgmSlider;
        public Slider semSlider;
        public Slider emmSlider;

        public Toggle backgroundMute;
        public Toggle closeTipsToggle;

        public Button btnExit;
        public Button btnReSet;
        public Button btnRecover;

        public Button bugReport;
        public Button Discord;
        public Button QQ;

        public Button btnQuestionnaire;
        public GameObject cheat;

        /// <summary>
        /// Maps fpsDropdown indices to frame rates: index 2 means 40 fps. Start uses the same order
        /// in reverse when it picks the initial dropdown entry.
        /// </summary>
        readonly int[] fpsValue = { 60, 50, 40, 30 };

        /// <summary>
        /// First child of the "DestopPetContent" object, found in Start and hidden when leaving
        /// TablePet mode for full screen or wallpaper.
        /// </summary>
        private GameObject desktopPet;

        protected override void OnEnable()
        {
            base.OnEnable();

            // The toggles are loaded here before their listeners are added below, so on enable
            // they don't fire their handlers and write the same value back.
            ShowWindowExtraSetting();
            PopulateScreenDropdown();
            ShowQuestionnaire();

            closeTipsToggle.isOn = Main.model.settingModel.otherSetting.closeTips;
            backgroundMute.isOn = Main.model.settingModel.otherSetting.backgroundMute;

            btnFullScreen.onClick.AddListener(OnClickBtnFullScreen);
            btnOrdinary.onClick.AddListener(OnClickBtnOrdinary);
            btnWallpaper.onClick.AddListener(OnClickWallpaper);

            topToggle.onValueChanged.AddListener(OnTopToggle);

            // screenDropdown is not wired here: PopulateScreenDropdown attaches its listener once
            // the options and selection are filled in.
            fpsDropdown.onValueChanged.AddListener(OnFpsDropDownValueChange);
            languageDropDown.onValueChanged.AddListener(OnLanguageDropDownValueChange);

            overallSlider.onValueChanged.AddListener(OnOverallSliderValueChange);
            bgmSlider.onValueChanged.AddListener(OnBgmSliderValueChange);
            semSlider.onValueChanged.AddListener(OnSemSliderValueChange);
            emmSlider.onValueChanged.AddListener(OnEmmSliderValueChange);

            backgroundMute.onValueChanged.AddListener(OnBackgroundMuteToggle);
            closeTipsToggle.onValueChanged.AddListener(OnCloseTipsToggle);

            btnExit.onClick.AddListener(OnClickBtnExit);
            btnReSet.onClick.AddListener(OnClickBtnReSet);
            btnRecover.onClick.AddListener(OnClickBtnRecover);

            bugReport.onClick.AddListener(OnClickBtnReport);
            QQ.onClick.AddListener(OnClickBtnQQ);
            Discord.onClick.AddListener(OnClickBtnDiscord);
            btnQuestionnaire.onClick.AddListener(OnClickBtnbtnQuestionnaire);


            // Each registration passes this as owner and has a matching Off in OnDisable, so
            // confirm popups reach this page only while it is enabled.
            Main.evtMgr.On(EventType.OnSecondaryConfirmReSetGame, ReSetGame, this);
            Main.evtMgr.On(EventType.OnWindowStateChange, OnRecvWindowStateChange, this);

            Main.evtMgr.On(EventType.OnSecondaryConfirmWallpaper, SwitchWallpaper, this);
            Main.evtMgr.On(EventType.OnSecondaryConfirmWindowed, SwitchOrdinary, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            btnFullScreen.onClick.RemoveListener(OnClickBtnFullScreen);
            btnOrdinary.onClick.RemoveListener(OnClickBtnOrdinary);
            btnWallpaper.onClick.RemoveListener(OnClickWallpaper);

            topToggle.onValueChanged.RemoveListener(OnTopToggle);

            fpsDropdown.onValueChanged.RemoveListener(OnFpsDropDownValueChange);
            languageDropDown.onValueChanged.RemoveListener(OnLanguageDropDownValueChange);
            screenDropdown.onValueChanged.RemoveListener(OnScreenDropDownValueChange);

            overallSlider.onValueChanged.RemoveListener(OnOverallSliderValueChange);
            bgmSlider.onValueChanged.RemoveListener(OnBgmSliderValueChange);
            semSlider.onValueChanged.RemoveListener(OnSemSliderValueChange);
            emmSlider.onValueChanged.RemoveListener(OnEmmSliderValueChange);

            backgroundMute.onValueChanged.RemoveListener(OnBackgroundMuteToggle);
            closeTipsToggle.onValueChanged.RemoveListener(OnCloseTipsToggle);

            btnExit.onClick.RemoveListener(OnClickBtnExit);
            btnReSet.onClick.RemoveListener(OnClickBtnReSet);
            btnRecover.onClick.RemoveListener(OnClickBtnRecover);

            bugReport.onClick.RemoveListener(OnClickBtnReport);
            QQ.onClick.RemoveListener(OnClickBtnQQ);
            Discord.onClick.RemoveListener(OnClickBtnDiscord);
            btnQuestionnaire.onClick.RemoveListener(OnClickBtnbtnQuestionnaire);

            Main.evtMgr.Off(EventType.OnSecondaryConfirmReSetGame, ReSetGame, this);
            Main.evtMgr.Off(EventType.OnWindowStateChange, OnRecvWindowStateChange, this);

            Main.evtMgr.Off(EventType.OnSecondaryConfirmWallpaper, SwitchWallpaper, this);
            Main.evtMgr.Off(EventType.OnSecondaryConfirmWindowed, SwitchOrdinary, this);
        }

        /// <summary>
        /// Unity runs Start after the first OnEnable, so the listeners already exist. Setting
        /// dropdown and slider values here fires their handlers when a value changes, which
        /// reapplies the stored frame rate and volumes.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // Looks the object up by name and takes its first child, so the scene must contain
            // "DestopPetContent" with at least one child.
            desktopPet = GameObject.Find("DestopPetContent").transform.GetChild(0).gameObject;

            // The highlighted button is the one whose child index equals the WindowState value.
            // TablePet has no button of its own and shares the first one.
            int index = (int)Main.model.settingModel.windowState;
            index = index == (int)WindowState.TablePet ? 0 : index;
            ShowWindowBtnSp(index);

            // Dropdown indices are one less than the LanguageType value: a stored value of 1
            // selects entry 0.
            languageDropDown.value = (int)Main.model.settingModel.languageType - 1;

            // A stored rate outside fpsValue leaves the dropdown at its current entry.
            switch (Main.model.settingModel.otherSetting.fps)
            {
                case 60:
                    fpsDropdown.value = 0;
                    break;
                case 50:
                    fpsDropdown.value = 1;
                    break;
                case 40:
                    fpsDropdown.value = 2;
                    break;
                case 30:
                    fpsDropdown.value = 3;
                    break;
                default:
                    break;
            }

            SetSliderValue();
        }

        #region 窗口模式切换
        /// <summary>
        /// Does nothing in Normal or TablePet, which already count as windowed. Otherwise it asks
        /// for confirmation, and SwitchOrdinary runs on OnSecondaryConfirmWindowed.
        /// </summary>
        private void OnClickBtnOrdinary()
        {
            if (Main.model.settingModel.windowState == WindowState.Normal || Main.model.settingModel.windowState == WindowState.TablePet)
            {
                return;
            }

            Main.popMgr.OpenPopup("Assets/Prefabs/Pages/SettingConfirmWIndowed.prefab", EventType.OnSecondaryConfirmWindowed);
        }

        private void SwitchOrdinary(params object[] data)
        {
            StartCoroutine(OrdinaryWindow());
        }

        /// <summary>
        /// Hides the wallpaper object first when leaving wallpaper mode, waits one frame, then
        /// restores the window and broadcasts the new state before refreshing this page's controls.
        /// </summary>
        private IEnumerator OrdinaryWindow()
        {
            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                DesktopWallpaper.Instance().gameObject.SetActive(false);
            }

            yield return null;
            WindowController.Instance().OrdinaryWindow();
            Main.model.settingModel.windowState = WindowState.Normal;
            Main.evtMgr.Send(EventType.OnWindowStateChange);

            ShowWindowBtnSp(0);
            ShowWindowExtraSetting();
        }

        /// <summary>
        /// Full screen needs no confirmation. Leaving Normal saves the window layout first, and
        /// leaving TablePet hides the pet.
        /// </summary>
        private void OnClickBtnFullScreen()
        {
            if (Main.model.settingModel.windowState == WindowState.FullScreen)
            {
                return;
            }

            if (Main.model.settingModel.windowState == WindowState.Normal)
            {
                WindowController.SaveWindowInfo();
            }
            else if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                desktopPet.SetActive(false);
            }

            StartCoroutine(FullScreen());
        }

        /// <summary>
        /// Waits a frame on both sides of the native full-screen call, so the model and listeners
        /// see FullScreen only one frame after the window changed.
        /// </summary>
        private IEnumerator FullScreen()
        {
            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                DesktopWallpaper.Instance().gameObject.SetActive(false);
            }

            yield return null;
            WindowController.Instance().FullScreen();
            yield return null;
            Main.model.settingModel.windowState = WindowState.FullScreen;
            Main.evtMgr.Send(EventType.OnWindowStateChange);

            ShowWindowBtnSp(1);
            ShowWindowExtraSetting();

            // The monitor list, including which monitor counts as current, is rebuilt 0.15 s after
            // the switch rather than in the same frame.
            yield return new WaitForSeconds(0.15f);

            PopulateScreenDropdown();
        }

        private void OnClickWallpaper()
        {
            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                return;
            }

            Main.popMgr.OpenPopup("Assets/Prefabs/Pages/SettingConfirmWallpaper.prefab", EventType.OnSecondaryConfirmWallpaper);
        }

        /// <summary>
        /// Runs on OnSecondaryConfirmWallpaper. It does the same Normal and TablePet preparation as
        /// OnClickBtnFullScreen before starting the switch.
        /// </summary>
        private void SwitchWallpaper(params object[] data)
        {
            if (Main.model.settingModel.windowState == WindowState.Normal)
            {
                WindowController.SaveWindowInfo();
            }
            else if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                desktopPet.SetActive(false);
            }

            StartCoroutine(Wallpaper());
        }

        private IEnumerator Wallpaper()
        {
            yield return null;
            WindowController.Instance().Wallpaper();
            Main.model.settingModel.windowState = WindowState.Wallpaper;
            Main.evtMgr.Send(EventType.OnWindowStateChange);
            // A second confirm popup is raised with OnSecondaryConfirmWindowed, so confirming it
            // calls SwitchOrdinary and returns to a normal window.
            Main.popMgr.OpenPopup("Assets/Prefabs/Pages/SettingConfirmWallpaperAgain.prefab", EventType.OnSecondaryConfirmWindowed);

            ShowWindowBtnSp(2);
            ShowWindowExtraSetting();

            yield return new WaitForSeconds(0.15f);

            PopulateScreenDropdown();
        }

        /// <summary>
        /// Walks every child of windowBtnGroup and gives the child at index the selected sprite and
        /// text color, and the others the unselected ones. An index with no child leaves all
        /// buttons unselected.
        /// </summary>
        private void ShowWindowBtnSp(int index)
        {
            for (int i = 0; i < windowBtnGroup.childCount; i++)
            {
                Transform t = windowBtnGroup.GetChild(i);
                if (i == index)
                {
                    t.GetComponent<Image>().sprite = selectSp;
                    t.GetChild(0).GetComponent<Text>().color = new Color(170f / 255, 112f / 255, 96f / 255, 255f / 255);
                }
                else
                {
                    t.GetComponent<Image>().sprite = noSelectSp;
                    t.GetChild(0).GetComponent<Text>().color = new Color(245f / 255, 240f / 255, 205f / 255, 255f / 255);
                }
            }
        }

        /// <summary>
        /// Normal and TablePet show the always-on-top toggle and hide the monitor picker.
        /// FullScreen and Wallpaper do the reverse. The background-mute row is hidden only in
        /// Wallpaper.
        /// </summary>
        private void ShowWindowExtraSetting()
        {
            if (Main.model.settingModel.windowState == WindowState.Normal || Main.model.settingModel.windowState == WindowState.TablePet)
            {
                topToggle.transform.parent.gameObject.SetActive(true);
                // When called while topToggle's listener is attached, a changed value also runs
                // OnTopToggle, which reapplies the stored setting.
                topToggle.isOn = Main.model.settingModel.windowInfo.Top;
                screenDropdown.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                topToggle.transform.parent.gameObject.SetActive(false);
                screenDropdown.transform.parent.gameObject.SetActive(true);
            }

            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                backgroundMute.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                backgroundMute.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Applies always-on-top to the window and stores it in windowInfo.Top.
        /// </summary>
        private void OnTopToggle(bool isOn)
        {
            WindowController.Instance().Top(isOn);
            Main.model.settingModel.windowInfo.Top = isOn;
        }

        /// <summary>
        /// The index refers to allMonitors as it stood when PopulateScreenDropdown last ran. In
        /// FullScreen it moves the full-screen window to that monitor, and in Wallpaper it moves
        /// the wallpaper there. Other states do nothing.
        /// </summary>
        private void OnScreenDropDownValueChange(int index)
        {
            var infoSets = WindowController.Instance().allMonitors;

            if (Main.model.settingModel.windowState == WindowState.FullScreen)
            {
                WindowController.Instance().FullScreen(infoSets[index].MonitorRect);
            }
            else if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                DesktopWallpaper.Instance().SetWallpaperToTarget(infoSets[index].MonitorRect);
            }
        }

        /// <summary>
        /// Rebuilds the monitor options from a fresh detection and selects the monitor flagged
        /// current, or the first one when none is.
        /// </summary>
        private void PopulateScreenDropdown()
        {
            WindowController.Instance().DetectAllMonitors();

            // Listeners are removed before the options and value change, so rebuilding the list
            // doesn't trigger a monitor switch. The handler is added back at the end.
            screenDropdown.onValueChanged.RemoveAllListeners();
            screenDropdown.ClearOptions();

            var options = new System.Collections.Generic.List<Dropdown.OptionData>();

            var infoSets = WindowController.Instance().allMonitors;

            int currentIndex = 0;

            for (int i = 0; i < infoSets.Count; i++)
            {
                var InfoSet = infoSets[i];
                var index = i;

                // Builds labels such as "D1 1920x1080[Main]", where the number is the position
                // plus one and the suffix marks the primary monitor.
                string str = $"D{index + 1} {InfoSet.MonitorRect.Width}x{InfoSet.MonitorRect.Height}";

                if (InfoSet.IsPrimary)
                {
                    str += "[Main]";
                }

                options.Add(new Dropdown.OptionData(str));

                if (InfoSet.IsCurrent)
                {
                    currentIndex = index;
                }
            }

            screenDropdown.AddOptions(options);

            screenDropdown.value = currentIndex;
            screenDropdown.onValueChanged.AddListener(OnScreenDropDownValueChange);
        }
        #endregion

        /// <summary>
        /// Stores the chosen rate and applies it at once through Application.targetFrameRate.
        /// </summary>
        private void OnFpsDropDownValueChange(int index)
        {
            Main.model.settingModel.otherSetting.fps = fpsValue[index];
            Application.targetFrameRate = fpsValue[index];
        }

        /// <summary>
        /// Returns early when the language is unchanged, so setting the dropdown in Start with the
        /// stored language sends no OnLanguageChange. Otherwise it stores the language, notifies
        /// listeners, swaps the font and updates whether the questionnaire button is shown.
        /// </summary>
        private void OnLanguageDropDownValueChange(int index)
        {
            if (Main.model.settingModel.languageType == (LanguageType)(index + 1))
            {
                return;
            }

            Main.model.settingModel.languageType = (LanguageType)(index + 1);
            Main.evtMgr.Send(EventType.OnLanguageChange);
            FontManager.Instance.ApplyLanguageFont((LanguageType)(index + 1));
            ShowQuestionnaire();
        }

        /// <summary>
        /// The questionnaire button is shown only for the three languages that
        /// OnClickBtnbtnQuestionnaire has a form for.
        /// </summary>
        private void ShowQuestionnaire()
        {
            if (Main.model.settingModel.languageType == LanguageType.Chinese ||
                Main.model.settingModel.languageType == LanguageType.English ||
                Main.model.settingModel.languageType == LanguageType.TraditionalChinese)
            {
                btnQuestionnaire.gameObject.SetActive(true);
            }
            else
            {
                btnQuestionnaire.gameObject.SetActive(false);
            }
        }

        #region 音量设定
        /// <summary>
        /// Each volume handler stores the slider value in the model and passes it to
        /// Common.SetVolume under a fixed channel name.
        /// </summary>
        private void OnOverallSliderValueChange(float value)
        {
            Main.model.settingModel.overallVolume = value;
            Common.Instance().SetVolume("Master", value);
        }

        private void OnBgmSliderValueChange(float value)
        {
            Main.model.settingModel.bgmVolume = value;
            Common.Instance().SetVolume("BGM", value);
        }

        private void OnSemSliderValueChange(float value)
        {
            Main.model.settingModel.semVolume = value;
            Common.Instance().SetVolume("SEM", value);
        }

        private void OnEmmSliderValueChange(float value)
        {
            Main.model.settingModel.emmVolume = value;
            Common.Instance().SetVolume("EMM", value);
        }

        /// <summary>
        /// Copies the stored volumes into the sliders. Because the listeners are already attached,
        /// each changed value also reapplies that volume through its handler.
        /// </summary>
        private void SetSliderValue()
        {
            overallSlider.value = Main.model.settingModel.overallVolume;
            bgmSlider.value = Main.model.settingModel.bgmVolume;
            semSlider.value = Main.model.settingModel.semVolume;
            emmSlider.value = Main.model.settingModel.emmVolume;
        }
        #endregion

        #region 后台静音设置
        /// <summary>
        /// Only stores the flag; nothing in this class acts on it.
        /// </summary>
        private void OnBackgroundMuteToggle(bool isOn)
        {
            Main.model.settingModel.otherSetting.backgroundMute = isOn;
        }
        #endregion

        #region 不再弹出提示
        private void OnCloseTipsToggle(bool isOn)
        {
            Main.model.settingModel.otherSetting.closeTips = isOn;
        }
        #endregion

        #region 重设游戏
        /// <summary>
        /// Hides the desktop pet content in TablePet mode, saves all data, closes every popup and
        /// loads the "Login" scene.
        /// </summary>
        private void OnClickBtnExit()
        {
            if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                GameObject.Find("DestopPetContent").SetActive(false);
            }

            GameSave.Instance().SaveAllData();
            Main.popMgr.CloseAll();
            SceneManager.LoadScene("Login");
        }

        private void OnClickBtnReSet()
        {
            // The reset happens only after the user confirms, through OnSecondaryConfirmReSetGame.
            // The prompt text is the localized string for key "L_990402".
            Main.popMgr.OpenPopup(Main.prefabPaths.SettingConfirm, EventType.OnSecondaryConfirmReSetGame, Main.config.Fg_language.GetLanguageText("L_990402"));
        }

        /// <summary>
        /// Invoke with a zero delay runs DelayReSetGame later instead of inside the event dispatch,
        /// so the event handlers finish before the popups close and the scene unloads.
        /// </summary>
        private void ReSetGame(params object[] data)
        {
            Invoke(nameof(DelayReSetGame), 0);
        }

        /// <summary>
        /// Resets the model before saving, so the saved data is the reset state, then returns to
        /// the Login scene.
        /// </summary>
        private void DelayReSetGame()
        {
            Main.model.ReSet();
            GameSave.Instance().SaveAllData();
            Main.popMgr.CloseAll();
            SceneManager.LoadScene("Login");
        }
        #endregion

        #region 备份
        /// <summary>
        /// Copies the persistent data path to the system clipboard through a temporary TextEditor,
        /// then opens the save-info popup without a confirm event.
        /// </summary>
        private void OnClickBtnRecover()
        {
            string path = Application.persistentDataPath;

            TextEditor e = new TextEditor
            {
                text = path
            };

            e.SelectAll();
            e.Copy();

            Main.popMgr.OpenPopup("Assets/Prefabs/Pages/SettingConfirmSave.prefab", null);
        }
        #endregion

        /// <summary>
        /// Runs whenever any code sends OnWindowStateChange, including this page's own switches. It
        /// re-highlights the button with the same TablePet-to-first-button mapping used in Start.
        /// </summary>
        private void OnRecvWindowStateChange(params object[] data)
        {
            int index = (int)Main.model.settingModel.windowState;
            index = index == (int)WindowState.TablePet ? 0 : index;
            ShowWindowBtnSp(index);

            ShowWindowExtraSetting();
        }

        #region Url跳转
        private void OnClickBtnDiscord()
        {
            Application.OpenURL("https://discord.gg/EXAMPLE_INVITE");
        }

        private void OnClickBtnQQ()
        {
            Application.OpenURL("https://qm.qq.com/cgi-bin/qm/qr?k=EXAMPLE_GROUP_KEY&jump_from=webapi&authKey=EXAMPLE_AUTH_KEY");
        }

        /// <summary>
        /// Opens the form for the current language. Any other language opens nothing.
        /// </summary>
        private void OnClickBtnReport()
        {
            switch (Main.model.settingModel.languageType)
            {
                case LanguageType.Chinese:
                    Application.OpenURL("https://feedback.example/share/base/form/form-zh-hans");
                    break;
                case LanguageType.TraditionalChinese:
                    Application.OpenURL("https://feedback.example/share/base/form/form-zh-hant");
                    break;
                case LanguageType.English:
                    Application.OpenURL("https://feedback.example/share/base/form/form-en");
                    break;
            }
        }

        /// <summary>
        /// Opens the same form per language as OnClickBtnReport. Other languages hide this button
        /// through ShowQuestionnaire.
        /// </summary>
        private void OnClickBtnbtnQuestionnaire()
        {
            switch (Main.model.settingModel.languageType)
            {
                case LanguageType.Chinese:
                    Application.OpenURL("https://feedback.example/share/base/form/form-zh-hans");
                    break;
                case LanguageType.TraditionalChinese:
                    Application.OpenURL("https://feedback.example/share/base/form/form-zh-hant");
                    break;
                case LanguageType.English:
                    Application.OpenURL("https://feedback.example/share/base/form/form-en");
                    break;
            }
        }
        #endregion
    }
}
