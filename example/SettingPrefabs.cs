/*
 * Builds the setting pages and popups in code and registers them with Scenes.Prefab. It also fits
 * out the title screen's existing settings object. Register maps four fixed addresses plus the
 * PrefabPaths ones to new objects, while BuildTitleSetting adds a Setting component to the Login
 * scene's pageSetting object. Both setting builders share WindowButton and Options, so the in-game
 * and title pages get the same window buttons and dropdown option counts.
 */
using System.Linq;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The settings pages: the in-game page with its confirm popups, the title's page on the Login scene,
    // and the plain popups of the note and the wishlist.
    public static class SettingPrefabs
    {
        /// <summary>
        /// These four constants are prefab addresses of their own, registered alongside the
        /// PrefabPaths ones.
        /// </summary>
        public const string Windowed = "Assets/Prefabs/Pages/SettingConfirmWIndowed.prefab";
        public const string Wallpaper = "Assets/Prefabs/Pages/SettingConfirmWallpaper.prefab";
        public const string WallpaperAgain = "Assets/Prefabs/Pages/SettingConfirmWallpaperAgain.prefab";
        public const string SaveCopied = "Assets/Prefabs/Pages/SettingConfirmSave.prefab";

        public static void Register()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            Scenes.Prefab(paths.PageSetting, Scenes.Closable(MakePageSetting()));
            // Three addresses each get a separate SettingConfirmCustom object, and the
            // wallpaper-again address gets a SettingConfirmWait.
            Scenes.Prefab(Windowed, Confirm<SettingConfirmCustom>());
            Scenes.Prefab(Wallpaper, Confirm<SettingConfirmCustom>());
            Scenes.Prefab(SaveCopied, Confirm<SettingConfirmCustom>());
            Scenes.Prefab(WallpaperAgain, Confirm<SettingConfirmWait>());
            Scenes.Prefab(paths.SettingConfirm, Confirm<SettingConfirm>());
            Scenes.Prefab(paths.PageNote, Page(paths.PageNote));
            Scenes.Prefab(paths.PageWishlist, Page(paths.PageWishlist));
        }

        // The in-game settings page: window buttons, toggles, dropdowns, sliders, links, and the cheat panel
        // as an inactive child.
        static PageSetting MakePageSetting()
        {
            PageSetting page = PlayerHost.Make<PageSetting>("PageSetting", null, false);
            GameObject go = page.gameObject;
            // The window buttons, group, toggles and dropdowns are assigned explicitly before
            // PlayerHost.Fill is called on the page.
            page.btnOrdinary = WindowButton(go, "btnOrdinary");
            page.btnFullScreen = WindowButton(go, "btnFullScreen");
            page.btnWallpaper = WindowButton(go, "btnWallpaper");
            page.windowBtnGroup = go.transform.Find("windowBtnGroup");
            page.topToggle = PlayerHost.Child<Toggle>(go, "top/topToggle");
            page.screenDropdown = PlayerHost.Child<Dropdown>(go, "screen/screenDropdown");
            page.backgroundMute = PlayerHost.Child<Toggle>(go, "mute/backgroundMute");
            page.closeTipsToggle = PlayerHost.Child<Toggle>(go, "tips/closeTipsToggle");
            // The fps dropdown gets 4 options and the language dropdown 11, labelled by index: "0"
            // to "3" and "0" to "10".
            page.fpsDropdown = Options(PlayerHost.Child<Dropdown>(go, "fps/fpsDropdown"), 4);
            page.languageDropDown = Options(PlayerHost.Child<Dropdown>(go, "language/languageDropDown"), 11);
            PlayerHost.Fill(page);
            // The cheat object is deactivated before its Cheat component is added and passed to
            // Fill.
            page.cheat.SetActive(false);
            PlayerHost.Fill(page.cheat.AddComponent<Cheat>());
            return page;
        }

        // A confirm popup: its close button tagged as the popups' close buttons are.
        static T Confirm<T>() where T : BaseScriptPopup
        {
            // The object is named after the type, so Confirm<SettingConfirmWait>() makes one named
            // SettingConfirmWait.
            return Scenes.Closable(PlayerHost.Make<T>(typeof(T).Name, null, false));
        }

        // A page's stand-in prefab at its address: a popup with only its close button.
        static BaseScriptPopup Page(string path)
        {
            // The name is the text after the last slash with its extension kept, so
            // x/y/Page.prefab gives Page.prefab.
            return Scenes.Closable(PlayerHost.Make<BaseScriptPopup>(path.Split('/').Last(), null, false));
        }

        // The title's settings page on Login.pageSetting, with its confirmations inside.
        public static Setting BuildTitleSetting(Login login)
        {
            // Unlike the in-game page, no new page object is made here: Setting is added to the
            // object Login already holds.
            GameObject go = login.pageSetting;
            Setting setting = go.AddComponent<Setting>();
            setting.btnOrdinary = WindowButton(go, "btnOrdinary");
            setting.btnFullScreen = WindowButton(go, "btnFullScreen");
            setting.btnWallpaper = WindowButton(go, "btnWallpaper");
            setting.windowBtnGroup = go.transform.Find("windowBtnGroup");
            setting.fpsDropdown = Options(PlayerHost.Child<Dropdown>(go, "fps/fpsDropdown"), 4);
            setting.languageDropDown = Options(PlayerHost.Child<Dropdown>(go, "language/languageDropDown"), 11);
            // The five confirmations are created as children of the page's transform, and the last
            // one is a LoginSettingConfirmWait.
            setting.resetSettingConfirm = PlayerHost.Make<LoginSettingConfirm>("resetSettingConfirm", go.transform, false);
            setting.windowedSettingConfirm = PlayerHost.Make<LoginSettingConfirm>("windowedSettingConfirm", go.transform, false);
            setting.wallpaperSettingConfirm = PlayerHost.Make<LoginSettingConfirm>("wallpaperSettingConfirm", go.transform, false);
            setting.saveRecoverSettingConfirm = PlayerHost.Make<LoginSettingConfirm>("saveRecoverSettingConfirm", go.transform, false);
            setting.wallpaperSettingConfirmAgain = PlayerHost.Make<LoginSettingConfirmWait>("wallpaperSettingConfirmAgain", go.transform, false);
            PlayerHost.Fill(setting);
            return setting;
        }

        static Button WindowButton(GameObject page, string name)
        {
            // The button is made at the path windowBtnGroup/<name> and then gets a Text child and
            // an Image.
            Button button = PlayerHost.Child<Button>(page, "windowBtnGroup/" + name);
            PlayerHost.Child(button.gameObject, "Text", typeof(Text));
            button.gameObject.AddComponent<Image>();
            return button;
        }

        static Dropdown Options(Dropdown dropdown, int count)
        {
            // Options are appended to whatever the dropdown already lists.
            for (int i = 0; i < count; i++)
            {
                dropdown.options.Add(new Dropdown.OptionData(i.ToString()));
            }
            return dropdown;
        }
    }
}
