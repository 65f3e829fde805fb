/*
 * Runs the fishing mini-game from start to finish through the game's own input and clock. A test
 * waits for the aid sign to appear while fishing and clicks it. It then holds the mouse on the bar
 * and sends each fish a trigger or collision event by reflection. Finally it checks the result
 * text, the new basket entries and the cat's animation trigger. The helpers must run in the order
 * WaitForAidSign, ClickAid, StartMiniGame, because each one expects the screen the previous one
 * leaves. Basket changes are measured by taking the basket count before play and reading only the
 * entries after it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MiniGameTests : GameTest
    {
        /// <summary>
        /// Calls a non-public instance method of MiniGameFish by name with one argument. This lets
        /// a test deliver a trigger or collision event without running a real physics step.
        /// </summary>
        private static void Physics(MiniGameFish fish, string message, object arg)
        {
            typeof(MiniGameFish).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fish, new[] { arg });
        }

        private static void ReadGuide()
        {
            PageGuide guide = Scenes.Find<PageGuide>("GuideLayer");
            // The null test also catches a destroyed page, because Unity's overloaded equality
            // treats destroyed objects as null.
            while (guide != null && guide.gameObject.activeInHierarchy)
            {
                guide.btnNext.onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
            }
        }

        // The aid sign clicked; the draw of the number of fish seeded: 3 fish, or 4 with item 6013.
        private void ClickAid()
        {
            PlayerHost.SetMouse(CatAnimatorCtrl.Instance.exclamation.transform.position);
            PlayerHost.MouseDown(0);
            PlayerHost.Step();
            // The seed is set after the press has been stepped and before the release, so the
            // frame run after MouseDown cannot use up the seeded values. The test can then assert
            // an exact fish count.
            UnityEngine.Random.InitState(43);
            PlayerHost.MouseUp(0);
            PlayerHost.Step(1f / 60f, 3);
        }

        // The aid sign shown at a throw, with the mini-game's guide read the first time.
        private GameObject WaitForAidSign()
        {
            // Closing tips keeps fish tip popups from opening during the wait. A cooldown of 1
            // lets the sign come up within the loop below.
            Main.model.settingModel.otherSetting.closeTips = true;
            Main.model.mapModel.curMapInfo.minigameCooldown = 1;
            GameObject sign = CatAnimatorCtrl.Instance.exclamation;
            // Runs at most 200 one-second clips and stops early once the sign is active. The
            // Assert after the loop fails the test if the sign never came up.
            for (int i = 0; i < 200 && !sign.activeSelf; i++)
            {
                clips.Run(1f);
            }
            Assert.True(sign.activeSelf);
            return sign;
        }

        // The mini-game started: the mouse held on the bar until the fish come out.
        private MiniGame StartMiniGame()
        {
            MiniGame game = Scenes.Find<MiniGame>("pageLayer");
            ReadGuide();
            // The test treats screen centre as the bar's position. The ten seconds of clips let
            // the fish appear before the caller counts them.
            PlayerHost.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            clips.Run(10f);
            return game;
        }

        [Fact]
        public void TheAidSignOpensTheMiniGameAndTheFishOnTheBarGoIntoTheBasket()
        {
            EnterGameAfterGuide();
            GameObject sign = WaitForAidSign();
            // The first sign also brings up the mini-game guide, which has to be read before the
            // sign is clicked.
            Assert.NotNull(Scenes.Find<PageGuide>("GuideLayer"));
            ReadGuide();
            Assert.True(Main.model.guideModel.IsCompletedGuid(9803));

            ClickAid();
            Assert.False(sign.activeSelf);
            MiniGame game = StartMiniGame();
            Assert.True(Main.model.guideModel.IsCompletedGuid(9805));
            MiniGameFish[] fishes = game.fishesContainer.GetComponentsInChildren<MiniGameFish>();
            // With seed 43 and no item 6013 held, three fish come out.
            Assert.Equal(3, fishes.Length);
            int basket = Main.model.backPackModel.fishBasket.Count;

            // Every fish except the last touches the bar trigger and counts as caught. The last
            // one collides with a new GameObject named FailLine, which ends the round.
            for (int i = 0; i < fishes.Length - 1; i++)
            {
                Physics(fishes[i], "OnTriggerEnter2D", game.slideBarTrigger);
            }
            Physics(fishes[fishes.Length - 1], "OnCollisionEnter2D", new Collision2D { gameObject = new GameObject("FailLine") });
            Assert.True(game.result.gameObject.activeSelf);
            // The result is language entry L_991104 formatted with the catch count, here 3 - 1 =
            // 2.
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_991104", fishes.Length - 1), game.result.text);

            // Five seconds let the page close and the catch move into the basket. Only the entries
            // after the earlier count are compared, so the two caught fish must show up as two
            // non-trash entries.
            clips.Run(5f);
            Assert.Null(Scenes.Find<MiniGame>("pageLayer"));
            List<FishInfo> caught = Main.model.backPackModel.fishBasket.Skip(basket).ToList();
            Assert.Equal(fishes.Length - 1, caught.Count);
            Assert.All(caught, f => Assert.False(f.isTrash));
            Assert.Contains("CatLiftSuccessMultiple", CatAnimatorCtrl.Instance.anim.triggers);
            Assert.False(Main.model.mapModel.curMapInfo.minigameShow);
        }

        // Entered with the mini-game's guides read, the UI canvas there, and these items held.
        private void EnterWithItems(params int[] items)
        {
            EnterGameAfterGuide();
            Main.model.guideModel.completedGuides.AddRange(new[] { 9803, 9805 });
            foreach (int id in items)
            {
                Main.model.backPackModel.propHold[id] = 1;
            }
        }

        /// <summary>
        /// Every fish still in the container collides with a fresh FailLine object, so the whole
        /// round counts as missed.
        /// </summary>
        private static void MissAll(MiniGame game)
        {
            foreach (MiniGameFish fish in game.fishesContainer.GetComponentsInChildren<MiniGameFish>())
            {
                Physics(fish, "OnCollisionEnter2D", new Collision2D { gameObject = new GameObject("FailLine") });
            }
        }

        [Fact]
        public void With6013MoreFishWith6023AMissIsForgivenAndNoFishGivesTrash()
        {
            // With 6013 the draw gives four fish, and with 6023 the first all-miss round leaves
            // the result hidden. The second all-miss round ends the game with 0 caught.
            EnterWithItems(6013, 6023);
            WaitForAidSign();
            ClickAid();
            MiniGame game = StartMiniGame();
            Assert.Equal(4, game.fishesContainer.GetComponentsInChildren<MiniGameFish>().Length);
            int basket = Main.model.backPackModel.fishBasket.Count;

            MissAll(game);
            Assert.False(game.result.gameObject.activeSelf);
            MissAll(game);
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_991104", 0), game.result.text);

            clips.Run(5f);
            // A round with nothing caught still adds exactly one basket entry, marked as trash,
            // and the cat plays CatLiftFail.
            FishInfo trash = Assert.Single(Main.model.backPackModel.fishBasket.Skip(basket));
            Assert.True(trash.isTrash);
            Assert.Contains("CatLiftFail", CatAnimatorCtrl.Instance.anim.triggers);
        }

        [Fact]
        public void With6025AMiniGameLeftUnplayedIsStoredAndShownAgainAfterTheNext()
        {
            EnterWithItems(6025);
            MapInfo map = Main.model.mapModel.curMapInfo;
            GameObject sign = WaitForAidSign();
            // A remaining time of 1 followed by three seconds makes the unplayed sign time out.
            // With 6025 held, the game is stored (count 1) and is not shown.
            map.minigameRemainTime = 1;
            clips.Run(3f);
            Assert.False(sign.activeSelf);
            Assert.False(map.minigameShow);
            Assert.Equal(1, map.minigameStored);

            // The stored game brings the sign up again. Once it has been played out, the stored
            // count is back to 0 and a new timer has started.
            WaitForAidSign();
            ClickAid();
            MissAll(StartMiniGame());
            MissAll(Scenes.Find<MiniGame>("pageLayer"));
            clips.Run(5f);
            Assert.Equal(0, map.minigameStored);
            Assert.True(map.minigameShow);
            // About five seconds have passed since the new timer started. For that reason the
            // remaining time is checked to lie between MINIGAME_DURATION - 5 and
            // MINIGAME_DURATION.
            Assert.InRange(map.minigameRemainTime, Consts.Instance().MINIGAME_DURATION - 5, Consts.Instance().MINIGAME_DURATION);
        }
    }
}
