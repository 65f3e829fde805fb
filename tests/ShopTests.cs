/*
 * Tests the shop page by driving its UI the way a player would. Each test clicks a row, lets the
 * buy page open, sets an amount and confirms, then checks the backpack model and the texts on the
 * rows. Every test starts from EnterGameAfterGuide, adds gold through AddCoin and opens the shop
 * with OpenShop. The helpers find rows by comparing their name label with the localized text, and
 * they step the player host so that pages have frames to appear. Tests that add an owned DLC clear
 * it and reload the catalog in finally, so later tests see the catalog without it.
 */
using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests : GameTest
    {
        [Fact]
        public void ShopSellsBaitPropsAndDecorationsForGold()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            // 10000 gold pays for every purchase in this test, and the last assertion subtracts
            // each purchase from this starting amount.
            bag.AddCoin(10000, false);
            int capacity = Main.model.playerModel.basketCapacity;
            PageShop shop = OpenShop();

            // Row returns null for rows that are hidden as well as for rows that are missing, so
            // the null check on L_3004 means that bait is not offered at this point.
            Assert.NotNull(Row(shop.baitContent, "L_3002"));
            // Label "(3)" shows the remaining stock, not the price: it reads 200 here and 100
            // after half the stock is bought.
            Assert.Equal("200", Row(shop.baitContent, "L_3003").Find("Text (Legacy) (3)").GetComponent<Text>().text);
            Assert.Null(Row(shop.baitContent, "L_3004"));
            // L_6002 is shown but locked: its price label holds the L_990508 text instead of a
            // price, and its button cannot be pressed.
            Transform locked = Row(shop.propContent, "L_6002");
            Assert.Equal(Text("L_990508"), locked.Find("price/Text (Legacy) (2)").GetComponent<Text>().text);
            Assert.False(locked.GetComponent<Button>().interactable);

            // The buy page is opened and closed without confirming, so the exact 100 asserted
            // below also shows that closing the page bought nothing.
            Row(shop.baitContent, "L_3003").GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Close(Page<PageBuy>());
            // A slider at 0.5 of a stock of 200 buys 100, which matches both the held count and
            // the stock label.
            Buy(Row(shop.baitContent, "L_3003"), buy => buy.slider.value = 0.5f);
            Assert.Equal(100, bag.baitHold[3003]);
            Assert.Equal("100", Row(shop.baitContent, "L_3003").Find("Text (Legacy) (3)").GetComponent<Text>().text);

            // Max buys the whole stock, so the row turns SoldOut and stops taking clicks, and the
            // basket capacity rises by 20.
            Buy(Row(shop.propContent, "L_6001"), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(capacity + 20, Main.model.playerModel.basketCapacity);
            Transform soldOut = Row(shop.propContent, "L_6001");
            Assert.True(soldOut.Find("SoldOut").gameObject.activeSelf);
            Assert.False(soldOut.GetComponent<Button>().interactable);

            // Switches the page to the decoration lists.
            shop.btnDec.onClick.Invoke();
            // the hour's picks, the last stocked decoration, and the four unstocked ones of levels 0-1
            List<Fg_commodity> picks = bag.GetCurrentRandomDecor();
            // Commodity 5122 is expected to be shown whether or not it is among the hour's picks.
            picks.Add(Main.config.Fg_commodity.GetValue(5122));
            picks.ForEach(pick => Assert.NotNull(Row(shop.tankDecContent, pick.name)));
            // The HashSet drops 5122 if it is already one of the picks, so the shown count is the
            // number of distinct picks plus the four unstocked rows.
            Assert.Equal(new HashSet<Fg_commodity>(picks).Count + 4, Shown(shop.tankDecContent));
            // A null amount confirms whatever amount the buy page starts with.
            Buy(Row(shop.catDecContent, "L_7001"), null);
            Assert.Contains(7001, bag.catDecHold);
            Assert.True(Row(shop.catDecContent, "L_7001").Find("SoldOut").gameObject.activeSelf);
            // Buying 7202 records it in wallHold and not in itemHold.
            Buy(Row(shop.tankDecContent, "L_7202"), null);
            Assert.Contains(7202, bag.tankDecHold.wallHold);

            // Max on a random pick buys 3, which leaves its stock at 0 and its count at 3.
            Fg_commodity random = bag.GetCurrentRandomDecor()[0];
            Buy(Row(shop.tankDecContent, random.name), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(3, bag.tankDecHold.itemHold[random.item_id]);
            Assert.Equal(0, bag.propShopStock[random.id]);
            // The expected gold starts from 10000 and takes off each purchase made above, in
            // order, with three units of the random pick last.
            Assert.Equal(10000 - 400 - 1600 - 1200 - 800 - 3 * random.price, bag.goldCoin);
        }

        [Fact]
        public void ShopHidesRowsUntilTheirPrerequisiteIsBoughtOrTheirDlcOwned()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            // Business level 2 makes L_6002 buyable, and buying it is the prerequisite that
            // reveals L_6042.
            bag.businessmanInfo.level = 2;
            bag.AddCoin(5000, false);
            PageShop shop = OpenShop();
            Assert.Null(Row(shop.propContent, "L_6042"));
            Buy(Row(shop.propContent, "L_6002"), null);
            Assert.True(bag.propHold.ContainsKey(6002));
            Assert.NotNull(Row(shop.propContent, "L_6042"));
            Assert.True(Row(shop.propContent, "L_6002").Find("SoldOut").gameObject.activeSelf);
            // Buying 6028 must not mark L_6011 as sold out.
            Buy(Row(shop.propContent, "L_6028"), null);
            Assert.False(Row(shop.propContent, "L_6011").Find("SoldOut").gameObject.activeSelf);
            Close(shop);

            // Even at level 8, L_6036 stays hidden until DLC2 is owned.
            bag.businessmanInfo.level = 8;
            Assert.Null(Row(OpenShop().propContent, "L_6036"));
            // Closing the popup makes the next OpenShop build its rows from the reloaded catalog.
            Main.popMgr.ClosePopup(Main.prefabPaths.PageShop);
            // Once DLC2 is owned, L_6036 is listed but still locked, so its price label shows the
            // L_990508 text.
            Steamworks.SteamApps.ownedDlc.Add(DLCManager.DLC2_APP_ID);
            try
            {
                DLCManager.Instance().LoadDLCCatalog();
                Transform dlcRow = Row(OpenShop().propContent, "L_6036");
                Assert.Equal(Text("L_990508"), dlcRow.Find("price/Text (Legacy) (2)").GetComponent<Text>().text);
            }
            finally
            {
                // Clears the owned DLC and reloads the catalog even if an assertion fails, so the
                // DLC does not leak into other tests.
                Steamworks.SteamApps.ownedDlc.Clear();
                DLCManager.Instance().LoadDLCCatalog();
            }
        }

        [Fact]
        public void ShopRefusesWhatTheGoldCannotPayAndRestocksOnTheHour()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            // 700 gold cannot pay for L_6001. Its price turns RED_TEXT_COLOR and clicking it opens
            // no buy page.
            bag.AddCoin(700, false);
            PageShop shop = OpenShop();
            Transform basket = Row(shop.propContent, "L_6001");
            Assert.Equal(Main.consts.RED_TEXT_COLOR, basket.Find("price/Text (Legacy) (2)").GetComponent<Text>().color);
            basket.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Null(Page<PageBuy>());

            // Max buys only what the gold covers. 600 is spent, leaving 100 gold and 2 in stock.
            // After 1000 more gold, the next max buys the last two for 400, which leaves 700 gold
            // and 5 held.
            Buy(Row(shop.propContent, "L_6041"), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(100, bag.goldCoin);
            Assert.Equal("2", Row(shop.propContent, "L_6041").Find("Text (Legacy) (3)").GetComponent<Text>().text);
            bag.AddCoin(1000, false);
            Buy(Row(shop.propContent, "L_6041"), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(700, bag.goldCoin);
            Assert.Equal(5, bag.propHold[6041]);
            Assert.True(Row(shop.propContent, "L_6041").Find("SoldOut").gameObject.activeSelf);

            // The refresh time is in milliseconds. Moving it back by one hour and one second makes
            // the next second of running restock the row to 5 and unlock it.
            bag.lastShopRefreshTime -= 3601 * 1000L;
            PlayerHost.Run(1.1f);
            Assert.Equal("5", Row(shop.propContent, "L_6041").Find("Text (Legacy) (3)").GetComponent<Text>().text);
            Assert.True(Row(shop.propContent, "L_6041").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AutoPurchaseBuysBaitAndDecorationsWhileOn()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            // Level 4 makes L_6030 buyable. Buying it is what shows the auto-purchasing button.
            bag.businessmanInfo.level = 4;
            bag.AddCoin(40000, false);
            PageShop shop = OpenShop();
            Assert.False(shop.autoPurchasingOff.gameObject.activeSelf);
            Buy(Row(shop.propContent, "L_6030"), null);
            Assert.True(shop.autoPurchasingOff.gameObject.activeSelf);

            shop.autoPurchasingOff.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            ProjectCode.AutoPurchasingSetting auto = Page<ProjectCode.AutoPurchasingSetting>();
            // Switching the bait toggle on by itself buys nothing, and 3002 stays at 40.
            auto.bait.isOn = true;
            Assert.Equal(40, bag.baitHold[3002]);
            // Pressing btnTurnOff sets the setting to on, shows autoPurchasingOn and buys bait at
            // once. 3002 rises from 40 to 240, 3005 reaches 200, and the shop's 3002 stock drops
            // to 0.
            auto.btnTurnOff.onClick.Invoke();
            Assert.True(bag.autoPurchasingSetting.isOn);
            Assert.True(shop.autoPurchasingOn.gameObject.activeSelf);
            Assert.Equal(240, bag.baitHold[3002]);
            Assert.Equal(200, bag.baitHold[3005]);
            Assert.Equal(30000 - 200 * 30, bag.goldCoin);
            Assert.Equal("0", Row(shop.baitContent, "L_3002").Find("Text (Legacy) (3)").GetComponent<Text>().text);

            // While auto purchasing is on, switching the decor toggle on buys three of each of the
            // hour's picks right away.
            auto.decor.isOn = true;
            foreach (Fg_commodity decor in bag.GetCurrentRandomDecor())
            {
                Assert.Equal(3, bag.tankDecHold.itemHold[decor.item_id]);
            }
            // Once btnTurnOn has set the setting to off, toggling bait off and on again must not
            // spend any gold.
            auto.btnTurnOn.onClick.Invoke();
            Assert.False(bag.autoPurchasingSetting.isOn);
            Assert.True(shop.autoPurchasingOff.gameObject.activeSelf);
            long gold = bag.goldCoin;
            auto.bait.isOn = false;
            auto.bait.isOn = true;
            Assert.Equal(gold, bag.goldCoin);
            Close(auto);
        }

        [Fact]
        public void HoveringAPropRowShowsItsTipBesideIt()
        {
            EnterGameAfterGuide();
            ItemTipsBtn row = Row(OpenShop().propContent, "L_6001").GetComponent<ItemTipsBtn>();
            ItemTips tips = row.showTips.GetComponent<ItemTips>();
            // Entering the row shows its tip with the localized name and description, placed at
            // (110, 0, 0) beside the row. Leaving the row hides the tip.
            row.OnPointerEnter(new PointerEventData(null));
            Assert.True(tips.gameObject.activeSelf);
            Assert.Equal(Text("L_6001"), tips.nameText.text);
            Assert.Equal(Text("L_6001_d"), tips.des1Text.text);
            Assert.Equal(new Vector3(110, 0, 0), tips.transform.localPosition);
            row.OnPointerExit(new PointerEventData(null));
            Assert.False(tips.gameObject.activeSelf);
        }

        [Fact]
        public void ItemTipsKeepInsideThePageOrStayPutAndShowUpToThreeTexts()
        {
            EnterGameAfterGuide();
            ItemTipsBtn row = Row(OpenShop().propContent, "L_6041").GetComponent<ItemTipsBtn>();
            // With the row moved down to y -200, entering it places the tip back at y 0, keeping
            // the tip inside the page.
            row.transform.localPosition = new Vector3(0, -200, 0);
            row.OnPointerEnter(new PointerEventData(null));
            Assert.Equal(0f, row.showTips.transform.localPosition.y);
            row.OnPointerExit(new PointerEventData(null));

            // With positionStay set, the tip keeps the position it was given by hand.
            row.positionStay = true;
            row.showTips.transform.localPosition = new Vector3(5, 5, 0);
            // SetData fills up to three texts. A later SetData with two texts, followed by a
            // click, replaces the name and the first description.
            row.SetData("name", "des1", "des2");
            row.OnPointerEnter(new PointerEventData(null));
            ItemTips tips = row.showTips.GetComponent<ItemTips>();
            Assert.Equal(new[] { "name", "des1", "des2" }, new[] { tips.nameText.text, tips.des1Text.text, tips.des2Text.text });
            Assert.Equal(new Vector3(5, 5, 0), row.showTips.transform.localPosition);
            row.SetData("other", "des3");
            row.OnPointerClick(new PointerEventData(null));
            Assert.Equal(new[] { "other", "des3" }, new[] { tips.nameText.text, tips.des1Text.text });
        }

        // Clicks a row, lets PageBuy open, sets the amount and confirms.
        private static void Buy(Transform row, System.Action<PageBuy> amount)
        {
            row.GetComponent<Button>().onClick.Invoke();
            // Two frames give PageBuy time to open before it is looked up. The last Step lets the
            // purchase update the rows.
            PlayerHost.Step(1f / 60f, 2);
            PageBuy buy = Page<PageBuy>();
            amount?.Invoke(buy);
            buy.btnConfirm.onClick.Invoke();
            PlayerHost.Step();
        }

        // The shop opened as the campsite's shop item opens it.
        private static PageShop OpenShop()
        {
            return OpenPage<PageShop>(Main.prefabPaths.PageShop);
        }

        private static T Page<T>() where T : Component
        {
            // Looks only under the object tagged pageLayer and returns the first component of type
            // T there, or null.
            return GameObject.FindGameObjectWithTag("pageLayer").GetComponentInChildren<T>();
        }

        private static string Text(string key)
        {
            // Resolves a language key to the text shown in the current language.
            return Main.config.Fg_language.GetLanguageText(key);
        }

        // The shown row of the commodity with that name key, or null.
        private static Transform Row(Transform content, string nameKey)
        {
            // Starts at index 1, so the first child of the content is never matched. The name in
            // label "(4)" is compared with the localized text of the key.
            for (int i = 1; i < content.childCount; i++)
            {
                Transform row = content.GetChild(i);
                if (row.gameObject.activeSelf && row.Find("Text (Legacy) (4)").GetComponent<Text>().text == Text(nameKey))
                {
                    return row;
                }
            }
            return null;
        }

        private static int Shown(Transform content)
        {
            int shown = 0;
            // Counts only active children and skips the first child, in the same way Row does.
            for (int i = 1; i < content.childCount; i++)
            {
                shown += content.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            return shown;
        }
    }
}
