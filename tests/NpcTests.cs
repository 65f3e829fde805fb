/*
 * Tests NPC visits, dialogs, daily and special tasks, and the campsite merchant against the
 * running game. Tests move time forward with PlayerHost.Run and clips, click screen points, and
 * find popups under lowTipLayer or pageLayer. A click at (10, 0) opens NPC 802's dialog. The
 * NpcInfo flags canDialog and canShowTask decide whether a DialogBox or a DialogBoxChoice comes
 * up. To reach a state quickly, tests write NpcInfo, MapInfo, basket and BusinessmanInfo fields in
 * Main.model directly, then read the results back from the same objects. Random outcomes are
 * pinned by reseeding Unity's generator before each dialog click, with seeds picked by FirstSeed.
 */
using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // NPCs and the merchant: visits, dialogs, tasks and rewards.
    public class NpcTests : GameTest
    {
        private static readonly Vector3 merchantAt = new Vector3(50, -100, 0);    // the example campsite's merchant

        [Fact]
        public void NpcsArriveLeaveAndTheSecondUnlocksAfterEnoughFish()
        {
            EnterGameAfterGuide();
            MapInfo map = Main.model.mapModel.curMapInfo;
            NpcInfo first = map.unlockNpc[802];
            // The NPC object starts inactive and is switched on by its first arrival.
            GameObject npc = Npc("802");
            Assert.False(npc.activeSelf);

            // The test expects 121 one-second steps to bring the first arrival. The leave timer is
            // in milliseconds and starts within two seconds below NPC_LEAVE_TIME * 1000. With
            // NPC_LEAVE_TIME at 1200, for example, it lies in 1198000..1200000.
            PlayerHost.Run(121f, 1f);
            Assert.True(npc.activeSelf);
            Assert.True(first.isShowing);
            Assert.Equal(1, first.arrivalNum);
            Assert.InRange(first.remainLeaveTime, Consts.NPC_LEAVE_TIME * 1000 - 2000, Consts.NPC_LEAVE_TIME * 1000);

            PlayerHost.Run(Consts.NPC_LEAVE_TIME, 1f);
            clips.Drive();
            Assert.False(npc.activeSelf);
            // Once the NPC has left, a click where it stood opens no dialog.
            Click(new Vector3(10, 0, 0));
            Assert.False(Main.popMgr.IsTipOpen(Main.prefabPaths.DialogBox));
            Assert.False(first.isShowing);
            // Leaving sets a refresh countdown in milliseconds, at most NPC_ARRIVAL_MAX_TIME *
            // 1000.
            Assert.InRange(first.remainRefreshTime, 1, Consts.NPC_ARRIVAL_MAX_TIME * 1000);

            // Guide 9803 is marked read so its guide does not open during the loop. The total is
            // set one short of UNLOCK_NPC_FISH_NUMBER, so a single catch unlocks NPC 804.
            Main.model.guideModel.completedGuides.Add(9803);
            map.totalFishesCaught = Consts.Instance().UNLOCK_NPC_FISH_NUMBER - 1;
            Assert.False(map.unlockNpc.ContainsKey(804));
            // Runs at most 600 one-second clips and stops as soon as one more fish has been
            // counted.
            for (int i = 0; i < 600 && map.totalFishesCaught < Consts.Instance().UNLOCK_NPC_FISH_NUMBER; i++)
            {
                clips.Run(1f);
            }
            Assert.True(map.unlockNpc.ContainsKey(804));
            // The newly unlocked NPC also arrives within 121 seconds.
            PlayerHost.Run(121f, 1f);
            Assert.True(Npc("804").activeSelf);
        }

        [Fact]
        public void AnNpcUnlockedWhileItIsThereArrivesNoSecondTime()
        {
            EnterGameAfterGuide();
            NpcInfo first = Main.model.mapModel.curMapInfo.unlockNpc[802];
            PlayerHost.Run(121f, 1f);
            Assert.Equal(1, first.arrivalNum);
            long leave = first.remainLeaveTime;

            // Sends OnNpcUnlock with 8021 while 802 is already on screen.
            Main.evtMgr.Send(Framework.EventType.OnNpcUnlock, 8021);
            Assert.True(Npc("802").activeSelf);
            PlayerHost.Run(3f, 1f);
            Assert.Equal(1, first.arrivalNum);
            Assert.True(first.isShowing);
            // The leave timer keeps counting down and is not reset. Three seconds later it is 2000
            // to 4000 ms below the earlier value, so from 1199000 it would lie in
            // 1195000..1197000.
            Assert.InRange(first.remainLeaveTime, leave - 4000, leave - 2000);
        }

        [Fact]
        public void ClickingAnNpcTypesItsDialogPageByPageAndGivesTheGift()
        {
            EnterGameAfterGuide();
            PlayerHost.Run(121f, 1f);
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            // Setting gift makes this dialog hand over item 6031 when it ends.
            otto.gift = 6031;

            Click(new Vector3(10, 0, 0));
            DialogBox box = Tip<DialogBox>();
            string first = Main.config.Fg_language.GetLanguageText("L_8020000_1");
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_802"), box.targetName.text);
            // Right after opening, only a prefix of the first page has been typed.
            Assert.True(box.text.text.Length < first.Length && first.StartsWith(box.text.text));
            // Three seconds in 0.02 s steps finish typing, and the sign shows that the page is
            // complete.
            PlayerHost.Run(3f, 0.02f);
            Assert.Equal(first, box.text.text);
            Assert.True(box.sign.activeSelf);

            Button next = box.GetComponent<Button>();
            // The full second page is shown after two clicks 0.02 s apart, with no typing time run
            // between them.
            next.onClick.Invoke();
            PlayerHost.Step(0.02f);
            next.onClick.Invoke();
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_8020000_2"), box.text.text);
            // The click on the last page closes the box and delivers the gift. The gift field is
            // then reset to 0 and favorability reaches 1.
            next.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);

            Assert.Equal(1, Main.model.backPackModel.propHold[6031]);
            Assert.Equal(0, otto.gift);
            Assert.Equal(1, otto.favorabilityLevel);
            Assert.False(box.gameObject.activeSelf);
            AwardAni award = Tip<AwardAni>();
            // The award tip shows an empty number text and is gone within 4.5 seconds.
            Assert.Equal("", award.number.text);
            PlayerHost.Run(4.5f, 0.5f);
            Assert.False(award.gameObject.activeSelf);
        }

        [Fact]
        public void ADailyTaskIsAcceptedThenHandedInWithTheFishThatFit()
        {
            EnterGameAfterGuide();
            PlayerHost.Run(121f, 1f);
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            // With canDialog off and canShowTask on, the click opens the task choice box rather
            // than the chat dialog.
            otto.canDialog = false;
            otto.canShowTask = true;

            Click(new Vector3(10, 0, 0));
            DialogBoxChoice choice = Tip<DialogBoxChoice>();
            PlayerHost.Run(2f, 0.02f);
            choice.btnNext.onClick.Invoke();
            PlayerHost.Run(2f, 0.02f);
            // The offer text is captured before accepting, because accepting replaces it with the
            // reply L_8000022_1.
            string offer = choice.dialogText.text;
            Assert.Equal(Text("L_991001"), choice.btnSubmit.GetComponent<Text>().text);
            choice.btnSubmit.onClick.Invoke();
            // After accepting, curDailyTask holds the task id. The offer is that task's
            // inquiry_text, filled with the translated text of its first parameter.
            Fg_task task = Main.config.Fg_task.GetValue(otto.curDailyTask);
            string wanted = Main.config.Fg_language.GetLanguageText(task.inquiry_text, new[] { Text(task.inquiry_text_param[0]) });
            Assert.Equal(wanted, offer);
            PlayerHost.Run(2f, 0.02f);
            Assert.Equal(Text("L_8000022_1"), choice.dialogText.text);
            choice.btnNext.onClick.Invoke();
            PlayerHost.Step();
            Assert.False(choice.gameObject.activeSelf);
            Assert.True(otto.canShowTask);

            List<FishInfo> basket = Main.model.backPackModel.fishBasket;
            // The basket is rebuilt with fish 10102, which does not fit, plus require_number fish
            // of the first required kind. Those fish use weight[1], the weight that passes the
            // quality check in the quality test below. price adds up their sale prices, which is
            // the coin gain expected from handing them in.
            basket.Clear();
            basket.Add(new FishInfo(Main.config.Fg_fish.GetValue(10102), 1f, FishVersion.Normal));
            Fg_fish fit = Main.config.Fg_fish.GetValue(task.requirements[0]);
            int price = 0;
            for (int i = 0; i < task.require_number; i++)
            {
                basket.Add(new FishInfo(fit, fit.weight[1], FishVersion.Normal));
                price += basket[basket.Count - 1].price;
            }
            long coins = Main.model.backPackModel.goldCoin;
            Click(new Vector3(10, 0, 0));
            PlayerHost.Run(3f, 0.02f);
            // With a task accepted, the submit button reads L_991002 instead of L_991001.
            Assert.Equal(Text("L_991002"), choice.btnSubmit.GetComponent<Text>().text);
            choice.btnSubmit.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);

            PageCommit page = Scenes.Find<PageCommit>("pageLayer");
            Assert.Equal(wanted, page.tips.text);
            // Submit stays disabled until enough fitting fish have been picked.
            Assert.False(page.btnSubmit.interactable);
            List<Transform> rows = Rows(page.svl);
            // Rows counts only shown entries: one per fitting fish, each with its task mark, and
            // then the unfitting one last without a mark.
            Assert.Equal(task.require_number + 1, rows.Count);
            for (int i = 0; i < task.require_number; i++)
            {
                Assert.True(rows[i].Find("task").gameObject.activeSelf);
                rows[i].GetComponent<Button>().onClick.Invoke();
            }
            Assert.False(rows[task.require_number].Find("task").gameObject.activeSelf);
            Assert.True(page.btnSubmit.interactable);
            page.btnSubmit.onClick.Invoke();
            PlayerHost.Run(2f, 0.02f);

            // Handing in clears the daily task and sets favorability to the task's value. It also
            // gives items[0] as an id and count pair, removes the handed fish so only 10102 is
            // left, and pays their price.
            Assert.Equal(0, otto.curDailyTask);
            Assert.Equal(task.favorability, otto.favorabilityLevel);
            Assert.Equal(task.items[0][1], Main.model.backPackModel.propHold[task.items[0][0]]);
            Assert.Single(basket);
            Assert.Equal(coins + price, Main.model.backPackModel.goldCoin);
            Assert.Equal(Text("L_8000025_1"), choice.dialogText.text);
            Assert.NotNull(Tip<AwardAni>());
            Assert.Null(Scenes.Find<PageCommit>("pageLayer"));
        }

        [Fact]
        public void DialogGiftsAreItemsCatOrTankDecorationsOrByChanceADailyGiftAndFavourUnlocksTheSpecialTask()
        {
            EnterGameAfterGuide();
            MapInfo map = Main.model.mapModel.curMapInfo;
            NpcInfo otto = map.unlockNpc[802];
            // The chance being tested is 0.24 + 0.06 * level, which is 0.30 at level 1. lucky is
            // the first System.Random seed whose first NextDouble is below that bar, and unlucky
            // is the first seed at or above it.
            int lucky = FirstSeed(v => v < 0.24 + 0.06 * otto.level);
            int unlucky = FirstSeed(v => v >= 0.24 + 0.06 * otto.level);

            // Gift 7150 goes to cat decorations and 7209 to the tank's wall decorations. Two talks
            // leave favorability at 2 and no special task.
            Talk(otto, 7150, 0);
            Assert.Contains(7150, Main.model.backPackModel.catDecHold);
            Talk(otto, 7209, 0);
            Assert.Contains(7209, Main.model.backPackModel.tankDecHold.wallHold);
            Assert.Equal(2, otto.favorabilityLevel);
            Assert.Equal(0, otto.specialTask);

            // With gift 0 and a seed under the bar, the talk draws a prop from row 8021's
            // daily_gift list. It also sets the special task, that task's proposed dialog, and its
            // required fish in map.taskFishs.
            Talk(otto, 0, lucky);
            Fg_friends row = Main.config.Fg_friends.GetValue(8021);
            Assert.Contains(row.daily_gift, id => Main.model.backPackModel.propHold.ContainsKey(id));
            Assert.Equal(row.special_task, otto.specialTask);
            Assert.Equal(Main.config.Fg_task.GetValue(row.special_task).proposed_dialog, otto.specialDialog);
            Assert.Equal(Main.config.Fg_task.GetValue(row.special_task).requirements, map.taskFishs);

            // An unlucky seed adds no new prop kind. After four talks favorability is 3 and level
            // is 1.
            int props = Main.model.backPackModel.propHold.Count;
            Talk(otto, 0, unlucky);
            Assert.Equal(props, Main.model.backPackModel.propHold.Count);
            Assert.Equal(3, otto.favorabilityLevel);
            Assert.Equal(1, otto.level);
        }

        [Fact]
        public void ASpecialTasksItemJoinsTheSpotsPoolAndItsCatchMarksTheTaskDoneThenHandingItInLevelsUp()
        {
            EnterGameAfterGuide();
            MapInfo map = Main.model.mapModel.curMapInfo;
            NpcInfo otto = map.unlockNpc[802];
            // Upgrade, then favorability raised to condition, then UnlockUpgradeTask, puts the
            // special task's first required item into the map's taskFishs pool.
            otto.Upgrade();
            otto.favorabilityLevel = otto.condition;
            otto.UnlockUpgradeTask();
            Fg_task task = Main.config.Fg_task.GetValue(otto.specialTask);
            int item = task.requirements[0];
            Assert.Contains(item, map.taskFishs);
            PlayerHost.Run(121f, 1f);
            // specialDialog and canDialog are cleared so the chat sign depends only on the task.
            // With an empty basket, CheckNpcTask leaves the sign off.
            otto.specialDialog = 0;
            otto.canDialog = false;
            Transform sign = Npc("802").transform.Find("ChatSign");
            List<FishInfo> basket = Main.model.backPackModel.fishBasket;
            basket.Clear();
            map.CheckNpcTask();
            Assert.False(sign.gameObject.activeSelf);
            // Bait 3002 is given and selected, tips are closed and guide 9803 is marked read, so
            // the long fishing loop needs no input.
            Main.model.backPackModel.AddBait(3002, 500);
            Main.model.playerModel.baitId = 3002;
            Main.model.settingModel.otherSetting.closeTips = true;
            Main.model.guideModel.completedGuides.Add(9803);

            // Fishes for at most 3000 seconds, until catching the item removes it from taskFishs.
            // Before each second every other fish is removed, so the basket holds only that item.
            for (int i = 0; i < 3000 && map.taskFishs.Contains(item); i++)
            {
                basket.RemoveAll(f => f.fishCfgId != item);
                clips.Run(1f);
            }
            Assert.DoesNotContain(item, map.taskFishs);
            Assert.True(sign.gameObject.activeSelf);

            // Fish 10101 does not fit. The commit page lists one row, and 10101 is the fish left
            // in the basket afterwards.
            basket.Add(new FishInfo(Main.config.Fg_fish.GetValue(10101), 1f, FishVersion.Normal));
            Click(new Vector3(10, 0, 0));
            DialogBoxChoice choice = Tip<DialogBoxChoice>();
            PlayerHost.Run(3f, 0.02f);
            Assert.Equal(Text("L_8000034_1"), choice.dialogText.text);
            choice.btnSubmit.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            PageCommit page = Scenes.Find<PageCommit>("pageLayer");
            List<Transform> rows = Rows(page.svl);
            Assert.Single(rows);
            rows[0].GetComponent<Button>().onClick.Invoke();
            page.btnSubmit.onClick.Invoke();
            PlayerHost.Run(2f, 0.02f);

            // Handing in takes the level to 3, resets specialTask and favorability to 0, and loads
            // row 8023's special_dialog.
            Assert.Equal(3, otto.level);
            Assert.Equal(0, otto.specialTask);
            Assert.Equal(0, otto.favorabilityLevel);
            Assert.Equal(Main.config.Fg_friends.GetValue(8023).special_dialog, otto.specialDialog);
            Assert.DoesNotContain(basket, f => f.fishCfgId == item);
            Assert.Single(basket);
            Assert.Equal(Text("L_8000035_1"), choice.dialogText.text);
        }

        [Fact]
        public void OnlyFishOfTheAskedQualityFitAndHandingInOthersGivesOneOfTheRewardAndAPoint()
        {
            EnterGameAfterGuide();
            PlayerHost.Run(121f, 1f);
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            // ReceivingDailyTask sets task 802102 directly, without any dialog.
            otto.ReceivingDailyTask(802102);
            Fg_task task = Main.config.Fg_task.GetValue(802102);
            Fg_fish catfish = Main.config.Fg_fish.GetValue(task.requirements[0]);
            List<FishInfo> basket = Main.model.backPackModel.fishBasket;
            basket.Clear();
            // A catfish at weight[0] scores above require_quality and does not meet the task. One
            // at weight[1] does meet it.
            basket.Add(new FishInfo(catfish, catfish.weight[0], FishVersion.Normal));
            Assert.True((int)Common.Instance().GetFishScore(basket[0]) > task.require_quality);
            Assert.False(otto.IsMeetTheTaskConditions(task));
            basket.Add(new FishInfo(catfish, catfish.weight[1], FishVersion.Normal));
            Assert.True(otto.IsMeetTheTaskConditions(task));
            // The fitting fish is removed again, so only the one that does not fit is handed in.
            basket.RemoveAt(1);

            otto.canDialog = false;
            otto.canShowTask = true;
            Click(new Vector3(10, 0, 0));
            DialogBoxChoice choice = Tip<DialogBoxChoice>();
            PlayerHost.Run(3f, 0.02f);
            // Submit opens the commit page. The page is closed and submit pressed again, so it has
            // to open afresh.
            choice.btnSubmit.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Close(Scenes.Find<PageCommit>("pageLayer"));
            choice.btnSubmit.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            PageCommit page = Scenes.Find<PageCommit>("pageLayer");
            List<Transform> rows = Rows(page.svl);
            // The unfit fish has no task mark but can still be picked and handed in. The test
            // expects one reward item and one favorability point in return.
            Assert.False(rows[0].Find("task").gameObject.activeSelf);
            rows[0].GetComponent<Button>().onClick.Invoke();
            page.btnSubmit.onClick.Invoke();
            PlayerHost.Run(2f, 0.02f);

            Assert.Equal(1, otto.favorabilityLevel);
            Assert.Equal(1, Main.model.backPackModel.propHold[task.items[0][0]]);
            Assert.Empty(basket);
            Assert.Equal(0, otto.curDailyTask);
            Assert.Equal(Text("L_8000027_1"), choice.dialogText.text);
        }

        [Fact]
        public void DecliningASpecialTaskWithNoDailyTaskShowsTheCancelDialogAndKeepsTheVisits()
        {
            EnterGameAfterGuide();
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            otto.Upgrade();
            otto.favorabilityLevel = otto.condition;
            otto.UnlockUpgradeTask();
            // specialDialog is cleared and arrivalNum set to 2 before the choice box opens.
            // Declining with btnNotSubmit must leave arrivalNum unchanged.
            otto.specialDialog = 0;
            otto.arrivalNum = 2;
            Main.popMgr.OpenTip(Main.prefabPaths.DialogBoxChoice, otto, Vector2.zero);
            PlayerHost.Run(3f, 0.02f);
            DialogBoxChoice choice = Tip<DialogBoxChoice>();
            choice.btnNotSubmit.onClick.Invoke();
            PlayerHost.Run(2f, 0.02f);
            Assert.Equal(Text("L_8000036_1"), choice.dialogText.text);
            Assert.Equal(2, otto.arrivalNum);
        }

        [Fact]
        public void TappingAFishMoreThanTheTaskNeedsLeavesOnlyThatFishMarked()
        {
            EnterGameAfterGuide();
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            otto.ReceivingDailyTask(802101);
            Fg_fish fit = Main.config.Fg_fish.GetValue(10101);
            List<FishInfo> basket = Main.model.backPackModel.fishBasket;
            basket.Clear();
            // Three fitting fish are listed for task 802101. Tapping every row in order leaves
            // only the last one selected and submit disabled.
            for (int i = 0; i < 3; i++)
            {
                basket.Add(new FishInfo(fit, fit.weight[1], FishVersion.Normal));
            }
            Main.popMgr.OpenPopup(Main.prefabPaths.PageCommit, otto);
            PlayerHost.Step(1f / 60f, 3);
            PageCommit page = Scenes.Find<PageCommit>("pageLayer");
            List<Transform> rows = Rows(page.svl);
            Assert.Equal(3, rows.Count);
            foreach (Transform row in rows)
            {
                row.GetComponent<Button>().onClick.Invoke();
            }
            Assert.False(rows[0].Find("select").gameObject.activeSelf);
            Assert.False(rows[1].Find("select").gameObject.activeSelf);
            Assert.True(rows[2].Find("select").gameObject.activeSelf);
            Assert.False(page.btnSubmit.interactable);
        }

        [Fact]
        public void TheMerchantTellsHisStoryAndLevelsUpFromCoinsOnceTheCatalogueAllows()
        {
            Campsite campsite = EnterCampsite();
            BusinessmanInfo merchant = Main.model.backPackModel.businessmanInfo;
            // The chat sign is up while his first story is waiting. Reading its three pages sets
            // specialDialogFinished and clears specialDialog.
            Assert.True(campsite.chatSign.activeSelf);

            Click(merchantAt);
            PlayerHost.Run(1f);
            Assert.False(campsite.chatSign.activeSelf);
            Read(Tip<DialogBox>(), "L_8010090_1", "L_8010090_2", "L_8010090_3");
            Assert.True(merchant.specialDialogFinished);
            Assert.Equal(0, merchant.specialDialog);

            // Coins count as merchant favorability, so 600 coins give 600, but his level stays 0
            // while spot 2001 is incomplete.
            Main.model.backPackModel.AddCoin(600);
            Assert.Equal(600, merchant.favorabilityLevel);
            Assert.Equal(0, merchant.level);
            Assert.Equal(3, Main.model.backPackModel.GetCurrentRandomDecor().Count);

            // Once spot 2001 is complete, 10 more coins raise him to level 1. Favorability 610
            // drops to 110, so 500 went into the level. The level-up adds a new story, shows the
            // effect and sign, and raises the random decor offer from 3 to 4.
            CompleteSpot(2001);
            Main.model.backPackModel.AddCoin(10);
            Assert.Equal(1, merchant.level);
            Assert.Equal(110, merchant.favorabilityLevel);
            Assert.Equal(8010001, merchant.specialDialog);
            Assert.True(campsite.levelUpFx.activeSelf);
            Assert.True(campsite.chatSign.activeSelf);
            Assert.Equal(4, Main.model.backPackModel.GetCurrentRandomDecor().Count);

            Click(merchantAt);
            PlayerHost.Run(1f);
            Read(Tip<DialogBox>(), "L_8010001_1", "L_8010001_2");
            Assert.True(merchant.specialDialogFinished);
        }

        [Fact]
        public void TheMerchantsRewardsAndSideStoryAreToldAtTheCampsiteWithTheirGifts()
        {
            EnterCampsite();
            BusinessmanInfo merchant = Main.model.backPackModel.businessmanInfo;
            merchant.specialDialog = 0;

            // CheckReward queues nothing for 2000 or 1000 before their conditions are met. For
            // 2001 with the spot complete it queues 2001. A click then pays it out: the page names
            // the spot through L_2001, sand decoration 7808 is given and gift is reset. A second
            // CheckReward(2001) queues nothing.
            merchant.CheckReward(2000);
            merchant.CheckReward(1000);
            Assert.Equal(0, merchant.rewardToBeCollected);
            CompleteSpot(2001);
            merchant.CheckReward(2001);
            Assert.Equal(2001, merchant.rewardToBeCollected);
            Click(merchantAt);
            PlayerHost.Run(1f);
            Assert.Equal(0, merchant.rewardToBeCollected);
            Read(Tip<DialogBox>(), Main.config.Fg_language.GetLanguageText("L_8010082_1", Text("L_2001")));
            Assert.Contains(7808, Main.model.backPackModel.tankDecHold.sandHold);
            Assert.Equal(0, merchant.gift);
            Assert.NotNull(Tip<AwardAni>());
            merchant.CheckReward(2001);
            Assert.Equal(0, merchant.rewardToBeCollected);

            // Recording every fish id from 13000 to 16999 in the collection meets reward 1000,
            // which gives cat decoration 7040.
            foreach (Fg_fish fish in Main.config.Fg_fish.list)
            {
                if (fish.id >= 13000 && fish.id < 17000)
                {
                    Main.model.playerModel.collection[fish.id] = new FishCataLogInfo(false, fish.weight[1]);
                }
            }
            merchant.CheckReward(1000);
            Click(merchantAt);
            PlayerHost.Run(1f);
            Read(Tip<DialogBox>(), "L_8010085_1");
            Assert.Contains(7040, Main.model.backPackModel.catDecHold);

            // With no reward or story waiting, the click gives the status dialog. Its pages give
            // completion as two-decimal percentages and trade as coins against the next level's
            // 500.
            Click(merchantAt);
            PlayerHost.Run(1f);
            Read(Tip<DialogBox>(), "L_8010070_1", "Willow Pond completion: 100.00% of 25.00%. All spots: 20.71% of 5.00%.", "Trade so far: 0 of 500 coins.");

            // Side story 8011191 is queued for 2006 and, once read, is not queued again by the
            // same call.
            merchant.CheckSideStoryDialog(2006);
            Assert.Equal(8011191, merchant.sideStoryDialog);
            Click(merchantAt);
            PlayerHost.Run(1f);
            Read(Tip<DialogBox>(), "L_8011191_1", "L_8011191_2");
            merchant.CheckSideStoryDialog(2006);
            Assert.Equal(0, merchant.sideStoryDialog);
        }

        [Fact]
        public void TheMerchantChattersByHimselfEveryThirtySecondsAfterHisFirstStory()
        {
            EnterCampsite();
            // No chatter appears for 40 seconds, because his first story is still waiting.
            PlayerHost.Run(40f, 0.5f);
            Assert.Null(Tip<DialogBox>());

            Main.model.backPackModel.businessmanInfo.specialDialog = 0;
            // Once specialDialog is cleared, 30 seconds in 0.05 s steps bring up a chatter box. It
            // cannot be clicked, shows one of three lines, and hides within ten seconds.
            PlayerHost.Run(30f, 0.05f);
            DialogBox box = Tip<DialogBox>();
            Assert.False(box.GetComponent<Button>().enabled);
            Assert.Contains(box.text.text, new[] { Text("L_8010050_1"), Text("L_8010051_1"), Text("L_8010052_1") });
            PlayerHost.Run(10f, 0.5f);
            Assert.False(box.gameObject.activeSelf);
        }

        // A dialog opened as a click in the spot opens it, read to its last page under that random seed.
        private static void Talk(NpcInfo npc, int gift, int seed)
        {
            npc.gift = gift;
            Main.popMgr.OpenTip(Main.prefabPaths.DialogBox, npc, Vector2.zero);
            PlayerHost.Step(1f / 60f, 2);
            DialogBox box = Tip<DialogBox>();
            // Each round runs three seconds so the page finishes typing, then reseeds and clicks.
            // Reseeding before every click means that whichever click makes the random draw uses
            // the given seed.
            while (box.gameObject.activeSelf)
            {
                PlayerHost.Run(3f, 0.05f);
                Random.InitState(seed);
                box.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Returns the smallest non-negative seed whose first System.Random.NextDouble satisfies
        /// fits.
        /// </summary>
        private static int FirstSeed(System.Func<double, bool> fits)
        {
            int seed = 0;
            while (!fits(new System.Random(seed).NextDouble()))
            {
                seed++;
            }
            return seed;
        }

        // Every fish of the spot caught with its three goals met.
        private static void CompleteSpot(int spot)
        {
            foreach (Fg_fish fish in Main.config.Fg_fish.list)
            {
                // Only fish of that spot with ids below 13000 are recorded.
                if (fish.spot == spot && fish.id < 13000)
                {
                    FishCataLogInfo info = new FishCataLogInfo(false, fish.weight[1]);
                    info.goalsCompleted.UnionWith(new[] { FishGoals.GlitterUnlocked, FishGoals.NumReached, FishGoals.WeightReached });
                    Main.model.playerModel.collection[fish.id] = info;
                }
            }
        }

        // Types each page out, checks it and clicks on; the last click closes the box.
        private static void Read(DialogBox box, params string[] pages)
        {
            foreach (string page in pages)
            {
                PlayerHost.Run(4f, 0.02f);
                // A page that starts with L_ is a language key and is translated first. Any other
                // string is compared exactly as written.
                Assert.Equal(page.StartsWith("L_") ? Text(page) : page, box.text.text);
                box.GetComponent<Button>().onClick.Invoke();
            }
            // Three frames after the last click let the box close.
            PlayerHost.Step(1f / 60f, 3);
            Assert.False(box.gameObject.activeSelf);
        }

        // The campsite entered as the HUD's campsite button does, its guide already read.
        private Campsite EnterCampsite()
        {
            EnterGameAfterGuide();
            Main.model.guideModel.completedGuides.Add(9802);
            // Sets the flag and sends the event, then runs two frames so the campsite is built
            // before its component is read.
            HUD.isInCampsite = true;
            Main.evtMgr.Send(Framework.EventType.OnShowCampsite);
            PlayerHost.Step(1f / 60f, 2);
            return Scenes.game.campsite.GetComponent<Campsite>();
        }

        private static string Text(string key)
        {
            return Main.config.Fg_language.GetLanguageText(key);
        }

        /// <summary>
        /// Inactive children of the ScrollRect content are skipped, so counts and indices cover
        /// only shown rows.
        /// </summary>
        private static List<Transform> Rows(ScrollViewList list)
        {
            List<Transform> rows = new List<Transform>();
            foreach (Transform row in list.GetComponent<ScrollRect>().content)
            {
                if (row.gameObject.activeSelf)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Moves, presses and releases in separate frames, then runs three frames so any popup the
        /// click opens is present.
        /// </summary>
        private static void Click(Vector3 position)
        {
            PlayerHost.SetMouse(position);
            PlayerHost.Step();
            PlayerHost.MouseDown(0);
            PlayerHost.Step();
            PlayerHost.MouseUp(0);
            PlayerHost.Step(1f / 60f, 3);
        }

        /// <summary>
        /// Returns the first T under lowTipLayer; tests expect null when none is open.
        /// </summary>
        private static T Tip<T>() where T : Component
        {
            return Scenes.Find<T>("lowTipLayer");
        }

        /// <summary>
        /// Transform.Find also finds inactive children, so this works before an NPC has arrived or
        /// after it has left.
        /// </summary>
        private static GameObject Npc(string id)
        {
            return Scenes.game.spotContent.GetChild(0).Find("Npcs/" + id).gameObject;
        }
    }
}
