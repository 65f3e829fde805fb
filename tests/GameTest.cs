using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts as the program does: a fresh save folder, the shipped configs, the scenes and
    // prefabs the example registers, and the game's static state as a new process has it.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A folder unique to this test, deleted in Dispose.
        /// </summary>
        protected readonly string saveFolder;
        protected readonly CatClips clips = new CatClips();

        protected GameTest()
        {
            // Reset comes first so nothing below is overwritten by state left from a previous
            // test.
            PlayerHost.Reset();
            // A new GUID per test, so a run never reads files left by another.
            saveFolder = Path.Combine(Path.GetTempPath(), "CatFishingTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            // Both paths point at the temp folder, so saves and config lookups stay inside it.
            PlayerHost.persistentDataPath = saveFolder;
            PlayerHost.dataPath = saveFolder;
            Main.model = new Model();
            Main.config = new ConfigDataMan();
            Main.poolMgr = PoolManager.Instance();
            Main.popMgr = new PopManager();
            PopManager.isInMainStroyDialog = false;
            ((System.Collections.IDictionary)typeof(EventManager).GetField("eventDic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // These statics outlive a test within one process, so each is set back to its starting
            // value.
            Game.curFishingState = FishingState.Waiting;
            Game.startled = false;
            Game.pettable = false;
            HUD.isInCampsite = false;
            PageFishBasket.curSelectedOrder = 1;
            Tank.DecorModeEnabled = false;
            AudioManager.curAmbSound = null;
            // Steam ownership, achievements and stats are static as well; without clearing, an
            // earlier test's achievement would satisfy a later assert.
            Steamworks.SteamApps.ownedDlc.Clear();
            Steamworks.SteamUserStats.achievements.Clear();
            Steamworks.SteamUserStats.intStats.Clear();
            Steamworks.SteamUserStats.floatStats.Clear();
            // Scenes are registered last, after the state they read has been reset.
            Scenes.Register();
        }

        public void Dispose()
        {
            PlayerHost.Reset();
            try
            {
                // A file still held open must not fail the test; the folder is then left in the
                // temp path.
                Directory.Delete(saveFolder, true);
            }
            catch (IOException)
            {
            }
        }

        // The title screen as the host starts it, stepped until its buttons show.
        protected Login StartTitle()
        {
            SceneManager.LoadScene(Scenes.Login);
            // At most 100 steps, so a title screen that never shows its buttons fails the assert
            // below instead of hanging.
            for (int i = 0; i < 100 && !Scenes.login.btnGroup.activeSelf; i++)
            {
                PlayerHost.Step();
            }
            Assert.True(Scenes.login.btnGroup.activeSelf);
            return Scenes.login;
        }

        // Start pressed, the opening played to its end: the Main scene with the spot loaded.
        protected Game EnterGame()
        {
            StartTitle().btnStart.onClick.Invoke();
            // The opening animation is finished at once rather than played out.
            Scenes.login.GetComponentInChildren<OpeningAnim>().AnimFinish();
            PlayerHost.Step(1f / 60f, 3);
            Assert.NotNull(CatAnimatorCtrl.Instance);
            return Scenes.game;
        }

        // A page opened as the game opens it, its stand-in the one the example registers.
        protected static T OpenPage<T>(string path) where T : Component
        {
            Main.popMgr.OpenPopup(path, null);
            // Five steps of 0.05 s give the page 0.25 s to open before it is looked up.
            PlayerHost.Step(0.05f, 5);
            return Scenes.Find<T>("pageLayer");
        }

        // A page opened by the game's button that opens it.
        protected static T OpenPage<T>(UnityEngine.UI.Button button) where T : Component
        {
            button.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            return Scenes.Find<T>("pageLayer");
        }

        // A click on an object of the scene: pressed and released over it.
        protected static void Click(Transform target)
        {
            PlayerHost.SetMouse(target.position);
            PlayerHost.MouseDown(0);
            // Press and release fall on different frames, as with a real click.
            PlayerHost.Step();
            PlayerHost.MouseUp(0);
            PlayerHost.Step(1f / 60f, 2);
        }

        // A page closed by its close button, as the player closes it.
        protected static void Close(Component page)
        {
            page.transform.Find("btnClose").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            PlayerHost.Step();
            // Unity's == reports a destroyed object as null, so the page must be destroyed within
            // that one step.
            Assert.True(page == null);
        }

        // The tip shown while the pointer is over that object, as the EventSystem sends the pointer in.
        protected static ItemTips Hover(Component target)
        {
            ItemTipsBtn button = target.GetComponent<ItemTipsBtn>();
            button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            Assert.True(button.showTips.activeSelf);
            return button.showTips.GetComponent<ItemTips>();
        }

        // The game entered with the first guide read, as a returning player has it.
        protected Game EnterGameAfterGuide()
        {
            Game game = EnterGame();
            // Both the flag and the completed id are set; the guide tests expect no guide at all
            // after this.
            Main.model.guideModel.isFirstOpeningGame = false;
            Main.model.guideModel.completedGuides.Add(9801);
            return game;
        }
    }
}
