/*
 * Drives the fish basket page on the live game model after the guide. Catch pushes fish straight
 * into backPackModel.fishBasket, the page is opened, and its buttons are clicked by invoking
 * onClick, with PlayerHost.Step run after most clicks. The order on screen is read back from the
 * active rows under page.content, sorted by height and matched to fish by their translated names,
 * so every fish in a test that reads the order must be of a different kind. The three tests cover
 * sorting, selecting, locking, selling and putting treasures away, then the auto-sell retain
 * settings, then the auto-sell switches hidden when item 6028 was not added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BasketTests : GameTest
    {
        [Fact]
        public void BasketSortsSelectsSellsLocksAndPutsTreasuresAway()
        {
            EnterGameAfterGuide();
            List<FishInfo> basket = Main.model.backPackModel.fishBasket;
            FishInfo small = Catch(10101, 0.55f);
            FishInfo big = Catch(10106, 14f);
            FishInfo treasure = Catch(17001, 1f);
            FishInfo task = Catch(18001, 0.2f);
            FishInfo mid = Catch(10103, 5.9f);
            Click(Scenes.game.spotContent.GetComponentInChildren<Spot>().transform.Find("Basket"));
            PageFishBasket page = Scenes.Find<PageFishBasket>("pageLayer");

            // Before any sort button is used, the rows show the fish in the reverse of the order
            // Catch added them: mid was caught last and small first.
            Assert.Equal(new[] { mid, task, treasure, big, small }, Shown(page));
            Assert.True(Row(page, task).Find("task").gameObject.activeSelf);
            Assert.True(Row(page, treasure).Find("put").gameObject.activeSelf);
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_990203"), Hover(page.btnPrice).nameText.text);
            page.btnPrice.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            Assert.Equal(new[] { big, treasure, mid, task, small }, Shown(page));
            Assert.Equal(big.price.ToString(), Row(page, big).Find("price/price").GetComponent<Text>().text);
            page.btnRare.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            Assert.Equal(big, Shown(page)[0]);
            page.btnWeight.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // Weight order is descending by catch weight, 14, 5.9, 1, 0.55 and 0.2 for big, mid,
            // treasure, small and task; the page records it as 4 in the static curSelectedOrder,
            // which every page instance shares.
            Assert.Equal(new[] { big, mid, treasure, small, task }, Shown(page));
            Assert.Equal(4, PageFishBasket.curSelectedOrder);

            // the new mark goes when the row is clicked; a click selects, a second one unselects
            Transform smallRow = Row(page, small);
            Assert.True(smallRow.Find("New").gameObject.activeSelf);
            smallRow.GetComponent<Button>().onClick.Invoke();
            Assert.False(small.isNew);
            Assert.False(smallRow.Find("New").gameObject.activeSelf);
            Assert.True(smallRow.Find("select").gameObject.activeSelf);
            // With one row selected, the sum is that fish's price, written as a plain integer
            // string.
            Assert.Equal(small.price.ToString(), page.priceSumText.text);
            smallRow.GetComponent<Button>().onClick.Invoke();
            Assert.False(smallRow.Find("select").gameObject.activeSelf);

            // a locked fish and a task item can't be selected; select all leaves them out
            Row(page, mid).Find("Lock").GetComponent<Button>().onClick.Invoke();
            Assert.True(mid.isLocked);
            Assert.True(Row(page, mid).Find("Unlock").gameObject.activeSelf);
            Row(page, mid).GetComponent<Button>().onClick.Invoke();
            Row(page, task).GetComponent<Button>().onClick.Invoke();
            // Neither the locked mid nor the task item was selected by those clicks, so the sum
            // stays 0.
            Assert.Equal("0", page.priceSumText.text);
            page.btnAllSelect.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // Select all takes small and big only: mid is locked, task is a task item, and
            // treasure is left out as well.
            int sum = small.price + big.price;
            Assert.Equal(sum.ToString(), page.priceSumText.text);
            Assert.True(page.btnSell.interactable);

            // the treasure goes to the tank storage instead of being sold
            Row(page, treasure).Find("put/btnPut").GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // itemHold counts by item id, so putting away the one treasure with id 17001 gives a
            // count of 1, and that fish leaves the basket list.
            Assert.Equal(1, Main.model.backPackModel.tankDecHold.itemHold[17001]);
            Assert.DoesNotContain(treasure, basket);
            long coins = Main.model.backPackModel.goldCoin;
            page.btnSell.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // Selling adds exactly the selected prices to goldCoin and removes those fish; the
            // basket list keeps its own order (task before mid, as caught), while the page still
            // shows weight order (mid at 5.9 before task at 0.2).
            Assert.Equal(coins + small.price + big.price, Main.model.backPackModel.goldCoin);
            Assert.Equal(new[] { task, mid }, basket);
            Assert.Equal(new[] { mid, task }, Shown(page));
            Assert.False(page.btnSell.interactable);

            Row(page, mid).Find("Unlock").GetComponent<Button>().onClick.Invoke();
            Assert.False(mid.isLocked);
            Assert.True(Row(page, mid).Find("Lock").gameObject.activeSelf);

            // more fish than rows: hovering a row reused for an old fish leaves the new fish it showed marked
            List<FishInfo> more = Enumerable.Range(0, 13).Select(i => Catch(10101, 1f + i * 0.1f)).ToList();
            // The thirteen new fish weigh 1.0 to 2.2 in steps of 0.1; btnOrder and then btnWeight
            // re-sort the page with them in it, which puts mid (5.9) on top and task (0.2) last.
            page.btnOrder.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            page.btnWeight.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // The hover is made by calling OnPointerEnter on the row's DiableNewSign directly,
            // with no event data.
            Row(page, mid).GetComponent<DiableNewSign>().OnPointerEnter(null);
            Assert.All(more, fish => Assert.True(fish.isNew));
        }

        [Fact]
        public void AutoSellSettingsFromTheBasketRetainAndSwitch()
        {
            EnterGameAfterGuide();
            // The last test opens the same page without this AddItem call and finds both auto-sell
            // switches hidden, so this item is what makes them appear.
            Main.model.backPackModel.AddItem(6028, 1);
            Framework.AutoSellingSetting settings = Main.model.backPackModel.autoSellingSetting;
            FishInfo common = Catch(10101, 0.12f);
            FishInfo rare = Catch(10104, 2f);
            FishInfo best = Catch(10102, 0.3f);
            FishInfo glitter = Catch(10103, 1.1f, FishVersion.Glitter);
            FishInfo rainbow = Catch(10105, 9f, FishVersion.Glitter);
            FishInfo treasure = Catch(17001, 1f);
            PageFishBasket page = OpenBasket();
            Assert.True(page.autoSellingOff.gameObject.activeSelf);
            Assert.False(page.autoSellingOn.gameObject.activeSelf);

            page.autoSellingOff.onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            ProjectCode.AutoSellingSetting popup = Scenes.Find<ProjectCode.AutoSellingSetting>("pageLayer");
            Assert.True(popup.btnTurnOff.gameObject.activeSelf);
            Assert.True(popup.treasures.isOn && popup.rainbowGlitter.isOn && popup.applyToSelectAll.isOn);
            popup.rarityList[2].isOn = true;
            popup.qualityList[0].isOn = true;
            popup.versionList[1].isOn = true;
            // The toggle lists map to values differently: rarityList index 2 is stored as rarity
            // 3, qualityList index 0 as quality 0, and versionList index 1 as FishVersion.Glitter.
            Assert.Equal(new[] { 3 }, settings.retainedRarities);
            Assert.Equal(new[] { 0 }, settings.retainedQualities);
            Assert.Equal(new[] { FishVersion.Glitter }, settings.retainedVersions);
            Assert.True(settings.ShouldRetain(rare) && settings.ShouldRetain(best) && settings.ShouldRetain(glitter));
            Assert.True(settings.ShouldRetain(rainbow) && settings.ShouldRetain(treasure));
            Assert.False(settings.ShouldRetain(common));

            // select all leaves out what auto-sell keeps
            page.btnAllSelect.onClick.Invoke();
            Assert.Equal(common.price.ToString(), page.priceSumText.text);
            page.btnAllSelect.onClick.Invoke();
            // The switches change the shared settings object at once, with no Step; with versions,
            // treasures and rainbow glitter off, neither glitter nor treasure is kept any more.
            popup.applyToSelectAll.isOn = false;
            popup.versionList[1].isOn = false;
            popup.treasures.isOn = false;
            popup.rainbowGlitter.isOn = false;
            Assert.False(settings.applyingToSelectAll || settings.retainedTreasures || settings.retainedRainbowGlitter);
            Assert.Empty(settings.retainedVersions);
            Assert.False(settings.ShouldRetain(treasure) || settings.ShouldRetain(glitter));
            page.btnAllSelect.onClick.Invoke();
            // With applyToSelectAll off, the third select-all click covers every fish, so the sum
            // is all six prices.
            int all = new[] { common, rare, best, glitter, rainbow, treasure }.Sum(f => f.price);
            Assert.Equal(all.ToString(), page.priceSumText.text);

            // on: both the popup and the basket show it and the basket counts down
            popup.btnTurnOff.onClick.Invoke();
            // btnTurnOff is the button shown while auto-sell is off; clicking it turns auto-sell
            // on, and btnTurnOn then does the reverse.
            Assert.True(settings.isOn);
            Assert.True(popup.btnTurnOn.gameObject.activeSelf);
            Assert.True(page.autoSellingOn.gameObject.activeSelf);
            PlayerHost.Step(0.5f, 3);
            // The countdown is written as minutes and seconds.
            Assert.Equal("59:59", page.autoSellingCountDown.text);
            popup.btnTurnOn.onClick.Invoke();
            Assert.False(settings.isOn);
            Assert.True(page.autoSellingOff.gameObject.activeSelf);
            Assert.False(page.autoSellingOn.gameObject.activeSelf);
            Close(popup);
        }

        [Fact]
        public void AutoSellSettingsAreHiddenWithoutTheProp()
        {
            EnterGameAfterGuide();
            PageFishBasket page = OpenBasket();
            Assert.False(page.autoSellingOff.gameObject.activeSelf);
            Assert.False(page.autoSellingOn.gameObject.activeSelf);
        }

        static FishInfo Catch(int id, float weight, FishVersion version = FishVersion.Normal)
        {
            // The fish goes to the end of the basket list, built from the config entry for the id,
            // and the returned object is what later checks use to find rows and prices.
            FishInfo fish = new FishInfo(Main.config.Fg_fish.GetValue(id), weight, version);
            Main.model.backPackModel.fishBasket.Add(fish);
            return fish;
        }

        PageFishBasket OpenBasket()
        {
            // Opens the page through the HUD basket button, where the first test clicks the Basket
            // under the spot.
            return OpenPage<PageFishBasket>(Scenes.hud.btnFishBasket);
        }

        // The fish shown, top to bottom (one column); each fish of the test is of another kind.
        static List<FishInfo> Shown(PageFishBasket page)
        {
            // Rows are sorted top to bottom by descending localPosition.y, and each row is mapped
            // back to the basket fish whose name it shows. First throws when a row's fish is no
            // longer in the basket; two fish of one kind would both match the first row with that
            // name, leaving the other row unmatched.
            return Rows(page).OrderByDescending(r => r.localPosition.y)
                .Select(r => Main.model.backPackModel.fishBasket.First(f => r == RowOf(page, f))).ToList();
        }

        static List<Transform> Rows(PageFishBasket page)
        {
            List<Transform> rows = new List<Transform>();
            foreach (Transform row in page.content)
            {
                // Inactive children are skipped, so a row counts only while it is shown.
                if (row.gameObject.activeSelf)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        static Transform RowOf(PageFishBasket page, FishInfo fish)
        {
            // A row is found by its name text equalling the translated fish_name; FirstOrDefault
            // gives null when no shown row has it, for example once the fish has been sold.
            string name = Main.config.Fg_language.GetLanguageText(fish.fishCfg.fish_name);
            return Rows(page).FirstOrDefault(r => r.Find("name").GetComponent<Text>().text == name);
        }

        static Transform Row(PageFishBasket page, FishInfo fish)
        {
            Transform row = RowOf(page, fish);
            Assert.NotNull(row);
            return row;
        }
    }
}
