/*
 * Drives the toolbox popup through its HUD button and checks what each tab shows and what its
 * clicks change in the models. The tests cover the gear tab's bait and chum rows, the prop tab's
 * item use through PageUseItem, the effects items have when added, the decoration tab's cat
 * dressing, and its DLC rows. Each test starts from EnterGameAfterGuide, seeds the backpack, opens
 * the page, and then finds rows by child index under fixed layout paths, with child 0 left out by
 * the Texts helper. Results are read straight from Main.model after each click. The DLC test
 * restores the shared owned-DLC set in a finally block.
 */
using System;
using System.Collections.Generic;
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
    public class ToolBoxTests : GameTest
    {
        [Fact]
        public void BaitTabChoosesAUsableBaitTheCatThenUsesAndChumRowsOpenTheirUse()
        {
            EnterGameAfterGuide();
            // The backpack model is held once, and its counts are read after each UI action to
            // check that the page wrote through to it.
            BackPackModel backPack = Main.model.backPackModel;
            // Bait 3004 gets 5 and 3003 gets 30; item 6041 with a count of 2 is what later fills
            // the chum row.
            backPack.AddBait(3004, 5);
            backPack.AddBait(3003, 30);
            backPack.AddItem(6041, 2);
            PageToolBox page = OpenToolBox();

            Transform baits = page.gearContent.Find("mask/Content/Layout1");
            // Texts leaves out child 0, so the four active rows are children 1 to 4, in key order
            // L_3001 to L_3004, with rows for 3001 and 3002 alongside the two baits added here.
            Assert.Equal(new[] { "L_3001", "L_3002", "L_3003", "L_3004" }.Select(Text), Texts(baits, "Text (Legacy) (1)"));
            // Child 3 is the L_3003 row, so its count reads the 30 just added.
            Assert.Equal("30", baits.GetChild(3).Find("Text (Legacy) (2)").GetComponent<Text>().text);
            // Child 4, the L_3004 row, starts with its button off.
            Assert.False(baits.GetChild(4).GetComponent<Button>().interactable);
            // The earnings marker on child 2, the L_3002 row, shows which bait is in use before
            // any click.
            Assert.True(baits.GetChild(2).Find("earnings").gameObject.activeSelf);
            // Clicking the L_3003 row sets playerModel.baitId and moves the marker from child 2 to
            // child 3, with no host step between the click and the checks.
            baits.GetChild(3).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(3003, Main.model.playerModel.baitId);
            Assert.True(baits.GetChild(3).Find("earnings").gameObject.activeSelf);
            Assert.False(baits.GetChild(2).Find("earnings").gameObject.activeSelf);
            // Adding bait 3008 while the page is open turns child 4's button on, so the list
            // reacts to backpack changes without being reopened.
            backPack.AddBait(3008, 10);
            Assert.True(baits.GetChild(4).GetComponent<Button>().interactable);

            // the chum row: its count, and a click opens PageUseItem for it
            Transform chums = page.gearContent.Find("mask/Content/Layout2");
            // Layout2 also has a child 0 that Texts leaves out, so the single chum sits at child
            // 1.
            Assert.Equal(new[] { Text("L_6041") }, Texts(chums, "Text (Legacy) (1)"));
            // The hover tip for that row carries the same localized name.
            Assert.Equal(Text("L_6041"), Hover(chums.GetChild(1)).nameText.text);
            Assert.Equal("2", chums.GetChild(1).Find("Text (Legacy) (2)").GetComponent<Text>().text);
            chums.GetChild(1).GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            // PageUseItem is looked up under pageLayer only after the host has been stepped.
            PageUseItem use = Scenes.Find<PageUseItem>("pageLayer");
            Assert.Equal(Text("L_6041"), use.nameText.text);
            // btnMax sets the amount to everything held, which is 2 here.
            use.btnMax.onClick.Invoke();
            Assert.Equal("2", use.num.text);
            use.btnConfirm.onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            // Confirming spends both: regionalSprinkleBait on map 2001 reaches 2, the 6041 key is
            // removed rather than left at zero, the row hides, and PageUseItem is gone from
            // pageLayer.
            Assert.Equal(2, Main.model.mapModel.unlockMap[2001].regionalSprinkleBait);
            Assert.False(backPack.propHold.ContainsKey(6041));
            Assert.False(chums.GetChild(1).gameObject.activeSelf);
            Assert.Null(Scenes.Find<PageUseItem>("pageLayer"));

            // the cat fishes with the chosen bait
            Close(page);
            // clips.Run(120f) lets the cat fish for 120 seconds; bait 3003 falls below its 30
            // while 3002 stays at 40, so fishing draws on the chosen bait and not the one marked
            // before.
            clips.Run(120f);
            Assert.True(backPack.baitHold[3003] < 30);
            Assert.Equal(40, backPack.baitHold[3002]);
        }

        [Fact]
        public void PropTabUsesAnItemThroughPageUseItem()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            backPack.AddItem(6031, 3);
            backPack.AddItem(6013, 1);
            // known counts the collection entries before the use, so the growth caused by the item
            // can be measured.
            int known = Main.model.playerModel.collection.Count;
            PageToolBox page = OpenToolBox();
            page.btnProp.onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            // After btnProp switches tabs, the gear content goes inactive.
            Assert.False(page.gearContent.gameObject.activeSelf);
            Transform content = page.propSvl.GetComponent<ScrollRect>().content;
            // The prop list is read from child 0, and L_6013 comes before L_6031 even though 6031
            // was added first.
            Assert.Equal(new[] { Text("L_6013"), Text("L_6031") }, Texts(content, "Text (Legacy) (1)", 0));
            // The row is found by its name rather than by its index.
            Transform row = content.Cast<Transform>().First(r => r.Find("Text (Legacy) (1)").GetComponent<Text>().text == Text("L_6031"));
            Assert.Equal("3", row.Find("Text (Legacy) (2)").GetComponent<Text>().text);

            row.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            // Opened with no change, PageUseItem starts at an amount of 1.
            Assert.Equal("1", Scenes.Find<PageUseItem>("pageLayer").num.text);
            Close(Scenes.Find<PageUseItem>("pageLayer"));
            // The page is closed and the row clicked again before the slider is set.
            row.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            PageUseItem use = Scenes.Find<PageUseItem>("pageLayer");
            // Half the slider, with 3 held, reads as an amount of 2.
            use.slider.value = 0.5f;
            Assert.Equal("2", use.num.text);
            use.btnConfirm.onClick.Invoke();
            PlayerHost.Step(0.05f, 5);
            // Using 2 of 3 leaves 1 in propHold.
            Assert.Equal(1, backPack.propHold[6031]);
            Assert.Equal(known + 2, Main.model.playerModel.collection.Count);
            // Two collection entries are added, and each entry past known has spot 2001 in
            // Fg_fish.
            Assert.All(Main.model.playerModel.collection.Keys.Skip(known), id => Assert.Equal(2001, Main.config.Fg_fish.GetValue(id).spot));
            // The open row's count updates to 1 without the page being reopened.
            Assert.Equal("1", row.Find("Text (Legacy) (2)").GetComponent<Text>().text);
        }

        [Fact]
        public void ItemFunctionsAndAnItemNotHeld()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            List<object> sent = new List<object>();
            // sent records the first data item of each OnUnlockUI and OnUnlockDecoration event,
            // with the test as the listener's owner.
            Main.evtMgr.On(Framework.EventType.OnUnlockUI, d => sent.Add(d[0]), this);
            Main.evtMgr.On(Framework.EventType.OnUnlockDecoration, d => sent.Add(d[0]), this);
            // capacity is read before the adds so that the rise of 20 can be checked.
            int capacity = Main.model.playerModel.basketCapacity;

            // These items take effect as AddItem receives them; the checks below cover their
            // effects together, not one item at a time.
            backPack.AddItem(6002, 1);
            backPack.AddItem(6001, 2);
            backPack.AddItem(6037, 1);
            backPack.AddItem(6008, 1);
            backPack.AddItem(6501, 1);
            backPack.AddItem(6009, 1);
            backPack.AddItem(6011, 1);
            backPack.AddItem(6010, 1);

            Assert.True(Main.model.mapModel.unlockMap.ContainsKey(2002));
            Assert.Equal(capacity + 20, Main.model.playerModel.basketCapacity);
            Assert.False(backPack.propHold.ContainsKey(6001));
            // Only 6008, 6501 and 6010 raise either event, in the order they were added; 6009 and
            // 6011 add nothing to sent.
            Assert.Equal(new object[] { 6008, 6501, 6010 }, sent);
            // Exactly one appreciate tank is created, and it holds 5 decoration items.
            Assert.Single(backPack.appreciateTanks);
            Assert.Equal(5, backPack.appreciateTanks[0].tankDecItems.Count);
            Assert.Equal(3000, backPack.autoSellingSetting.sellingInterval);
            // 6010 stays held, while 6008, like 6001, leaves no key behind.
            Assert.True(backPack.propHold.ContainsKey(6010) && !backPack.propHold.ContainsKey(6008));
            Assert.Equal(1, backPack.propHold[6037]);

            // a consumable used from the backpack: the miracle entry; more than held is refused
            backPack.UseItem(6037, 1);
            Assert.Contains(Main.model.playerModel.collection.Keys, id => id > 13000 && id < 14000);
            // The count is taken after the first use, so the refused second use shows up as no
            // change.
            int known = Main.model.playerModel.collection.Count;
            backPack.UseItem(6037, 1);
            Assert.Equal(known, Main.model.playerModel.collection.Count);
        }

        [Fact]
        public void DressingTheCatFromTheDecorationTab()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            // 7001 and 7016 appear in the back layout, and 7004 appears in Layout4.
            foreach (int id in new[] { 7001, 7016, 7004 })
            {
                backPack.AddCatDec(id);
            }
            CatAnimatorCtrl cat = CatAnimatorCtrl.Instance;
            PageToolBox page = OpenToolBox();
            page.btnDec.onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            Transform back = page.decContent.Find("mask/Content/Layout1");
            // Layout1 lists only the back decorations added here, after child 0.
            Assert.Equal(new[] { Text("L_7001"), Text("L_7016") }, Texts(back, "Text (Legacy) (1)"));
            // With nothing worn, the marker sits on child 0, the row that takes the decoration
            // off, as the later click on it shows.
            Assert.True(back.GetChild(0).Find("earnings").gameObject.activeSelf);

            // Choosing 7001 stores catDecBack and puts the sprite named dec_7001 on the cat.
            back.GetChild(1).GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            Assert.Equal(7001, backPack.curCatDec.catDecBack);
            Assert.Equal("dec_7001", cat.decBack.sprite.name);
            Assert.True(back.GetChild(1).Find("earnings").gameObject.activeSelf);
            Assert.False(back.GetChild(0).Find("earnings").gameObject.activeSelf);
            back.GetChild(2).GetComponent<Button>().onClick.Invoke();
            // 7016 plays as the Animator state dec_7016, with the Animator enabled.
            Assert.Equal("dec_7016", cat.decBack.GetComponent<Animator>().currentState);
            Assert.True(cat.decBack.GetComponent<Animator>().enabled);
            // Child 0 clears the back: catDecBack goes to 0 and the sprite to null.
            back.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(0, backPack.curCatDec.catDecBack);
            Assert.Null(cat.decBack.sprite);

            // Layout4 child 1 puts 7004 on the basket.
            page.decContent.Find("mask/Content/Layout4").GetChild(1).GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(0.05f, 3);
            Assert.Equal("dec_7004", cat.decBasket.sprite.name);
            // Layout5 child 2 selects hat 7152, which was not added here, and swaps the cat's
            // SpriteRenderer material to hatMaterials[2].
            page.decContent.Find("mask/Content/Layout5").GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(7152, backPack.curCatDec.catDecHat);
            Assert.Same(cat.hatMaterials[2], cat.GetComponent<SpriteRenderer>().material);
            // Quit writes the backpack save, and loading it back shows that the chosen hat and
            // basket persisted.
            PlayerHost.Quit();
            Assert.True(Main.dataSave.TryLoad(Main.consts.BACKPACKDATA_FILE_NAME, out BackPackData saved));
            Assert.Equal(7152, saved.curCatDec.catDecHat);
            Assert.Equal(7004, saved.curCatDec.catDecBasket);
        }

        [Fact]
        public void DlcDecorationsShowOnlyWhenOwned()
        {
            EnterGameAfterGuide();
            PageToolBox page = OpenToolBox();
            page.btnDec.onClick.Invoke();
            Transform back = page.decContent.Find("mask/Content/Layout1");
            // With no DLC owned and nothing added, the back layout has no active rows.
            Assert.Empty(Texts(back, "Text (Legacy) (1)"));
            Main.popMgr.ClosePopup(Main.prefabPaths.PageToolBox);
            PlayerHost.Step(0.05f, 2);
            // ownedDlc is reached through the type, so the change outlives this test; the finally
            // block clears it and reloads the catalog.
            SteamApps.ownedDlc.Add(DLCManager.DLC1_APP_ID);
            try
            {
                // The catalog is reloaded so that the owned DLC's decorations are listed, which
                // here means one back row, L_75101.
                DLCManager.Instance().LoadDLCCatalog();
                page = OpenToolBox();
                page.btnDec.onClick.Invoke();
                back = page.decContent.Find("mask/Content/Layout1");
                Assert.Equal(new[] { Text("L_75101") }, Texts(back, "Text (Legacy) (1)"));
                back.GetChild(1).GetComponent<Button>().onClick.Invoke();
                PlayerHost.Step(0.05f, 3);
                Assert.Equal("dec_75101", CatAnimatorCtrl.Instance.decBack.sprite.name);
            }
            finally
            {
                SteamApps.ownedDlc.Clear();
                DLCManager.Instance().LoadDLCCatalog();
            }
        }

        static string Text(string key)
        {
            // The tests compare against localized text from Fg_language, not against raw keys.
            return Main.config.Fg_language.GetLanguageText(key);
        }

        // The texts of a layout's active rows, the template (child 0) left out unless from is 0.
        static List<string> Texts(Transform layout, string path, int from = 1)
        {
            List<string> texts = new List<string>();
            for (int i = from; i < layout.childCount; i++)
            {
                // Inactive rows are skipped, so a row hidden after its count reaches 0 drops out
                // of the list.
                if (layout.GetChild(i).gameObject.activeSelf)
                {
                    texts.Add(layout.GetChild(i).Find(path).GetComponent<Text>().text);
                }
            }
            return texts;
        }

        PageToolBox OpenToolBox()
        {
            // Opens the toolbox through the HUD button via OpenPage.
            return OpenPage<PageToolBox>(Scenes.hud.btnToolbox);
        }
    }
}
