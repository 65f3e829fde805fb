/*
 * Builds, for each scene a run loads and for each prefab address it instantiates, the objects the
 * game's components reach, using PlayerHost to make objects and children by path. Register ties
 * BuildLogin and BuildMain to their scene names and then registers every prefab, including those
 * of NpcPrefabs, TankPrefabs, PagePrefabs, ShopPrefabs and SettingPrefabs. Each builder keeps its
 * objects inactive while it wires their fields and activates them last. The static fields keep the
 * latest built components, so Program can press buttons and finish animations on them.
 */
using System.Collections.Generic;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Example
{
    // What the Unity player's scenes and prefabs would hold: only the objects a run reaches, made with
    // the stand-in's helper. The example and the tests register these.
    public static class Scenes
    {
        /// <summary>
        /// The title scene is registered under a bare name, while the main scene uses an asset
        /// path; both must match the names the game's code loads.
        /// </summary>
        public const string Login = "Login";
        public const string Main = "Assets/Scenes/Main.unity";

        /// <summary>
        /// MakeAudioManager turns each name into a Sound with volume 1 and the Outdoor area.
        /// MakeSpot uses the last two as each spot's sunny and rainy ambience.
        /// </summary>
        public static readonly string[] Sounds =
        {
            "sfx_car", "sfx_coin", "sfx_dialog", "sfx_enter_basket", "sfx_enter_room", "sfx_glitter", "sfx_lift_end",
            "sfx_lift_repeat_1", "sfx_lift_repeat_2", "sfx_throw", "amb_sunny", "amb_rainy"
        };

        /// <summary>
        /// Appended to the audio manager's music list in this order: "start" first, then the four
        /// times of day.
        /// </summary>
        public static readonly string[] Music = { "start", "1_morning", "1_noon", "1_dusk", "1_night" };

        /// <summary>
        /// Overwritten each time BuildLogin or BuildMain runs, so they always refer to the most
        /// recently loaded scene's objects.
        /// </summary>
        public static Login login;
        public static Game game;
        public static HUD hud;
        public static Campsite campsite;
        public static MainSceneOpeningAnim mainOpening;

        // The first component of that type under the object with that tag, or null.
        public static T Find<T>(string tag) where T : Component
        {
            GameObject layer = GameObject.FindGameObjectWithTag(tag);
            return layer == null ? null : layer.GetComponentInChildren<T>();
        }

        public static void Register()
        {
            // Scenes are registered before prefabs, but none is built here; the builders run only
            // when PlayerHost loads their scene.
            PlayerHost.RegisterScene(Login, BuildLogin);
            PlayerHost.RegisterScene(Main, BuildMain);
            RegisterPrefabs();
        }

        public static void BuildLogin()
        {
            // The audio manager is made only when no instance exists, so loading the title scene
            // again reuses the first one instead of adding a second.
            if (AudioManager.Instance == null)
            {
                MakeAudioManager();
            }
            Canvas ui = PlayerHost.Make<Canvas>("Canvas");
            // The Login object stays inactive until the end of BuildLogin, so its component is
            // enabled only after every field below is set.
            GameObject loginGo = new GameObject("Login");
            loginGo.SetActive(false);
            loginGo.transform.SetParent(ui.transform, false);
            login = loginGo.AddComponent<Login>();
            login.btnGroup = PlayerHost.Child(loginGo, "btnGroup");
            // Hidden at first; Program steps frames until the title code shows this group, and
            // fails after 600 frames if it never appears.
            login.btnGroup.SetActive(false);
            login.btnStart = LanguageButton(login.btnGroup, "btnStart", "L_start");
            login.btnExit = LanguageButton(login.btnGroup, "btnExit", "L_exit");
            login.btnSetting = LanguageButton(login.btnGroup, "btnSetting", "L_setting");
            login.btnCredits = LanguageButton(login.btnGroup, "btnCredits", "L_credits");
            login.btnQuestionnaire = LanguageButton(login.btnGroup, "btnQuestionnaire", "L_questionnaire");
            // Questionnaire and encyclopedia buttons exist so their fields are set, but start
            // hidden.
            login.btnQuestionnaire.gameObject.SetActive(false);
            login.btnPedia = LanguageButton(login.btnGroup, "btnPedia", "L_pedia");
            login.btnPedia.gameObject.SetActive(false);
            // The opening timeline sits under its own inactive OpeningAnim object, separate from
            // the start animation below.
            OpeningAnim opening = PlayerHost.Child<OpeningAnim>(loginGo, "Opening");
            login.openingAnim = PlayerHost.Child<PlayableDirector>(opening.gameObject, "Timeline");
            opening.gameObject.SetActive(false);
            login.anim = PlayerHost.Child<Animator>(loginGo, "StartAnim");
            // StartAnim also carries an OpeningAnim, so whichever of the two plays, Program can
            // find one and call AnimFinish.
            login.anim.gameObject.AddComponent<OpeningAnim>();
            login.anim.gameObject.SetActive(false);
            // Fill runs after the explicit assignments above; logo, pageSetting and pageCredits
            // are read only after it.
            PlayerHost.Fill(login);
            login.logo.gameObject.SetActive(false);
            login.pageSetting.SetActive(false);
            SettingPrefabs.BuildTitleSetting(login);
            login.pageCredits.SetActive(false);
            loginGo.SetActive(true);
        }

        public static void BuildMain()
        {
            GameObject ui = new GameObject("UI", typeof(Canvas));
            PlayerHost.Make<Camera>("UICamera");
            PlayerHost.Make<EventSystem>("EventSystem");
            GameObject pet = PlayerHost.Child(new GameObject("DestopPetContent"), "DesktopPet");
            // These three tags are how the game finds its layers, and Find("GuideLayer") in
            // Program looks up the guide page under this one.
            PlayerHost.Child(ui, "pageLayer").tag = "pageLayer";
            GameObject lowTipLayer = PlayerHost.Child(ui, "lowTipLayer", typeof(Image));
            lowTipLayer.tag = "lowTipLayer";
            lowTipLayer.GetComponent<Image>().enabled = false;
            PlayerHost.Child(ui, "GuideLayer").tag = "GuideLayer";

            // The Game object stays inactive while its campsite is rebuilt and campsiteAnim is
            // switched to the Animator that MakeCampsite adds; only then is it activated.
            game = PlayerHost.Make<Game>("Game", null, false);
            game.campsite.SetActive(false);
            campsite = MakeCampsite(game.campsite);
            Object.Destroy(game.campsiteAnim.gameObject);
            game.campsiteAnim = game.campsite.GetComponent<Animator>();
            game.gameObject.SetActive(true);
            hud = MakeHud(ui.transform);
            // The HUD's own desktop-pet object is replaced with the DesktopPet child of
            // DestopPetContent made above.
            Object.Destroy(hud.desktopPetObject);
            hud.desktopPetObject = pet;
            // Must follow MakeHud, because the clock tips are placed under hud.clockAnim and the
            // tip box under the HUD.
            MakeClockTips(hud);
            MakeFollowMouse(ui);
            mainOpening = PlayerHost.Make<MainSceneOpeningAnim>("MainSceneOpeningAnim", ui.transform);
        }

        // The HUD: its buttons, texts and the animated parts its code finds by path.
        public static HUD MakeHud(Transform parent)
        {
            // Made inactive so the children below exist before the HUD is activated at the end.
            HUD hud = PlayerHost.Make<HUD>("HUD", parent, false);
            PlayerHost.Child(hud.gameObject, "ani", typeof(Animation));
            PlayerHost.Child(hud.gameObject, "ani/LowerRight1/offset1");
            PlayerHost.Child(hud.gameObject, "ani/LowerRight2/offset2");
            PlayerHost.Child(hud.btnDesktopPet.gameObject, "selected");
            PlayerHost.Child(hud.btnHide.gameObject, "icon");
            PlayerHost.Child(hud.transitionCar.gameObject, "car", typeof(Animation));
            hud.fishCountText.gameObject.AddComponent<Animation>();
            hud.clockAnim.gameObject.AddComponent<Animator>();
            hud.showHideBtnArea.SetActive(false);
            hud.btnCloseCampsite.gameObject.SetActive(false);
            hud.sprinkleBaitInfo.gameObject.SetActive(false);
            hud.gameObject.SetActive(true);
            return hud;
        }

        // The campsite on the Game's campsite object: its click items (each with an outline), the campfire,
        // the decorations (0 the tank, then props 6501-6503) and the six medals of each kind.
        public static Campsite MakeCampsite(GameObject go)
        {
            // Added first, so that BuildMain can take this Animator as game.campsiteAnim.
            go.AddComponent<Animator>();
            Campsite camp = go.AddComponent<Campsite>();
            PlayerHost.Fill(camp);
            // Each item sits 10 units further right on the row at y -100: tank at x 10, newspaper
            // at x 70.
            string[] items = { "tank", "shop", "map", "upgrade", "merchant", "campfire", "newspaper" };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = PlayerHost.Child(camp.clickItemContent.gameObject, items[i], typeof(PolygonCollider2D));
                item.transform.localPosition = new Vector3(10 * (i + 1), -100, 0);
                PlayerHost.Child(item, "outline").SetActive(false);
            }
            PlayerHost.Child(camp.clickItemContent.gameObject, "campfire/fire");
            camp.chatSign.SetActive(false);
            camp.levelUpFx.SetActive(false);
            // Decorations dec0 to dec3 and the medals all start hidden through Off.
            for (int i = 0; i < 4; i++)
            {
                camp.decorations.Add(Off(PlayerHost.Child(go, "decorations/dec" + i)));
            }
            for (int i = 0; i < 6; i++)
            {
                camp.silverMedals.Add(Off(PlayerHost.Child(go, "medals/silver" + i)));
                camp.goldMedals.Add(Off(PlayerHost.Child(go, "medals/gold" + i)));
            }
            return camp;
        }

        // The clock's tip on the HUD's clock: the tip box and the forecast row template.
        public static ClockTips MakeClockTips(HUD hud)
        {
            // Needs hud.clockAnim to exist, so it is called only after MakeHud.
            ClockTips tips = PlayerHost.Make<ClockTips>("ClockTips", hud.clockAnim.transform);
            ItemTips box = PlayerHost.Make<ItemTips>("showTips", hud.transform, false);
            box.gameObject.AddComponent<ContentSizeFitter>();
            // A single forecast row template with four weather images, weather0 to weather3.
            PlayerHost.Child(box.gameObject, "weatherForecast/row/name", typeof(Text));
            for (int i = 0; i < 4; i++)
            {
                PlayerHost.Child(box.gameObject, "weatherForecast/row/weathers/weather" + i, typeof(Image));
            }
            tips.showTips = box.gameObject;
            return tips;
        }

        // The bait cursor's restore gauge under the UI.
        public static FollowMouse MakeFollowMouse(GameObject ui)
        {
            // Built inactive and activated only after percent and canvas are assigned.
            GameObject go = new GameObject("FollowMouse");
            go.SetActive(false);
            go.transform.SetParent(ui.transform, false);
            FollowMouse follow = go.AddComponent<FollowMouse>();
            follow.percent = (RectTransform)PlayerHost.Child(go, "percent").transform;
            follow.canvas = PlayerHost.Make<Canvas>("Canvas", go.transform);
            go.SetActive(true);
            return follow;
        }

        // What a fish row of the basket's and the tanks' lists shows: rarity, picture, glitters, name, weight, price, grade.
        public static void FishRow(GameObject item)
        {
            PlayerHost.Child(item, "Rarity", typeof(Image));
            PlayerHost.Child(item, "fish", typeof(Image));
            PlayerHost.Child(item, "fish/glitter");
            PlayerHost.Child(item, "fish/rainbowGlitter");
            PlayerHost.Child(item, "fish/FX", typeof(Image));
            PlayerHost.Child(item, "name", typeof(Text));
            PlayerHost.Child(item, "weight", typeof(Text));
            PlayerHost.Child(item, "price/price", typeof(Text));
            PlayerHost.Child(item, "score", typeof(Image));
        }

        // A scroll list with room for a dozen rows; returns its row template.
        public static GameObject List(ScrollViewList list, params System.Type[] components)
        {
            ((RectTransform)list.transform).sizeDelta = new Vector2(100, 1200);
            // Rows are laid out by a GridLayoutGroup on the content object that the ScrollRect
            // scrolls.
            list.gameObject.AddComponent<ScrollRect>().content = (RectTransform)PlayerHost.Child(list.gameObject, "content", typeof(GridLayoutGroup)).transform;
            // The row template receives the caller's components plus a Button.
            list.Item = PlayerHost.Child(list.gameObject, "item", components);
            list.Item.AddComponent<Button>();
            return list.Item;
        }

        // A page's close button, tagged as the popups' close buttons are.
        public static T Closable<T>(T page) where T : Component
        {
            // The tag comes from the game's constants, so the page's close button is recognized
            // like those of other popups.
            PlayerHost.Child(page.gameObject, "btnClose", typeof(Button)).tag = global::Framework.Main.consts.TAG_BTN_CLOSE;
            return page;
        }

        // The page's hidden tips box, the one each of its ItemTipsBtn shows when hovered.
        public static T WithTips<T>(T page) where T : Component
        {
            GameObject tips = PlayerHost.Child(page.gameObject, "ItemTips", typeof(ContentSizeFitter));
            PlayerHost.Fill(tips.AddComponent<ItemTips>());
            tips.SetActive(false);
            // Inactive children are included, so buttons on hidden rows also get the tips box.
            // WithTips must therefore run after a page's ItemTipsBtn components exist, as in
            // MakeUnlockFishTips.
            foreach (ItemTipsBtn button in page.GetComponentsInChildren<ItemTipsBtn>(true))
            {
                button.showTips = tips;
            }
            return page;
        }

        static GameObject Off(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static void RegisterPrefabs()
        {
            // Six spots, 2001 to 2006. For 2006 the NPC table has no entry (index 5 of 5), so it
            // gets only the aid sign.
            for (int id = 2001; id <= 2006; id++)
            {
                Prefab("Assets/Prefabs/Spot/Spot_" + id + ".prefab", MakeSpot(id));
            }
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            PageGuide guide = PlayerHost.Make<PageGuide>("PageGuide", null, false);
            // The guide's BaseText object receives a Text component, which the guide page needs
            // for its text.
            guide.BaseText.gameObject.AddComponent<Text>();
            Prefab(paths.PageGuide, guide);
            Prefab(paths.MoneyAdded, PlayerHost.Make<Text>("MoneyAdded", null, false));
            Prefab(paths.FishTips, With(PlayerHost.Make<FishTips>("FishTips", null, false), typeof(Animation)));
            Prefab(paths.UnlockFishTips, MakeUnlockFishTips());
            // The other prefab sets are registered after the shared ones above.
            NpcPrefabs.Register();
            TankPrefabs.Register();
            PagePrefabs.Register();
            ShopPrefabs.Register();
            SettingPrefabs.Register();
        }

        static UnlockFishTips MakeUnlockFishTips()
        {
            // UnlockFishTips is given an Animation, a hover button on its fish image, a tips box
            // and then a close button, in that order.
            UnlockFishTips tips = With(PlayerHost.Make<UnlockFishTips>("UnlockFishTips", null, false), typeof(Animation));
            tips.fishImage.gameObject.AddComponent<ItemTipsBtn>();
            return Closable(WithTips(tips));
        }

        // Adds a component to the object of another, as a prefab's object would hold both.
        public static T With<T>(T component, params System.Type[] types) where T : Component
        {
            // Adds each listed type to the component's own object, one at a time.
            foreach (System.Type type in types)
            {
                component.gameObject.AddComponent(type);
            }
            return component;
        }

        // Registers an inactive object as the prefab at that address; its copies are active.
        public static T Prefab<T>(string address, T component) where T : Component
        {
            // The object is registered while still inactive and activated only afterwards.
            PlayerHost.Register(address, component.gameObject);
            component.gameObject.SetActive(true);
            return component;
        }

        public static Spot MakeSpot(int id)
        {
            Spot spot = PlayerHost.Make<Spot>("Spot_" + id, null, false);
            spot.ambSoundSunny = "amb_sunny";
            spot.ambSoundRainy = "amb_rainy";
            spot.gameObject.AddComponent<Animator>();
            // The cat stays inactive until its Fill, hat materials, shine children and decoration
            // Animators are set, then it is activated.
            GameObject catGo = new GameObject("Cat");
            catGo.SetActive(false);
            catGo.transform.SetParent(spot.transform, false);
            // The cat at x -3 and the basket at x -6 are the first two click items; NPCs and the
            // aid sign are added after them.
            catGo.transform.localPosition = new Vector3(-3, 0, 0);
            spot.clickItems.Add(catGo.AddComponent<PolygonCollider2D>());
            GameObject basket = PlayerHost.Child(spot.gameObject, "Basket", typeof(PolygonCollider2D));
            basket.transform.localPosition = new Vector3(-6, 0, 0);
            spot.clickItems.Add(basket.GetComponent<PolygonCollider2D>());
            catGo.AddComponent<SpriteRenderer>();
            PlayerHost.Child(catGo, "CatTransition", typeof(SpriteRenderer));
            CatAnimatorCtrl cat = catGo.AddComponent<CatAnimatorCtrl>();
            cat.fishImage = PlayerHost.Child<SpriteRenderer>(catGo, "fishes/fishImage");
            PlayerHost.Fill(cat);
            // Ten hat materials are added to the cat's list.
            for (int i = 0; i < 10; i++)
            {
                cat.hatMaterials.Add(new Material());
            }
            // The children shine1 to shine6 are made under the cat's Shine object.
            for (int i = 1; i <= 6; i++)
            {
                PlayerHost.Child(cat.Shine, "shine" + i);
            }
            PlayerHost.Child(cat.fishImage.gameObject, "glitter");
            cat.decBack.gameObject.AddComponent<Animator>();
            cat.decFront.gameObject.AddComponent<Animator>();
            catGo.SetActive(true);
            // Must come after the cat is built, because AddAidSign looks up the cat to replace its
            // exclamation.
            NpcPrefabs.AddNpcsAndAid(spot, id);
            return spot;
        }

        static Button LanguageButton(GameObject parent, string name, string key)
        {
            // The label gets a LanguageText with its key but disabled, so the key is kept without
            // the component running.
            Button button = PlayerHost.Child<Button>(parent, name);
            GameObject label = PlayerHost.Child(button.gameObject, "Text", typeof(Text));
            LanguageText text = label.AddComponent<LanguageText>();
            text.key = key;
            text.enabled = false;
            return button;
        }

        static void MakeAudioManager()
        {
            GameObject go = new GameObject("AudioManager");
            go.SetActive(false);
            // The component is added and filled while its object is inactive. Its sound list is
            // replaced with the twelve Sounds, the five Music clips are appended, and only then is
            // it activated.
            AudioManager audio = go.AddComponent<AudioManager>();
            PlayerHost.Fill(audio);
            audio.musicGroupNum = 1;
            audio.sounds = new List<AudioManager.Sound>();
            foreach (string name in Sounds)
            {
                audio.sounds.Add(new AudioManager.Sound { clip = new AudioClip { name = name }, volume = 1f, soundArea = SoundArea.Outdoor });
            }
            foreach (string name in Music)
            {
                audio.music.Add(new AudioClip { name = name });
            }
            go.SetActive(true);
        }
    }
}
