using System;
using System.IO;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // Does the Unity player's part: loads the title screen, presses Start, plays the openings' ends,
    // lets the cat fish for some simulated minutes and quits, which saves.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string saveFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "CatFishing", "example");
            Directory.CreateDirectory(saveFolder);
            PlayerHost.persistentDataPath = saveFolder;
            PlayerHost.dataPath = saveFolder;
            Scenes.Register();

            SceneManager.LoadScene(Scenes.Login);
            Login login = Scenes.login;
            for (int i = 0; i < 600 && !login.btnGroup.activeSelf; i++)
            {
                PlayerHost.Step();
            }
            if (!login.btnGroup.activeSelf)
            {
                Console.WriteLine("The title screen did not get ready.");
                return 1;
            }
            bool newGame = global::Framework.Main.model.guideModel.isFirstOpeningGame;
            Console.WriteLine(newGame ? "Title screen ready: a new game." : "Title screen ready: a saved game.");

            login.btnStart.onClick.Invoke();
            // the opening's timeline (a new game) or the start animation ends, and its clip calls AnimFinish
            login.GetComponentInChildren<OpeningAnim>().AnimFinish();
            PlayerHost.Step();
            PlayerHost.Step();

            Scenes.mainOpening.AnimFinish();
            CatClips clips = new CatClips();
            int caught = 0;
            global::Framework.Main.evtMgr.On(Framework.EventType.OnFishCountChange, data => caught++, login);
            // ten simulated minutes; the player reads each guide page that opens and clicks next
            for (int second = 0; second < 10 * 60; second++)
            {
                clips.Run(1f);
                PageGuide guide = Scenes.Find<PageGuide>("GuideLayer");
                if (guide != null)
                {
                    guide.btnNext.onClick.Invoke();
                }
            }

            PlayerHost.Quit();
            BackPackModel backPack = global::Framework.Main.model.backPackModel;
            Console.WriteLine("Summary: fish caught " + caught + ", basket " + backPack.fishBasket.Count + "/" +
                global::Framework.Main.model.playerModel.basketCapacity + ", coins " + backPack.goldCoin + ", files saved " +
                Directory.GetFiles(saveFolder, "*.sav").Length);
            return 0;
        }
    }
}
