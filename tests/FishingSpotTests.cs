using System.Linq;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The fishing spot and the camp: the HUD, the campsite, chumming, time and weather, the cat's moods,
    // auto-sell, the hourly restock and the tank income.
    public class FishingSpotTests : GameTest
    {
        // the models as a new process has them (the base keeps the last test's)
        public FishingSpotTests()
        {
            Main.model = new Model();
            AudioManager.curAmbSound = null;
        }

        [Fact]
        public void HudFollowsMoneyAndFishAndOpensItsPages()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            Scenes.Prefab(Main.prefabPaths.MoneyAdded, PlayerHost.Make<Text>("MoneyAdded", null, false));
            string[] pages = { Main.prefabPaths.PageCataLog, Main.prefabPaths.PageFishBasket, Main.prefabPaths.PageToolBox, Main.prefabPaths.PageSetting };
            foreach (string path in pages)
            {
                Page(path);
            }
            PlayerHost.Step();
            Assert.Equal("0", hud.moneyText.text);
            Assert.Equal("0/10", hud.fishCountText.text);

            Main.model.backPackModel.AddCoin(50);
            PlayerHost.Step(0.1f, 2);
            Assert.Equal("50", hud.moneyText.text);
            Text added = hud.moneyText.transform.parent.GetComponentsInChildren<Text>().First(t => t.text == "+50");
            PlayerHost.Run(3.2f);
            Assert.False(added.gameObject.activeSelf);

            for (int i = 0; i < 10; i++)
            {
                Main.model.backPackModel.fishBasket.Add(new FishInfo(true, 19901));
            }
            Main.evtMgr.Send(Framework.EventType.OnFishCountChange);
            Assert.Equal("10/10", hud.fishCountText.text);
            Assert.True(hud.fishCountText.GetComponent<Animation>().enabled);

            Button[] buttons = { hud.btnCollection, hud.btnFishBasket, hud.btnToolbox, hud.btnSetting };
            for (int i = 0; i < pages.Length; i++)
            {
                buttons[i].onClick.Invoke();
                PlayerHost.Step();
                Assert.True(IsOpen(pages[i]));
                Main.popMgr.ClosePopup(pages[i]);
                PlayerHost.Step();
            }
            PlayerHost.KeyDown(KeyCode.Escape);
            PlayerHost.Step();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.PageSetting));
        }

        [Fact]
        public void HudButtonsFollowCoinsItemsAndTheMerchant()
        {
            EnterGameAfterGuide();
            HUD hud = Scenes.hud;
            Page(Main.prefabPaths.PageUpgrade);
            PlayerHost.Step();
            Assert.False(hud.btnUpgrade.gameObject.activeSelf);
            Assert.False(hud.clockAnim.gameObject.activeSelf);
            Assert.False(hud.fishForecast.activeSelf);
            Assert.False(hud.btnFishTank.gameObject.activeSelf);
            Assert.True(hud.btnChat.gameObject.activeSelf);

            // the upgrade button shows once a gear level is affordable
            Main.model.backPackModel.AddCoin(99, false);
            Assert.False(hud.btnUpgrade.gameObject.activeSelf);
            Main.model.backPackModel.AddCoin(1, false);
            Assert.True(hud.btnUpgrade.gameObject.activeSelf);
            hud.btnUpgrade.onClick.Invoke();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.PageUpgrade));
            // Esc opens no settings over an open page
            PlayerHost.KeyDown(KeyCode.Escape);
            PlayerHost.Step(1f / 60f, 2);
            Assert.False(IsOpen(Main.prefabPaths.PageSetting));

            // the clock and the forecast come with their items
            Main.model.backPackModel.AddItem(6008, 1);
            Assert.True(hud.clockAnim.gameObject.activeSelf);
            Assert.Equal("ClockTime", hud.clockAnim.GetComponentInChildren<Animator>().currentState);
            Main.model.backPackModel.AddItem(6021, 1);
            Assert.True(hud.fishForecast.activeSelf);

            // hide and show the UI
            Animation ani = hud.transform.Find("ani").GetComponent<Animation>();
            hud.btnHide.onClick.Invoke();
            Assert.Equal("UIHide", ani.played.Last());
            Assert.True(hud.showHideBtnArea.activeSelf);
            hud.btnHide.onClick.Invoke();
            Assert.Equal("UIShow", ani.played.Last());
            Assert.False(hud.showHideBtnArea.activeSelf);

            // the chat button follows the merchant's story
            BusinessmanInfo merchant = Main.model.backPackModel.businessmanInfo;
            merchant.GetCurDialog(DialogType.Manual, out bool unique, out int reward);
            Assert.False(hud.btnChat.gameObject.activeSelf);
            merchant.CheckSideStoryDialog(2006);
            Assert.True(hud.btnChat.gameObject.activeSelf);

            // the tank button comes with the first tank
            Page(Main.prefabPaths.Tank);
            Main.evtMgr.Send(Framework.EventType.OnUnlockTank, null);
            hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step();
            Assert.True(IsOpen(Main.prefabPaths.Tank));
        }

        // A page's stand-in prefab at its address: a popup with nothing on it.
        private static void Page(string path)
        {
            Scenes.Prefab(path, PlayerHost.Make<BaseScriptPopup>(path.Split('/').Last(), null, false));
        }

        private static bool IsOpen(string path)
        {
            Transform layer = GameObject.FindGameObjectWithTag("pageLayer").transform;
            for (int i = 0; i < layer.childCount; i++)
            {
                if (layer.GetChild(i).name == path && layer.GetChild(i).gameObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
