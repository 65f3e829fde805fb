/*
 * Checks Common's rules against the loaded config and the save folder: the grade a weight earns
 * within a fish's range and the coins each grade and version pay, the tank bonus from decorations
 * and display fish, the catalogue completion rates with a DLC-gated treasure, and the trimming of
 * save backups. Each test calls StartTitle first so config and model are loaded, then sets model
 * fields directly and calls Common.Instance() or Main.dataSave.
 */
using System.Collections.Generic;
using System.IO;
using Framework;
using Xunit;

namespace Tests
{
    // The rules of Common that the game rests on, and the save's backups.
    public class EconomyTests : GameTest
    {
        [Fact]
        public void GradeAndIncomeFollowTheWeightWithinTheFishsRange()
        {
            StartTitle();
            Fg_fish carp = Main.config.Fg_fish.GetValue(10101);   // weight 0.1..0.6, price 6
            Common common = Common.Instance();

            // The top of the range grades Rainbow, the bottom Plain, the midpoint 0.35 Silver, and
            // a weight past the top still grades Rainbow.
            Assert.Equal(FishScore.Rainbow, common.GetFishScore(0.6f, carp));
            Assert.Equal(FishScore.Plain, common.GetFishScore(0.1f, carp));
            Assert.Equal(FishScore.Silver, common.GetFishScore(0.35f, carp));
            Assert.Equal(FishScore.Rainbow, common.GetFishScore(5f, carp));

            // Plain pays the price, 6; Rainbow doubles it to 12, and the Glitter version doubles
            // that to 24.
            Assert.Equal(6, common.GetFishIncome(FishScore.Plain, carp, FishVersion.Normal));
            Assert.Equal(12, common.GetFishIncome(FishScore.Rainbow, carp, FishVersion.Normal));
            Assert.Equal(24, common.GetFishIncome(FishScore.Rainbow, carp, FishVersion.Glitter));
            FishInfo fish = new FishInfo(carp, 0.6f, FishVersion.Glitter);
            Assert.Equal(8, common.GetFishIncome(FishScore.Rainbow, fish));
        }

        [Fact]
        public void TankBonusCountsTreasuresAndDisplayFishUpToTheTankLevel()
        {
            StartTitle();
            BackPackModel backPack = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40502;       // display fish count up to 2
            backPack.incomeTank.tankDecItems = new List<TankDecItem> { new TankDecItem(17001, 0, 0), new TankDecItem(17001, 1, 0), new TankDecItem(7001, 0, 0), new TankDecItem(75001, 0, 0) };
            FishTankInfo display = new FishTankInfo();
            for (int i = 0; i < 3; i++)
            {
                display.fishInfos.Add(new FishInfo(Main.config.Fg_fish.GetValue(10101), 0.3f, FishVersion.Normal));
            }
            backPack.appreciateTanks.Add(display);

            // Two treasures at 2 each, plus the three display fish capped at the tank level's two:
            // 2 * 2 + 2 = 6.
            Assert.Equal(2 * 2 + 2, Common.Instance().GetFishAdd(out var kinds, out var adds, out int appreciate));
            Assert.Equal(2, kinds[17001]);
            Assert.Equal(0, adds[7001]);
            Assert.False(kinds.ContainsKey(75001));          // DLC ornaments count only when owned
            Assert.Equal(2, appreciate);
        }

        [Fact]
        public void CompletionRatesCountCaughtFishAndTheirGoals()
        {
            StartTitle();
            var collection = Main.model.playerModel.collection;
            Assert.Equal(0f, Common.Instance().GetSpotCompletionRate(2001));

            collection[10101] = new FishCataLogInfo(false, 0.3f);
            collection[10102] = null;                        // only revealed
            collection[17001] = new FishCataLogInfo(false, 0.3f);
            float spot = Common.Instance().GetSpotCompletionRate(2001);
            // Only the caught 10101 scores, one point of 24; the null 10102 and the treasure 17001
            // add nothing to the spot.
            Assert.Equal(1f / 24, spot, 3);                   // six fish, four points each
            Assert.True(Common.Instance().GetTreasuresCompletionRate() > 0f);
            Assert.Equal(0f, Common.Instance().GetMiracleCompletionRate());
            // The overall rate sits above zero but no higher than the spot's.
            Assert.InRange(Common.Instance().GetAllCompletionRate(), 0.001f, spot);

            // a DLC2 treasure counts only when DLC2 is owned
            collection.Remove(17001);
            collection[17006] = new FishCataLogInfo(true, 1f);
            Assert.Equal(0f, Common.Instance().GetTreasuresCompletionRate());
            // Adding DLC2's app id to the owned list counts only after LoadDLCCatalog runs again.
            Steamworks.SteamApps.ownedDlc.Add(DLCManager.DLC2_APP_ID);
            DLCManager.Instance().LoadDLCCatalog();
            Assert.True(Common.Instance().GetTreasuresCompletionRate() > 0f);
        }

        [Fact]
        public void BackupsKeepTheLatestTwenty()
        {
            StartTitle();
            string backups = saveFolder + Main.consts.BACKUPS_FILE;
            for (int i = 0; i < 20; i++)
            {
                // Twenty folders whose names sort from ...001000 to ...002900, the earliest first.
                Directory.CreateDirectory(backups + "/2026010100" + (10 + i) + "00");
            }
            // Saving into a twenty-first backup folder drops the earliest name, so twenty remain,
            // and the new save is written in.
            Main.dataSave.Save(new GuideData(), Main.consts.GUIDEDATA_FILE_NAME, true, backups + "/20261210120000");

            Assert.Equal(20, Directory.GetDirectories(backups).Length);
            Assert.False(Directory.Exists(backups + "/20260101001000"));
            Assert.True(File.Exists(backups + "/20261210120000" + Main.consts.GUIDEDATA_FILE_NAME));
        }
    }
}
