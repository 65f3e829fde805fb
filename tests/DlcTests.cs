using System;
using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DlcTests : GameTest
    {
        public DlcTests()
        {
            Scenes.Prefab(Main.prefabPaths.PageShop, BuildPageShop());
            Scenes.Prefab(Main.prefabPaths.PageToolBox, BuildPageToolBox());
        }

        // The texts of the shown rows under a list (its first child is the row template).
        static List<string> Shown(Transform list, string label)
        {
            List<string> names = new List<string>();
            for (int i = 1; i < list.childCount; i++)
            {
                if (list.GetChild(i).gameObject.activeSelf)
                {
                    names.Add(list.GetChild(i).Find(label).GetComponent<Text>().text);
                }
            }
            return names;
        }

        // The names on the shown items of the tank decorations' scroll list.
        static List<string> Shown(ScrollViewList list)
        {
            List<string> names = new List<string>();
            foreach (Text name in list.GetComponent<ScrollRect>().content.GetComponentsInChildren<Text>())
            {
                if (name.name == "name" && name.transform.parent.gameObject.activeSelf)
                {
                    names.Add(name.text);
                }
            }
            return names;
        }

        static T Reopen<T>(string path) where T : BaseScriptPopup
        {
            Main.popMgr.ClosePopup(path);
            Main.popMgr.OpenPopup(path);
            PlayerHost.Step(1f / 60f, 3);
            return Scenes.Find<T>("pageLayer");
        }

        [Fact]
        public void DlcContentIsHiddenUntilOwnedAndAGrantShowsIt()
        {
            EnterGameAfterGuide();
            Assert.False(DLCManager.HasDLC1() || DLCManager.HasDLC2());
            BackPackModel backPack = Main.model.backPackModel;
            backPack.businessmanInfo.level = 9;
            backPack.banRefreshItem.Add(5014);
            string ticket2006 = Main.config.Fg_language.GetLanguageText(Main.config.Fg_item.GetValue(6006).name);
            string umbrella = Main.config.Fg_language.GetLanguageText("L_" + DLCManager.DLC1_UMBRELLA);

            PageShop shop = Reopen<PageShop>(Main.prefabPaths.PageShop);
            Assert.DoesNotContain(ticket2006, Shown(shop.propContent, "Text (Legacy) (4)"));
            Assert.NotEmpty(Shown(shop.propContent, "Text (Legacy) (4)"));
            PageToolBox toolBox = Reopen<PageToolBox>(Main.prefabPaths.PageToolBox);
            toolBox.btnDec.onClick.Invoke();
            Transform backs = toolBox.decContent.Find("mask/Content/Layout1");
            Assert.DoesNotContain(umbrella, Shown(backs, "Text (Legacy) (1)"));
            backPack.incomeTank.tankDecItems.Add(new TankDecItem(75002, 0f, 0f));
            PageTankDecoration ornaments = BuildTankDecoration();
            ornaments.gameObject.SetActive(true);
            PlayerHost.Step(1f / 60f, 3);
            Assert.DoesNotContain("Moon Gate", Shown(ornaments.svl));
            Main.model.playerModel.collection[17006] = new FishCataLogInfo(true, 1f);
            Assert.Equal(0f, Common.Instance().GetTreasuresCompletionRate());

            SteamApps.ownedDlc.Add(DLCManager.DLC1_APP_ID);
            SteamApps.ownedDlc.Add(DLCManager.DLC2_APP_ID);
            DLCManager.Instance().LoadDLCCatalog();
            Assert.True(DLCManager.HasDLC1() && DLCManager.HasDLC2());
            Assert.True(Common.Instance().GetTreasuresCompletionRate() > 0f);

            shop = Reopen<PageShop>(Main.prefabPaths.PageShop);
            Assert.Contains(ticket2006, Shown(shop.propContent, "Text (Legacy) (4)"));
            toolBox = Reopen<PageToolBox>(Main.prefabPaths.PageToolBox);
            toolBox.btnDec.onClick.Invoke();
            backs = toolBox.decContent.Find("mask/Content/Layout1");
            Assert.Contains(umbrella, Shown(backs, "Text (Legacy) (1)"));
            backs.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(DLCManager.DLC1_UMBRELLA, backPack.curCatDec.catDecBack);
            ornaments.gameObject.SetActive(false);
            ornaments.gameObject.SetActive(true);
            PlayerHost.Step(1f / 60f, 3);
            Assert.Contains("Moon Gate", Shown(ornaments.svl));
            Assert.Contains("Star Lantern", Shown(ornaments.svl));
            Assert.DoesNotContain("Paper Crane", Shown(ornaments.svl));
        }

        // A row as the shop, the toolbox and their lists clone it.
        static GameObject Row(Transform list)
        {
            GameObject row = PlayerHost.Child(list.gameObject, "item", typeof(Button), typeof(Image), typeof(Animator), typeof(ItemTipsBtn));
            foreach (string label in new[] { "Text (Legacy) (1)", "Text (Legacy) (2)", "Text (Legacy) (3)", "Text (Legacy) (4)", "price/Text (Legacy) (2)" })
            {
                PlayerHost.Child(row, label, typeof(Text));
            }
            PlayerHost.Child(row, "fish", typeof(Image));
            PlayerHost.Child(row, "price/icon");
            PlayerHost.Child(row, "SoldOut");
            PlayerHost.Child(row, "earnings");
            return row;
        }

        static Button Tab(GameObject page, string name)
        {
            return PlayerHost.Child(page, name, typeof(Button), typeof(Image), typeof(RectTransform)).GetComponent<Button>();
        }

        static PageShop BuildPageShop()
        {
            PageShop shop = PlayerHost.Make<PageShop>("PageShop", null, false);
            shop.btnItem = Tab(shop.gameObject, "btnItem");
            shop.btnDec = Tab(shop.gameObject, "btnDec");
            PlayerHost.Fill(shop);
            foreach (Transform list in new[] { shop.baitContent, shop.propContent, shop.catDecContent, shop.tankDecContent })
            {
                Row(list);
            }
            return shop;
        }

        // The decorating panel of the tank page, which the tank shows in its decorating mode.
        static PageTankDecoration BuildTankDecoration()
        {
            PageTankDecoration page = PlayerHost.Make<PageTankDecoration>("PageTankDecoration", null, false);
            GameObject go = page.gameObject;
            page.btnItems = Tab(go, "btnItems");
            page.btnLight = Tab(go, "btnLight");
            page.btnFrame = Tab(go, "btnFrame");
            page.btnSand = Tab(go, "btnSand");
            page.btnWall = Tab(go, "btnWall");
            page.svl = PlayerHost.Child<ScrollViewList>(go, "svl");
            ScrollRect scroll = page.svl.gameObject.AddComponent<ScrollRect>();
            page.svl.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 400);
            scroll.content = PlayerHost.Child(page.svl.gameObject, "Content", typeof(GridLayoutGroup)).GetComponent<RectTransform>();
            scroll.content.sizeDelta = new Vector2(600, 0);
            page.svl.Item = PlayerHost.Child(page.svl.gameObject, "Item", typeof(Animator), typeof(Button));
            PlayerHost.Child(page.svl.Item, "number", typeof(Text));
            PlayerHost.Child(page.svl.Item, "name", typeof(Text));
            PlayerHost.Child(page.svl.Item, "fish", typeof(Image));
            PlayerHost.Child(page.svl.Item, "Rarity", typeof(Image));
            PlayerHost.Child(page.svl.Item, "earnings");
            PlayerHost.Fill(page);
            return page;
        }

        static PageToolBox BuildPageToolBox()
        {
            PageToolBox toolBox = PlayerHost.Make<PageToolBox>("PageToolBox", null, false);
            GameObject go = toolBox.gameObject;
            toolBox.btnBait = Tab(go, "btnBait");
            toolBox.btnProp = Tab(go, "btnProp");
            toolBox.btnDec = Tab(go, "btnDec");
            toolBox.propSvl = PlayerHost.Child<ScrollViewList>(go, "props/propSvl");
            PlayerHost.Fill(toolBox);
            for (int i = 1; i <= 5; i++)
            {
                Row(PlayerHost.Child(toolBox.gearContent.gameObject, "mask/Content/Layout" + i).transform);
                Row(PlayerHost.Child(toolBox.decContent.gameObject, "mask/Content/Layout" + i).transform);
                PlayerHost.Child(toolBox.decContent.gameObject, "mask/Content/title" + i + "/Text", typeof(Text));
            }
            return toolBox;
        }
    }
}
