/*
 * Checks that play reaches Steam achievements and stats through SteamUserStats. After the guide,
 * the test fills the spot 2001 catalogue in the model, loads the basket with costly fish and
 * switches auto-sell on with one second left. It then runs clips until the catalogue achievement
 * appears, and the coins from the sale must be mirrored in STAT_GOLDCOIN.
 */
using System.Linq;
using Framework;
using Steamworks;
using Xunit;

namespace Tests
{
    public class AchievementTests : GameTest
    {
        /// <summary>
        /// GetAchievement's own return value is dropped; only the out flag is read, under the id
        /// with ACH_ put in front.
        /// </summary>
        static bool Achieved(string id)
        {
            SteamUserStats.GetAchievement("ACH_" + id, out bool achieved);
            return achieved;
        }

        [Fact]
        public void ACatchAndACoinTotalReachSteam()
        {
            EnterGameAfterGuide();
            Assert.True(Achieved("FIRST_ENTER_MAP_1"));
            foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
            {
                if (fishCfg.spot == 2001 && fishCfg.id < 13000)
                {
                    FishCataLogInfo info = new FishCataLogInfo(true, fishCfg.weight[1]);
                    info.goalsCompleted.Add(FishGoals.NumReached);
                    info.goalsCompleted.Add(FishGoals.WeightReached);
                    info.goalsCompleted.Add(FishGoals.GlitterUnlocked);
                    Main.model.playerModel.collection[fishCfg.id] = info;
                }
            }
            BackPackModel backPack = Main.model.backPackModel;
            Fg_fish dear = Main.config.Fg_fish.list.Find(f => f.id < 13000 && f.price >= 1000);
            // Adds the chosen fish until the basket holds at least one of it and all prices sum to
            // 10000 or more; with an empty basket and a price of 2500, four are added.
            while (backPack.fishBasket.TrueForAll(f => f.fishCfgId != dear.id) || backPack.fishBasket.ConvertAll(f => f.price).Sum() < 10000)
            {
                backPack.fishBasket.Add(new FishInfo(dear, dear.weight[1], FishVersion.Normal));
            }
            backPack.autoSellingSetting.isOn = true;
            backPack.autoSellingSetting.remainSeconds = 1;
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOn);
            // The catalogue was filled by writing the model directly, so its achievement is not
            // expected yet.
            Assert.False(Achieved("CATALOG_COMPLETE_2001"));

            // Runs up to 60 rounds of clips.Run(10) and stops after the first round in which the
            // achievement is set.
            for (int i = 0; i < 60 && !Achieved("CATALOG_COMPLETE_2001"); i++)
            {
                clips.Run(10);
            }
            Assert.True(Achieved("CATALOG_COMPLETE_2001"));
            Assert.True(backPack.allGoldCoin >= 10000);
            Assert.Equal(backPack.allGoldCoin, SteamUserStats.intStats["STAT_GOLDCOIN"]);
            Assert.True(Achieved("GOLDCOIN_1"));
            Assert.False(Achieved("GOLDCOIN_2"));
        }
    }
}
