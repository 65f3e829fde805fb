/*
 * Tests the fish tank screen and its pages through button clicks and pointer events. Each test
 * sets tankLevel to 40500, fills the backpack model with fish or decorations, opens the tank from
 * the HUD button and steps frames so that it appears. PageFishTank moves fish between the basket
 * and the tanks. PageTankDecoration places, moves, flips and removes decorations and changes the
 * tank's light, frame, sand and wall. The helpers find shown decorations by id, find list rows by
 * localized name and open PageFishTank through the tank's own button. DLC changes are undone in
 * finally blocks.
 */
using Example;
using Framework;
using ProjectCode;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TankTests : GameTest
    {
        [Fact]
        public void TankShowsItsFishTakesFoodAndTurnsGiftsIntoCoins()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            bag.incomeTank.fishInfos.Add(NewFish(10101, 0.5f));
            bag.incomeTank.fishInfos.Add(NewFish(10103, 3f));
            // After item 6009 is used, this test puts a fish into the first display tank.
            bag.UseItem(6009, 1);
            bag.appreciateTanks[0].fishInfos.Add(NewFish(10102, 0.2f));
            HUD hud = Scenes.hud;
            PlayerHost.Step();

            hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Tank tank = Tank.Instance;
            Assert.Equal(2, tank.fishContent.childCount);
            Assert.Equal("Income Tank", tank.tankName.GetChild(0).GetComponent<Text>().text);
            // The tank opens with a guide step. Pressing next marks ENTER_THE_TANK as completed,
            // so the guide is not shown when the tank is reopened.
            PageGuide guide = GameObject.FindGameObjectWithTag("GuideLayer").GetComponentInChildren<PageGuide>();
            guide.btnNext.onClick.Invoke();
            Assert.Contains((int)GuideKey.ENTER_THE_TANK, Main.model.guideModel.completedGuides);

            // Holding the mouse down for 20 seconds feeds the fish. It is expected to leave 40
            // bait objects and one gift per fish, and the gifts' num values add up to the fish's
            // combined tankIncome.
            PlayerHost.SetMouse(new Vector3(100, 100, 0));
            PlayerHost.MouseDown(0);
            PlayerHost.Run(20f);
            PlayerHost.MouseUp(0);
            Assert.Equal(40, tank.baitContent.childCount);
            Assert.Equal(2, tank.giftContent.childCount);
            int gifts = bag.incomeTank.fishInfos[0].tankIncome + bag.incomeTank.fishInfos[1].tankIncome;
            Assert.Equal(gifts, tank.giftContent.GetChild(0).GetComponent<FishGift>().num + tank.giftContent.GetChild(1).GetComponent<FishGift>().num);

            long coins = bag.goldCoin;
            // Switching to the next tank collects the gifts into gold and shows Display Tank 1
            // with its single fish.
            tank.switchR.onClick.Invoke();
            Assert.Equal(coins + gifts, bag.goldCoin);
            Assert.Equal("Display Tank 1", tank.tankName.GetChild(0).GetComponent<Text>().text);
            Assert.Equal(1, tank.fishContent.childCount);
            tank.switchL.onClick.Invoke();
            Assert.Equal(2, tank.fishContent.childCount);

            tank.btnMaximize.onClick.Invoke();
            tank.btnShrink.onClick.Invoke();
            // The animator and animation record the trigger and clip names, so the test checks
            // that maximize and shrink fire in that order.
            Assert.Equal(new[] { "Maximize", "NormalMode" }, tank.GetComponent<Animator>().triggers);
            Assert.Equal(new[] { "UIHide", "UIShow" }, hud.transform.Find("ani").GetComponent<Animation>().played);

            tank.transform.Find("btnClose").GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step();
            // Unity's overloaded == reports a destroyed object as null, which is why the check
            // uses == instead of Assert.Null.
            Assert.True(tank == null);
            Assert.False(Main.popMgr.IsHaveOpenPopup());
            hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.False(Tank.Instance == null);
            Assert.Null(GameObject.FindGameObjectWithTag("GuideLayer").GetComponentInChildren<PageGuide>());
        }

        [Fact]
        public void FishMoveBetweenTheBasketAndTheTanksWithTheBonusShown()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            bag.UseItem(6009, 1);
            bag.fishBasket.Add(NewFish(10101, 0.5f));
            bag.fishBasket.Add(NewFish(10103, 3f));
            PageFishTank page = OpenPageFishTank();
            Assert.Equal("Income Tank", page.leftTankTitle.text);
            Assert.Equal("Basket", page.rightTankTitle.text);

            // Clicking a basket row moves that fish into the left tank. The capacity reads 1/5,
            // the bonus reads +0% and the earnings equal that fish's tankIncome per hour.
            Row(page.basketSvl, "L_10103").onClick.Invoke();
            PlayerHost.Run(0.5f);
            FishInfo fish = Assert.Single(bag.incomeTank.fishInfos);
            Assert.Equal(10103, fish.fishCfgId);
            Assert.Single(bag.fishBasket);
            Assert.Equal(1, Tank.Instance.fishContent.childCount);
            Assert.Equal("1/5", page.tankNum.text);
            Assert.Equal("(+0%)", page.fishAdd.text);
            Assert.Equal(fish.tankIncome + " / h", page.earnings.text);
            Assert.Equal(fish.tankIncome + " / h", Tank.Instance.tankName.GetChild(1).GetComponentInChildren<Text>().text);

            // Clicking the fish's row in the tank list sends it back to the basket, and the tank's
            // earnings label drops to 0 / h.
            Row(page.tankSvl, "L_10103").onClick.Invoke();
            PlayerHost.Run(0.5f);
            Assert.Empty(bag.incomeTank.fishInfos);
            Assert.Equal(2, bag.fishBasket.Count);
            Assert.Equal(0, Tank.Instance.fishContent.childCount);
            Assert.Equal("0 / h", Tank.Instance.tankName.GetChild(1).GetComponentInChildren<Text>().text);

            page.btnPubInRight.onClick.Invoke();
            PlayerHost.Run(0.5f);
            Assert.Equal("Display Tank 1", page.leftTankTitle.text);
            Row(page.basketSvl, "L_10101").onClick.Invoke();
            PlayerHost.Run(0.5f);
            Assert.Single(bag.appreciateTanks[0].fishInfos);
            // The display tank hides the income info. Going back to the income tank shows it
            // again, with +1% now that the display tank holds a fish.
            Assert.False(page.incomeInfo.gameObject.activeSelf);
            page.btnPutInLeft.onClick.Invoke();
            PlayerHost.Run(0.5f);
            Assert.True(page.incomeInfo.gameObject.activeSelf);
            Assert.Equal("(+1%)", page.fishAdd.text);
            Close(page);
        }

        [Fact]
        public void ATankTakesNoMoreThanItsLevelAllowsAndFullOfGlitterEarnsTheAchievements()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            for (int i = 0; i < 6; i++)
            {
                // Six glitter fish are offered, but the tank takes only five of them.
                bag.fishBasket.Add(new FishInfo(Main.config.Fg_fish.GetValue(10101), 0.5f, FishVersion.Glitter));
            }
            PageFishTank page = OpenPageFishTank();

            for (int i = 0; i < 6; i++)
            {
                Row(page.basketSvl, "L_10101").onClick.Invoke();
                PlayerHost.Run(0.5f);
            }
            Assert.Equal(5, bag.incomeTank.fishInfos.Count);
            Assert.Single(bag.fishBasket);
            Assert.Equal("5/5", page.tankNum.text);
            // Clicking while the tank is full plays the count animation with an empty clip name.
            Assert.Equal(new[] { "" }, page.tankNum.GetComponent<Animation>().played);
            Assert.True(SteamUserStats.achievements["ACH_TANK_FULL"]);
            Assert.True(SteamUserStats.achievements["ACH_TANK_FULL_GLITTER"]);
        }

        [Fact]
        public void DecorationsArePlacedMovedFlippedAndPutBackAndTheTankRestyled()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            foreach (int id in new[] { 7402, 7302, 7802, 7202 })
            {
                // Each id is held once, while 17001 is held twice so that placing it and later
                // removing it can be counted.
                bag.ChangeTankDecorHold(id);
            }
            bag.ChangeTankDecorHold(17001, 2);
            Scenes.hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Tank tank = Tank.Instance;
            PageTankDecoration page = tank.pageTankDecoration;

            tank.btnDecor.onClick.Invoke();
            Assert.True(Tank.DecorModeEnabled);
            Row(page.svl, "L_17001").onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            DecorItem decor = Decor(17001);
            TankDecItem placed = bag.incomeTank.tankDecItems.Find(item => item.id == 17001);
            // Placing a decoration gives it an instanceId. The same id links the saved TankDecItem
            // and the shown DecorItem, and the held count drops from 2 to 1.
            Assert.False(string.IsNullOrEmpty(placed.instanceId));
            Assert.Equal(placed.instanceId, decor.instanceId);
            Assert.Equal(1, bag.tankDecHold.itemHold[17001]);
            Assert.True(decor.selectionOutline.activeSelf);

            // Dragging from the move button by (50, 20) shifts the saved position by the same
            // amount, and the flip button sets the saved flip flag.
            Vector2 grip = decor.moveButton.transform.position;
            Vector2 start = decor.GetComponent<RectTransform>().anchoredPosition;
            decor.OnBeginDrag(new PointerEventData(null) { position = grip });
            decor.OnDrag(new PointerEventData(null) { position = grip + new Vector2(50, 20) });
            decor.OnEndDrag(new PointerEventData(null) { position = grip + new Vector2(50, 20) });
            decor.flipButton.onClick.Invoke();
            Assert.Equal(start.x + 50, placed.posX);
            Assert.Equal(start.y + 20, placed.posY);
            Assert.True(placed.flip);

            // Each style tab is opened and stepped before its row is clicked, so that the list
            // shows that tab's items.
            page.btnLight.onClick.Invoke();
            PlayerHost.Step();
            Row(page.svl, "L_7302").onClick.Invoke();
            page.btnFrame.onClick.Invoke();
            PlayerHost.Step();
            Row(page.svl, "L_7402").onClick.Invoke();
            page.btnSand.onClick.Invoke();
            PlayerHost.Step();
            Row(page.svl, "L_7802").onClick.Invoke();
            page.btnWall.onClick.Invoke();
            PlayerHost.Step();
            Row(page.svl, "L_7202").onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            Assert.Equal("Light_7302", tank.lightAnimator.currentState);
            Assert.Equal("tankFrame_7402", tank.tankFrame.sprite.name);
            Assert.Equal("Sand_7802", tank.tankSand.sprite.name);
            Assert.Equal("tankWall_7202", tank.tankWall.sprite.name);
            page.exit.onClick.Invoke();
            Assert.False(Tank.DecorModeEnabled);

            tank.OnClickClose();
            PlayerHost.Step();
            Scenes.hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            decor = Decor(17001);
            // After closing and reopening, the decoration comes back at its saved position and
            // flip state, and the frame style is kept.
            Assert.Equal(new Vector2(placed.posX, placed.posY), decor.GetComponent<RectTransform>().anchoredPosition);
            Assert.True(decor.IsFlipped());
            Assert.Equal("tankFrame_7402", Tank.Instance.tankFrame.sprite.name);
            Tank.Instance.btnDecor.onClick.Invoke();
            decor.OnPointerClick(new PointerEventData(EventSystem.current) { position = decor.transform.position });
            Assert.True(decor.selectionOutline.activeSelf);

            // Removing the decoration deletes its saved item, returns it to the held count of 2
            // and destroys its view.
            decor.removeButton.onClick.Invoke();
            PlayerHost.Step();
            Assert.DoesNotContain(bag.incomeTank.tankDecItems, item => item.id == 17001);
            Assert.Equal(2, bag.tankDecHold.itemHold[17001]);
            Assert.Null(Decor(17001));
        }

        [Fact]
        public void ClickingTheChosenDecorationWhereFewerOverlapKeepsItChosen()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            bag.ChangeTankDecorHold(17001);
            bag.ChangeTankDecorHold(17002);
            Scenes.hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Tank tank = Tank.Instance;
            tank.btnDecor.onClick.Invoke();
            foreach (string name in new[] { "L_17001", "L_17002" })
            {
                Row(tank.pageTankDecoration.svl, name).onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
            }
            // moved so that they overlap in part: a click where both are goes through them, lowest first
            DecorItem low = Decor(17001);
            DecorItem high = Decor(17002);
            low.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -460);
            high.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -450);
            // This point lies 30 units left of and 5 units below the centre of the higher
            // decoration, where both decorations cover it.
            Vector2 both = (Vector2)high.transform.position - new Vector2(30, 5);
            high.OnPointerClick(new PointerEventData(EventSystem.current) { position = both });
            low.OnPointerClick(new PointerEventData(EventSystem.current) { position = both });
            Assert.True(high.selectionOutline.activeSelf);

            // A click 40 units right of the higher decoration's centre hits only that decoration.
            // It stays chosen and the lower one stays unchosen.
            high.OnPointerClick(new PointerEventData(EventSystem.current) { position = (Vector2)high.transform.position + new Vector2(40, 0) });
            Assert.True(high.selectionOutline.activeSelf);
            Assert.False(low.selectionOutline.activeSelf);
        }

        [Fact]
        public void Dlc1OrnamentsShowOnlyWhenOwnedAndATankHoldsAtMostAHundredDecorations()
        {
            EnterGameAfterGuide();
            BackPackModel bag = Main.model.backPackModel;
            Main.model.playerModel.tankLevel = 40500;
            // Without DLC1, an ornament that is already saved in the tank is not shown, and DLC
            // ornaments are not listed.
            bag.incomeTank.tankDecItems.Add(new TankDecItem(75001, 0, -450));
            bag.ChangeTankDecorHold(17001, 1);
            Scenes.hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Null(Decor(75001));
            Assert.Null(Row(Tank.Instance.pageTankDecoration.svl, "L_75002"));

            try
            {
                SteamApps.ownedDlc.Add(DLCManager.DLC1_APP_ID);
                DLCManager.Instance().LoadDLCCatalog();
                Tank.Instance.OnClickClose();
                PlayerHost.Step();
                Scenes.hud.btnFishTank.onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
                ScrollViewList list = Tank.Instance.pageTankDecoration.svl;
                Assert.NotNull(Decor(75001));
                // Once DLC1 is owned, the placed 75001 is shown and not listed. Placing 75002
                // removes its row, while 75003 is still offered.
                Assert.Null(Row(list, "L_75001"));
                Row(list, "L_75002").onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
                Assert.NotNull(Decor(75002));
                Assert.Null(Row(list, "L_75002"));
                Assert.NotNull(Row(list, "L_75003"));
            }
            finally
            {
                SteamApps.ownedDlc.Clear();
                DLCManager.Instance().LoadDLCCatalog();
            }

            // With 100 decorations already saved, placing 17001 is refused: nothing is shown and
            // its held count stays at 1.
            while (bag.incomeTank.tankDecItems.Count < 100)
            {
                bag.incomeTank.tankDecItems.Add(new TankDecItem(7547, 0, -450));
            }
            Row(Tank.Instance.pageTankDecoration.svl, "L_17001").onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Null(Decor(17001));
            Assert.Equal(1, bag.tankDecHold.itemHold[17001]);
        }

        // The decoration of that id shown in the open tank, or null.
        private static DecorItem Decor(int id)
        {
            // GetComponentsInChildren skips inactive objects by default, so only decorations
            // currently shown can be found.
            foreach (DecorItem decor in Tank.Instance.decorContainer.GetComponentsInChildren<DecorItem>())
            {
                if (decor.id == id)
                {
                    return decor;
                }
            }
            return null;
        }

        private static PageFishTank OpenPageFishTank()
        {
            Scenes.hud.btnFishTank.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            // Opens the tank first, then its fish page, and waits half a second before looking
            // under pageLayer.
            Tank.Instance.btnFishTank.onClick.Invoke();
            PlayerHost.Run(0.5f);
            return GameObject.FindGameObjectWithTag("pageLayer").GetComponentInChildren<PageFishTank>();
        }

        // The shown row of a list whose name reads that fish's name.
        private static Button Row(ScrollViewList list, string fishName)
        {
            string text = Main.config.Fg_language.GetLanguageText(fishName);
            // Goes through every child of the scroll content and matches only active rows whose
            // "name" label equals the localized text.
            foreach (Transform row in list.GetComponent<ScrollRect>().content)
            {
                if (row.gameObject.activeSelf && row.Find("name").GetComponent<Text>().text == text)
                {
                    return row.GetComponent<Button>();
                }
            }
            return null;
        }

        private static FishInfo NewFish(int id, float weight)
        {
            // All fish made here are the Normal version. Glitter fish are built directly in the
            // test that needs them.
            return new FishInfo(Main.config.Fg_fish.GetValue(id), weight, FishVersion.Normal);
        }
    }
}
