/*
 * Opens the upgrade page through its HUD button and checks its rows 0 to 3 against player levels,
 * coins and achievements. Row 0 drives distanceLevel, row 1 strengthLevel and row 3 tankLevel, and
 * each paid click spends the price shown on its row and redraws that row's level, price and step
 * marks in place. The first test follows the coin total through three paid upgrades. The second
 * sets levels directly and checks the red price when coins fall short, the MAX label at the top
 * level, and the Steam achievements that come with it.
 */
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
    public class UpgradeTests : GameTest
    {
        private PageUpgrade OpenUpgrade()
        {
            // Opens the page through the HUD upgrade button via OpenPage.
            return OpenPage<PageUpgrade>(Scenes.hud.btnUpgrade);
        }

        private static string Shown(PageUpgrade page, int row, string path)
        {
            // Reads the text at path under the given child of levelUpContent, such as the level at
            // Text (Legacy) (1) or the price at price/Text (Legacy) (2).
            return page.levelUpContent.GetChild(row).Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void UpgradingGearRaisesLevelsChargesCoinsAndBuysTheTank()
        {
            EnterGameAfterGuide();
            // 5000 coins cover the three purchases below, 100, then 1049, then 3000, ending at
            // 851.
            Main.model.backPackModel.AddCoin(5000, false);
            // strengthLevel is set before the page opens, so row 1 is drawn from it.
            Main.model.playerModel.strengthLevel = 40204;
            PageUpgrade page = OpenUpgrade();

            // Row 0 starts at level 1 with a price of 100, and row 3 at level 0 with a price of
            // 3000, the tank not yet bought.
            Assert.Equal("1", Shown(page, 0, "Text (Legacy) (1)"));
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_401"), Shown(page, 0, "Text (Legacy) (2)"));
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_401"), Hover(page.levelUpContent.GetChild(0)).nameText.text);
            Assert.Equal("100", Shown(page, 0, "price/Text (Legacy) (2)"));
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_404"), Shown(page, 2, "Text (Legacy) (2)"));
            Assert.Equal("0", Shown(page, 3, "Text (Legacy) (1)"));
            Assert.Equal("3000", Shown(page, 3, "price/Text (Legacy) (2)"));

            page.levelUpContent.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(40101, Main.model.playerModel.distanceLevel);
            // The click raises distanceLevel to 40101 and takes the 100 shown, from 5000 to 4900.
            Assert.Equal(4900, Main.model.backPackModel.goldCoin);
            // The same row redraws with the next price, 180.
            Assert.Equal("180", Shown(page, 0, "price/Text (Legacy) (2)"));
            // The SecondaryLv mark at child 1 turns white, while child 0 does not.
            Assert.Equal(Color.white, page.levelUpContent.GetChild(0).Find("SecondaryLv").GetChild(1).GetComponent<Image>().color);
            Assert.NotEqual(Color.white, page.levelUpContent.GetChild(0).Find("SecondaryLv").GetChild(0).GetComponent<Image>().color);

            // the fifth step of strength: the next level, its picture played
            Transform strength = page.levelUpContent.GetChild(1);
            strength.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Equal(40205, Main.model.playerModel.strengthLevel);
            // From 40204 the click goes to 40205 and costs 1049, from 4900 to 3851.
            Assert.Equal(3851, Main.model.backPackModel.goldCoin);
            Assert.Equal("2", Shown(page, 1, "Text (Legacy) (1)"));
            // Row 1's level now reads 2, and SecondaryLv child 4 has played LevelUpanim exactly
            // once.
            Assert.Equal("LevelUpanim", strength.Find("SecondaryLv").GetChild(4).GetComponent<Animation>().played.Single());
            Assert.Equal("Upgrade_40202", strength.Find("Image").GetComponent<PageUpgradeAnimCtrl>().image.sprite.name);

            // the tank bought: the first tank, its picture played, the HUD told
            bool unlocked = false;
            // A listener owned by the page flags OnUnlockTank.
            Main.evtMgr.On(Framework.EventType.OnUnlockTank, data => unlocked = true, page);
            Transform tankRow = page.levelUpContent.GetChild(3);
            tankRow.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.True(unlocked);
            Assert.Equal(40500, Main.model.playerModel.tankLevel);
            // Buying the tank sets tankLevel to 40500 and costs the 3000 shown, from 3851 to 851.
            Assert.Equal(851, Main.model.backPackModel.goldCoin);
            Assert.Equal("1", Shown(page, 3, "Text (Legacy) (1)"));
            PageUpgradeAnimCtrl anim = tankRow.Find("Image").GetComponent<PageUpgradeAnimCtrl>();
            // The row's PageUpgradeAnimCtrl enters Upgrade with sprite Upgrade_40501, and the
            // FXlevelUp font is shown.
            Assert.Equal("Upgrade", anim.animator.currentState);
            Assert.Equal("Upgrade_40501", anim.image.sprite.name);
            Assert.True(tankRow.Find("FXlevelUp/font").gameObject.activeSelf);
        }

        [Fact]
        public void ShortCoinsRefuseAndTopLevelsShowMaxWithTheirAchievements()
        {
            EnterGameAfterGuide();
            PlayerModel player = Main.model.playerModel;
            // Levels are set before the page opens and no coins are added, so the distance price
            // shows red.
            player.distanceLevel = 40108;
            player.strengthLevel = 40209;
            player.sizeLevel = 40409;
            player.tankLevel = 40505;
            PageUpgrade page = OpenUpgrade();
            Button distance = page.levelUpContent.GetChild(0).GetComponent<Button>();

            Assert.Equal(Consts.Instance().RED_TEXT_COLOR, page.levelUpContent.GetChild(0).Find("price/Text (Legacy) (2)").GetComponent<Text>().color);
            // With too few coins the click changes nothing: the level stays 40108 and coins stay
            // at 0.
            distance.onClick.Invoke();
            Assert.Equal(40108, player.distanceLevel);
            Assert.Equal(0, Main.model.backPackModel.goldCoin);

            // Row 1, at 40209, shows MAX with its coin icon hidden, and by this point
            // ACH_LEVEL_MAX_UPGRADE_2 is present but the ALL achievement is not.
            Assert.Equal("MAX", Shown(page, 1, "price/Text (Legacy) (2)"));
            Assert.False(page.levelUpContent.GetChild(1).Find("price/icon").gameObject.activeSelf);
            Assert.True(SteamUserStats.achievements.ContainsKey("ACH_LEVEL_MAX_UPGRADE_2"));
            Assert.False(SteamUserStats.achievements.ContainsKey("ACH_LEVEL_MAX_UPGRADE_ALL"));

            // 11019 coins take the price out of red, and the click then reaches 40109, which shows
            // MAX.
            Main.model.backPackModel.AddCoin(11019, false);
            Assert.NotEqual(Consts.Instance().RED_TEXT_COLOR, page.levelUpContent.GetChild(0).Find("price/Text (Legacy) (2)").GetComponent<Text>().color);
            distance.onClick.Invoke();
            Assert.Equal(40109, player.distanceLevel);
            Assert.Equal("MAX", Shown(page, 0, "price/Text (Legacy) (2)"));
            // Distance reaching its top, with the other rows already set high, is what makes
            // ACH_LEVEL_MAX_UPGRADE_ALL appear.
            Assert.True(SteamUserStats.achievements.ContainsKey("ACH_LEVEL_MAX_UPGRADE_ALL"));
            // A further click at MAX leaves the level at 40109.
            distance.onClick.Invoke();
            Assert.Equal(40109, player.distanceLevel);
        }
    }
}
