/*
 * Tests of the fishing loop, run through the game's own scenes. Each test starts from GameTest's
 * fresh save folder and reset static state and enters the Main scene through the title screen. It
 * then advances time with PlayerHost.Step or clips.Run and checks the shared Main.model
 * afterwards. The tests cover the first guide, bait use and catches, the tips pool, the cat
 * resting at a full basket, and saving with backups and reloading.
 */
using System.IO;
using System.Linq;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class FishingTests : GameTest
    {
        [Fact]
        public void EnteringTheGameShowsTheSpotAndTheFirstGuide()
        {
            Game game = EnterGame();
            // The spot in the scene is an instance of the Spot_2001 prefab, which is why its name
            // carries the "(Clone)" suffix.
            Assert.Equal("Spot_2001(Clone)", game.spotContent.GetChild(0).name);

            // Ending the main opening and stepping three 1/60 s frames is what brings the guide
            // page up.
            Scenes.mainOpening.AnimFinish();
            PlayerHost.Step(1f / 60f, 3);
            PageGuide guide = Scenes.Find<PageGuide>("GuideLayer");
            Assert.NotNull(guide);
            Assert.False(Main.model.guideModel.isFirstOpeningGame);
            // Each click on next needs frames to take effect, so the loop steps after every click
            // until the page has left GuideLayer.
            while (Scenes.Find<PageGuide>("GuideLayer") != null)
            {
                guide.btnNext.onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
            }
            Assert.True(Main.model.guideModel.IsCompletedGuid(9801));
        }

        [Fact]
        public void TheCatFishesUsingUpItsBaitAndFillsBasketAndCatalogue()
        {
            EnterGameAfterGuide();
            // A single unit of bait 3002 is held, so once it is used up the bait falls back to
            // 3001 and the entry leaves baitHold.
            Main.model.backPackModel.baitHold[3002] = 1;
            Main.model.playerModel.baitId = 3002;
            int tips = 0;
            // Counts OnFishCountChange events, registered with this test as owner; one is expected
            // per fish added to the basket.
            Main.evtMgr.On(Framework.EventType.OnFishCountChange, data => tips++, this);

            clips.Run(120f);

            Assert.Equal(3001, Main.model.playerModel.baitId);
            Assert.False(Main.model.backPackModel.baitHold.ContainsKey(3002));
            Assert.NotEmpty(Main.model.backPackModel.fishBasket);
            Assert.Equal(Main.model.backPackModel.fishBasket.Count, tips);
            // Trash is skipped because only real fish are expected to get a catalogue entry.
            foreach (FishInfo fish in Main.model.backPackModel.fishBasket.Where(f => !f.isTrash))
            {
                Assert.NotNull(Main.model.playerModel.collection[fish.fishCfgId]);
            }
            Transform tipLayer = GameObject.FindGameObjectWithTag("lowTipLayer").transform;
            // Either kind of tip passes, so the check holds whichever one the last catch showed.
            Assert.True(tipLayer.GetComponentInChildren<FishTips>() != null || tipLayer.GetComponentInChildren<UnlockFishTips>() != null);
        }

        [Fact]
        public void ATipsPoolAskedForTwiceBeforeItLoadsIsMadeOnce()
        {
            EnterGameAfterGuide();
            // Two InitPool calls in the same frame, before the prefab loads; after one Step the
            // pool must still hand out a FishTips object.
            Main.poolMgr.InitPool(Main.prefabPaths.FishTips);
            Main.poolMgr.InitPool(Main.prefabPaths.FishTips);
            PlayerHost.Step();
            Assert.True(Main.poolMgr.TryGet(Main.prefabPaths.FishTips, out GameObject tip));
            Assert.NotNull(tip.GetComponent<FishTips>());
        }

        [Fact]
        public void AFullBasketMakesTheCatRestUntilThereIsRoom()
        {
            EnterGameAfterGuide();
            var basket = Main.model.backPackModel.fishBasket;
            // The basket is padded to capacity with FishInfo(true, 19901) entries.
            while (basket.Count < Main.model.playerModel.basketCapacity)
            {
                basket.Add(new FishInfo(true, 19901));
            }

            // a bite already on the line still comes in; then the cat rests
            clips.Run(60f);
            // full can exceed capacity by the bite already on the line.
            int full = basket.Count;
            clips.Run(60f);
            Assert.Equal(full, basket.Count);
            Assert.Equal("Rest", CatAnimatorCtrl.Instance.anim.triggers.Last(t => t == "Rest" || t == "RestOver"));
            Assert.Equal("BasketFull", CatAnimatorCtrl.Instance.basket.currentState);

            // With capacity 10 and full 11, 2 entries are removed, leaving 9. The rested cat then
            // catches one fish and the basket is back at exactly 10.
            basket.RemoveRange(0, full - Main.model.playerModel.basketCapacity + 1);
            clips.Run(60f);
            Assert.Contains("RestOver", CatAnimatorCtrl.Instance.anim.triggers);
            Assert.Equal(Main.model.playerModel.basketCapacity, basket.Count);
        }

        [Fact]
        public void TheGameSavesEveryMinuteWithBackupsAndOnQuitAndLoadsItBack()
        {
            EnterGameAfterGuide();
            // The pole data file exists right after entering, so a save happens on entry.
            string poleFile = saveFolder + Main.consts.FISHPOLEDATA_FILE_NAME;
            Assert.True(File.Exists(poleFile));
            // Running 61 s passes the one-minute save, which leaves one backup subfolder holding a
            // copy of the pole file.
            clips.Run(61f);
            string backups = saveFolder + Main.consts.BACKUPS_FILE;
            Assert.Single(Directory.GetDirectories(backups));
            Assert.True(File.Exists(Directory.GetDirectories(backups)[0] + Main.consts.FISHPOLEDATA_FILE_NAME));

            // The capacity is changed after the last timed save, so only the save on Quit can
            // carry the value 30.
            Main.model.playerModel.basketCapacity = 30;
            PlayerHost.Quit();
            int caught = Main.model.backPackModel.fishBasket.Count;

            StartTitle();
            Assert.Equal(30, Main.model.playerModel.basketCapacity);
            Assert.Equal(caught, Main.model.backPackModel.fishBasket.Count);
            Assert.False(Main.model.guideModel.isFirstOpeningGame);

            // a broken main file falls back to the one before it
            File.WriteAllText(poleFile, "{broken");
            StartTitle();
            Assert.Equal(10, Main.model.playerModel.basketCapacity);
            Assert.True(Main.model.playerModel.collection != null);
        }
    }
}
