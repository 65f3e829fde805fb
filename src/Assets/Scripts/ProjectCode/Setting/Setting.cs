/*
 * Drives the settings panel: it reads the shared settingModel to initialise its buttons, toggle,
 * dropdowns and sliders, and writes each user change back to that model and to the engine (frame
 * rate, topmost window flag, mixer volumes, language and fonts). Window-mode changes that need
 * confirmation open a confirm popup with an event type, and the handler subscribed to that event
 * on Main.evtMgr runs the switch as a coroutine that changes the window, updates windowState and
 * then broadcasts OnWindowStateChange. All UI and event subscriptions are made in OnEnable and
 * removed in OnDisable, so the value writes in Start already reach the handlers. Exit and reset
 * both save through GameSave, close every popup and load the Login scene.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class Setting : MonoBehaviour
    {
        public Button btnFullScreen;
        public Button btnOrdinary;
        public Button btnWallpaper;

        /// <summary>
        /// Its children are the window-mode buttons in index order: the switch coroutines pass 0
        /// for normal, 1 for full screen and 2 for wallpaper. Each child needs an Image, and its
        /// first child needs a Text.
        /// </summary>
        public Transform windowBtnGroup;
        public Sprite selectSp;
        public Sprite noSelectSp;

        //选项
        //置顶
        public Toggle topToggle;
        public Dropdown fpsDropdown;
        public Dropdown screenDropDown;
        public Dropdown languageDropDown;
        public Slider overallSlider;
        public Slider bgmSlider;
        public Slider semSlider;
        public Slider emmSlider;

        public Button btnExit;
        public Button btnReSet;
        public Button btnRecover;
        public Button Wishlist;
        public Button Discord;
        public Button QQ;
        public Button btnQuestionnaire;
        public GameObject cheat;


        /// <summary>
        /// For the first three popups, the event type passed to Init is one this panel subscribes
        /// to in OnEnable, handled by ReSetGame, SwitchOrdinary or SwitchWallpaper.
        /// </summary>
        public LoginSettingConfirm resetSettingConfirm;
        public LoginSettingConfirm windowedSettingConfirm;
        public LoginSettingConfirm wallpaperSettingConfirm;
        public LoginSettingConfirm saveRecoverSettingConfirm;
        /// <summary>
        /// Shown only after the switch to wallpaper mode has been applied, from the Wallpaper
        /// coroutine.
        /// </summary>
        public LoginSettingConfirmWait wallpaperSettingConfirmAgain;

        public Button btnBack;

        /// <summary>
        /// Frame rates in dropdown order, so option index 2 sets 40. The switch in Start is the
        /// inverse map, so the fps dropdown must list exactly these four options in this order.
        /// </summary>
        private readonly int[] fpsValue = new int[] { 60, 50, 40, 30 };

        private GameObject wallpaper;

        /// <summary>
        /// First child of the scene object named DestopPetContent, looked up in Start. It is hidden
        /// when leaving table-pet mode for full screen or wallpaper.
        /// </summary>
        private GameObject desktopPet;

        /// <summary>
        /// The questionnaire button's visibility is recomputed from the current language every time
        /// the panel opens. Every listener added here has a matching RemoveListener or Off in
        /// OnDisable; without that, each re-open would add another copy and the handlers would run
        /// several times.
        /// </summary>
        private void OnEnable()
        {
            ShowQuestionnaire();
            btnFullScreen.onClick.AddListener(OnClickBtnFullScreen);
            btnOrdinary.onClick.AddListener(OnClickBtnOrdinary);
            btnWallpaper.onClick.AddListener(OnClickWallpaper);

            topToggle.onValueChanged.AddListener(OnTopToggle);
            fpsDropdown.onValueChanged.AddListener(OnFpsDropDownValueChange);
            languageDropDown.onValueChanged.AddListener(OnLanguageDropDownValueChange);

            screenDropDown.onValueChanged.AddListener(OnScreenDropDownValueChange);

            overallSlider.onValueChanged.AddListener(OnOverallSliderValueChange);
            bgmSlider.onValueChanged.AddListener(OnBgmSliderValueChange);
            semSlider.onValueChanged.AddListener(OnSemSliderValueChange);
            emmSlider.onValueChanged.AddListener(OnEmmSliderValueChange);

            btnExit.onClick.AddListener(OnClickBtnExit);
            btnReSet.onClick.AddListener(OnClickBtnReSet);
            btnRecover.onClick.AddListener(OnClickBtnRecover);

            QQ.onClick.AddListener(OnClickBtnQQ);
            Discord.onClick.AddListener(OnClickBtnDiscord);
            Wishlist.onClick.AddListener(OnClickBtnWishlist);
            btnQuestionnaire.onClick.AddListener(OnClickBtnbtnQuestionnaire);


            btnBack.onClick.AddListener(OnClickBtnBack);

            // Bus subscriptions are keyed by event, handler and this owner, so Off in OnDisable
            // must pass the same three values.
            Main.evtMgr.On(EventType.OnSecondaryConfirmReSetGame, ReSetGame, this);
            Main.evtMgr.On(EventType.OnWindowStateChange, OnRecvWindowStateChange, this);
            Main.evtMgr.On(EventType.OnSecondaryConfirmWallpaper, SwitchWallpaper, this);
            Main.evtMgr.On(EventType.OnSecondaryConfirmWindowed, SwitchOrdinary, this);
        }

        private void OnDisable()
        {
            btnFullScreen.onClick.RemoveListener(OnClickBtnFullScreen);
            btnOrdinary.onClick.RemoveListener(OnClickBtnOrdinary);
            btnWallpaper.onClick.RemoveListener(OnClickWallpaper);

            topToggle.onValueChanged.RemoveListener(OnTopToggle);
            fpsDropdown.onValueChanged.RemoveListener(OnFpsDropDownValueChange);
            languageDropDown.onValueChanged.RemoveListener(OnLanguageDropDownValueChange);

            screenDropDown.onValueChanged.RemoveListener(OnScreenDropDownValueChange);

            overallSlider.onValueChanged.RemoveListener(OnOverallSliderValueChange);
            bgmSlider.onValueChanged.RemoveListener(OnBgmSliderValueChange);
            semSlider.onValueChanged.RemoveListener(OnSemSliderValueChange);
            emmSlider.onValueChanged.RemoveListener(OnEmmSliderValueChange);

            btnExit.onClick.RemoveListener(OnClickBtnExit);
            btnReSet.onClick.RemoveListener(OnClickBtnReSet);
            btnRecover.onClick.RemoveListener(OnClickBtnRecover);

            QQ.onClick.RemoveListener(OnClickBtnQQ);
            Discord.onClick.RemoveListener(OnClickBtnDiscord);
            Wishlist.onClick.RemoveListener(OnClickBtnWishlist);
            btnQuestionnaire.onClick.RemoveListener(OnClickBtnbtnQuestionnaire);

            btnBack.onClick.RemoveListener(OnClickBtnBack);

            Main.evtMgr.Off(EventType.OnSecondaryConfirmReSetGame, ReSetGame, this);
            Main.evtMgr.Off(EventType.OnWindowStateChange, OnRecvWindowStateChange, this);
            Main.evtMgr.Off(EventType.OnSecondaryConfirmWallpaper, SwitchWallpaper, this);
            Main.evtMgr.Off(EventType.OnSecondaryConfirmWindowed, SwitchOrdinary, this);
        }

        /// <summary>
        /// Runs once, after the first OnEnable, so the listeners are already attached when the
        /// values below are assigned.
        /// </summary>
        private void Start()
        {
            // desktopPet is set only when an object with this exact name exists in the loaded
            // scene.
            GameObject petContent = GameObject.Find("DestopPetContent");
            if (petContent != null)
            {
                desktopPet = petContent.transform.GetChild(0).gameObject;
            }

            // Table-pet mode has no button of its own, so it highlights index 0, the normal-window
            // button. Every other state uses its enum value as the child index.
            int index = (int)Main.model.settingModel.windowState;
            index = index == (int)WindowState.TablePet ? 0 : index;
            ShowWindowBtnSp(index);
            ShowWindowExtraSetting();

            //init top
            topToggle.SetIsOnWithoutNotify(Main.model.settingModel.windowInfo.Top);

            //init language
            languageDropDown.value = (int)Main.model.settingModel.languageType - 1;

            //init fps
            switch (Main.model.settingModel.otherSetting.fps)
            {
                // Unlike the toggle above, which is set without notify, assigning Dropdown.value
                // fires onValueChanged when the index differs. OnLanguageDropDownValueChange then
                // returns early because the model already matches, and OnFpsDropDownValueChange
                // re-applies the stored rate to Application.targetFrameRate. A stored rate other
                // than 60, 50, 40 or 30 matches no case and leaves the dropdown unchanged.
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
            }

            // Slider.value assignments also fire onValueChanged when the value differs, which
            // pushes the stored volumes to the mixer through the slider handlers.
            SetSliderValue();
        }

        /// <summary>
        /// Deactivating the panel triggers OnDisable, which removes every listener and bus
        /// subscription.
        /// </summary>
        private void OnClickBtnBack()
        {
            gameObject.SetActive(false);
        }

        private void OnClickBtnOrdinary()
        {
            // Normal and table-pet states return without asking. From full screen or wallpaper,
            // the switch itself waits for OnSecondaryConfirmWindowed, which SwitchOrdinary
            // handles.
            if (Main.model.settingModel.windowState == WindowState.Normal || Main.model.settingModel.windowState == WindowState.TablePet)
            {
                return;
            }
            windowedSettingConfirm.gameObject.SetActive(true);
            windowedSettingConfirm.Init(EventType.OnSecondaryConfirmWindowed, "");
        }

        private void OnClickBtnFullScreen()
        {
            // Full screen is applied at once, with no confirm popup. From normal mode the window
            // info is saved before the window changes; from table-pet mode the pet object is
            // hidden first.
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
        /// Hides the wallpaper object, waits one frame before resizing and one more before
        /// recording the new state, so windowState and the OnWindowStateChange broadcast come after
        /// the window change. This panel also receives that broadcast, so OnRecvWindowStateChange
        /// repaints the buttons as well.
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
        }

        private void OnClickWallpaper()
        {
            // Only opens the confirm popup; SwitchWallpaper does the switch once
            // OnSecondaryConfirmWallpaper arrives.
            if (Main.model.settingModel.windowState == WindowState.Wallpaper)
            {
                return;
            }

            wallpaperSettingConfirm.gameObject.SetActive(true);
            wallpaperSettingConfirm.Init(EventType.OnSecondaryConfirmWallpaper, "");


        }

        /// <summary>
        /// Handler for OnSecondaryConfirmWindowed; the event payload is ignored.
        /// </summary>
        private void SwitchOrdinary(object[] data)
        {
            StartCoroutine(OrdinaryWindow());
        }

        /// <summary>
        /// After one frame, restores the ordinary window, then sets the state to Normal in the same
        /// frame before broadcasting the change.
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
        /// Handler for OnSecondaryConfirmWallpaper. It runs the same save or hide step as
        /// OnClickBtnFullScreen for the state being left, then starts the coroutine.
        /// </summary>
        private void SwitchWallpaper(object[] data)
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

        /// <summary>
        /// After one frame, applies wallpaper mode, records it, broadcasts the change and then
        /// shows the follow-up wait popup.
        /// </summary>
        private IEnumerator Wallpaper()
        {
            yield return null;
            WindowController.Instance().Wallpaper();

            Main.model.settingModel.windowState = WindowState.Wallpaper;

            Main.evtMgr.Send(EventType.OnWindowStateChange);

            wallpaperSettingConfirmAgain.gameObject.SetActive(true);
            wallpaperSettingConfirmAgain.Init();

            ShowWindowBtnSp(2);
            ShowWindowExtraSetting();
        }

        /// <summary>
        /// Highlights the child at index and resets all the others, so exactly one button looks
        /// selected when index is in range. An index of childCount or more leaves every button
        /// unselected.
        /// </summary>
        private void ShowWindowBtnSp(int index)
        {
            for (int i = 0; i < windowBtnGroup.childCount; i++)
            {
                Transform child = windowBtnGroup.GetChild(i);
                if (i == index)
                {
                    child.GetComponent<Image>().sprite = selectSp;
                    child.GetChild(0).GetComponent<Text>().color = new Color(170 / 255f, 112 / 255f, 96 / 255f, 1);
                }
                else
                {
                    child.GetComponent<Image>().sprite = noSelectSp;
                    child.GetChild(0).GetComponent<Text>().color = new Color(245 / 255f, 240 / 255f, 205 / 255f, 1);
                }
            }
        }

        private void ShowWindowExtraSetting()
        {
            
        }

        /// <summary>
        /// Applies the always-on-top flag to the window and stores it in windowInfo.Top, which
        /// Start reads back into the toggle.
        /// </summary>
        private void OnTopToggle(bool isOn)
        {
            WindowController.Instance().Top(isOn);
            Main.model.settingModel.windowInfo.Top = isOn;
        }

        private void OnScreenDropDownValueChange(int index)
        {
        }

        /// <summary>
        /// index comes straight from the dropdown; for example, option 1 stores and applies 50 fps.
        /// </summary>
        private void OnFpsDropDownValueChange(int index)
        {
            Main.model.settingModel.otherSetting.fps = fpsValue[index];
            Application.targetFrameRate = fpsValue[index];
        }

        /// <summary>
        /// Dropdown indices are offset by one from LanguageType values, so index 0 is language
        /// value 1. The early return makes the initial assignment in Start do nothing. The model is
        /// written before OnLanguageChange is sent, so listeners read the new language.
        /// </summary>
        private void OnLanguageDropDownValueChange(int index)
        {
            if ((int)Main.model.settingModel.languageType == index + 1)
            {
                return;
            }
            Main.model.settingModel.languageType = (LanguageType)(index + 1);
            Main.evtMgr.Send(EventType.OnLanguageChange);
            FontManager.Instance.ApplyLanguageFont((LanguageType)(index + 1));
            ShowQuestionnaire();
        }

        /// <summary>
        /// Shown only for the three languages that OnClickBtnbtnQuestionnaire has a link for.
        /// </summary>
        private void ShowQuestionnaire()
        {
            if (Main.model.settingModel.languageType == LanguageType.Chinese || Main.model.settingModel.languageType == LanguageType.English || Main.model.settingModel.languageType == LanguageType.TraditionalChinese)
            {
                btnQuestionnaire.gameObject.SetActive(true);
            }
            else
            {
                btnQuestionnaire.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each volume handler writes its model field, which SetSliderValue reads back, and sets
        /// the named mixer channel through Common. The four handlers differ only in the field and
        /// the channel name.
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

        private void SetSliderValue()
        {
            overallSlider.value = Main.model.settingModel.overallVolume;
            bgmSlider.value = Main.model.settingModel.bgmVolume;
            semSlider.value = Main.model.settingModel.semVolume;
            emmSlider.value = Main.model.settingModel.emmVolume;
        }

        //退出游戏
        private void OnClickBtnExit()
        {
            // In table-pet mode the pet container is hidden first. All data is then saved before
            // popups are closed and the Login scene replaces this one.
            if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                GameObject.Find("DestopPetContent").SetActive(false);
            }

            GameSave.Instance().SaveAllData(false);
            //清理其他管理器
            Main.popMgr.CloseAll();

            SceneManager.LoadScene("Login");
        }

        /// <summary>
        /// 点击重置按钮
        /// </summary>
        private void OnClickBtnReSet()
        {
            // The popup gets OnSecondaryConfirmReSetGame and a localized message; ReSetGame runs
            // only when that event arrives.
            resetSettingConfirm.gameObject.SetActive(true);
            resetSettingConfirm.Init(EventType.OnSecondaryConfirmReSetGame, Main.config.Fg_language.GetLanguageText("L_990402"));
        }

        private void ReSetGame(object[] data)
        {
            // Invoke by method name defers DelayReSetGame instead of reloading the scene while the
            // event bus is still dispatching. Renaming DelayReSetGame without updating this string
            // silently breaks the reset.
            Invoke("DelayReSetGame", 0);
        }


        private void DelayReSetGame()
        {
            
            // The order matters: the model is reset first so SaveAllData writes the reset state,
            // then popups are closed and Login is loaded.
            Main.model.ReSet();
            GameSave.Instance().SaveAllData(false);
            //清理其他管理器
            Main.popMgr.CloseAll();

            SceneManager.LoadScene("Login");
        }

        private void OnRecvWindowStateChange(object[] data)
        {
            // Uses the same index mapping as Start, so the buttons follow window-state changes
            // made by anything that sends OnWindowStateChange.
            int index = (int)Main.model.settingModel.windowState;
            index = index == (int)WindowState.TablePet ? 0 : index;
            ShowWindowBtnSp(index);
            ShowWindowExtraSetting();
        }

        private void OnClickBtnRecover()
        {
            // Shows the recovery popup and copies Application.persistentDataPath to the system
            // clipboard through a temporary TextEditor (select all, then copy).
            saveRecoverSettingConfirm.gameObject.SetActive(true);
            string path = Application.persistentDataPath;
            TextEditor text = new TextEditor();
            text.text = path;
            text.SelectAll();
            text.Copy();
        }

        private void OnClickBtnDiscord()
        {
            // The link buttons only open fixed external addresses with Application.OpenURL;
            // nothing in the model changes.
            Application.OpenURL("https://discord.gg/INVITE_CODE");
        }

        private void OnClickBtnQQ()
        {
            Application.OpenURL("https://qm.qq.com/cgi-bin/qm/qr?k=GROUP_KEY&jump_from=webapi&authKey=AUTH_KEY");
        }


        private void OnClickBtnWishlist()
        {
            // This link uses a custom URL scheme, so the OS hands it to whichever application is
            // registered for that scheme.
            Application.OpenURL("steam://openurl/https://store.steampowered.com/app/STEAM_APP_ID/_/?utm_source=game&utm_medium=setting");
        }

        private void OnClickBtnbtnQuestionnaire()
        {
            // Languages without a case do nothing, which matches ShowQuestionnaire hiding the
            // button for them.
            switch (Main.model.settingModel.languageType)
            {
                case LanguageType.Chinese:
                    //前往问卷调查网页
                    Application.OpenURL("https://survey.example/share/base/form/FORM_ID_ZH");
                    break;
                case LanguageType.TraditionalChinese:
                    //前往问卷调查网页
                    Application.OpenURL("https://survey.example/share/base/form/FORM_ID_ZH_TW");
                    break;
                case LanguageType.English:
                    //前往问卷调查网页
                    Application.OpenURL("https://survey.example/share/base/form/FORM_ID_EN");
                    break;
            }
        }
    }

}
