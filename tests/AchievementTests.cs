using System.Linq;
using Example;
using Framework;
using ProjectCode;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AchievementTests : GameTest
    {
        public AchievementTests()
        {
            SteamUserStats.intStats.Clear();
            SteamUserStats.floatStats.Clear();
            Scenes.Prefab(Main.prefabPaths.PageUpgrade, BuildPageUpgrade());
        }

        static bool Achieved(string id)
        {
            SteamUserStats.GetAchievement("ACH_" + id, out bool achieved);
            return achieved;
        }

        [Fact]
        public void ACatchACoinTotalAndAFullUpgradeReachSteam()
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
            while (backPack.fishBasket.TrueForAll(f => f.fishCfgId != dear.id) || backPack.fishBasket.ConvertAll(f => f.price).Sum() < 10000)
            {
                backPack.fishBasket.Add(new FishInfo(dear, dear.weight[1], FishVersion.Normal));
            }
            backPack.autoSellingSetting.isOn = true;
            backPack.autoSellingSetting.remainSeconds = 1;
            Main.evtMgr.Send(Framework.EventType.OnAutoSellingOn);
            Assert.False(Achieved("CATALOG_COMPLETE_2001"));

            for (int i = 0; i < 60 && !Achieved("CATALOG_COMPLETE_2001"); i++)
            {
                clips.Run(10);
            }
            Assert.True(Achieved("CATALOG_COMPLETE_2001"));
            Assert.True(backPack.allGoldCoin >= 10000);
            Assert.Equal(backPack.allGoldCoin, SteamUserStats.intStats["STAT_GOLDCOIN"]);
            Assert.True(Achieved("GOLDCOIN_1"));
            Assert.False(Achieved("GOLDCOIN_2"));

            PlayerModel player = Main.model.playerModel;
            player.distanceLevel = 40109;
            player.strengthLevel = 40209;
            player.sizeLevel = 40408;
            player.tankLevel = 40505;
            Main.popMgr.OpenPopup(Main.prefabPaths.PageUpgrade);
            PlayerHost.Step(1f / 60f, 3);
            Assert.True(Achieved("LEVEL_MAX_UPGRADE_1"));
            Assert.False(Achieved("LEVEL_MAX_UPGRADE_ALL"));
            backPack.AddCoin(Main.config.Fg_property.GetValue(40408).cost, false);
            Scenes.Find<PageUpgrade>("pageLayer").levelUpContent.GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(40409, player.sizeLevel);
            Assert.True(Achieved("LEVEL_MAX_UPGRADE_4"));
            Assert.True(Achieved("LEVEL_MAX_UPGRADE_ALL"));
        }

        // Four rows (distance, strength, size, tank) with what SetLevelUpItem and the upgrade effects find.
        static PageUpgrade BuildPageUpgrade()
        {
            PageUpgrade page = PlayerHost.Make<PageUpgrade>("PageUpgrade", null, false);
            for (int i = 0; i < 4; i++)
            {
                GameObject item = PlayerHost.Child(page.levelUpContent.gameObject, "item" + i, typeof(Button), typeof(ItemTipsBtn));
                for (int j = 0; j < 5; j++)
                {
                    PlayerHost.Child(item, "SecondaryLv/" + j, typeof(Image), typeof(Animation));
                }
                PlayerHost.Child(item, "extra", typeof(Text), typeof(Animation)).SetActive(false);
                PlayerHost.Child(item, "Text (Legacy) (1)", typeof(Text), typeof(Animation));
                PlayerHost.Child(item, "Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(item, "price/Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(item, "price/icon");
                PlayerHost.Child(item, "FXlevelUp/font");
                PlayerHost.Child(item, "FXlevelUp", typeof(ParticleSystem));
                PageUpgradeAnimCtrl anim = PlayerHost.Child<PageUpgradeAnimCtrl>(item, "Image");
                item.transform.Find("Image").gameObject.AddComponent<Image>();
                PlayerHost.Fill(anim);
            }
            return page;
        }
    }
}
