using System.Collections.Generic;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The stand-ins of the shop's, the basket's and the toolbox's pages and of the popups they open.
    public static class ShopPrefabs
    {
        public static void Register()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            // WithTips runs inside Closable and after MakeShop. This is needed because MakeShop
            // adds the ItemTipsBtn rows first.
            Scenes.Prefab(paths.PageShop, Scenes.Closable(Scenes.WithTips(MakeShop())));
            Scenes.Prefab(paths.PageBuy, Scenes.Closable(PlayerHost.Make<PageBuy>("PageBuy", null, false)));
            Scenes.Prefab(paths.AutoPurchasingSetting, Scenes.Closable(MakeAutoPurchasing()));
            Scenes.Prefab(paths.PageFishBasket, Scenes.Closable(Scenes.WithTips(MakeBasket())));
            Scenes.Prefab(paths.AutoSellingSetting, Scenes.Closable(MakeAutoSelling()));
            Scenes.Prefab(paths.PageToolBox, Scenes.Closable(Scenes.WithTips(MakeToolBox())));
            Scenes.Prefab(paths.PageUseItem, Scenes.Closable(PlayerHost.Make<PageUseItem>("PageUseItem", null, false)));
        }

        // The shop: its tab buttons and a row template in each of the four lists
        // (name, stock, price with its icon, picture, sold-out mark).
        static PageShop MakeShop()
        {
            PageShop shop = PlayerHost.Make<PageShop>("PageShop", null, false);
            shop.btnItem.gameObject.AddComponent<Image>();
            shop.btnDec.gameObject.AddComponent<Image>();
            // All four lists get the same hidden row template. WithTips still reaches the
            // template's ItemTipsBtn.
            foreach (Transform content in new[] { shop.baitContent, shop.propContent, shop.catDecContent, shop.tankDecContent })
            {
                GameObject row = PlayerHost.Child(content.gameObject, "item", typeof(Button), typeof(Animator), typeof(ItemTipsBtn));
                PlayerHost.Child(row, "Text (Legacy) (4)", typeof(Text));
                PlayerHost.Child(row, "Text (Legacy) (3)", typeof(Text));
                PlayerHost.Child(row, "price/Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(row, "price/icon");
                PlayerHost.Child(row, "fish", typeof(Image));
                PlayerHost.Child(row, "SoldOut");
                row.SetActive(false);
            }
            return shop;
        }

        // The auto-purchase popup: its switches, each with an Animation.
        static ProjectCode.AutoPurchasingSetting MakeAutoPurchasing()
        {
            ProjectCode.AutoPurchasingSetting auto = PlayerHost.Make<ProjectCode.AutoPurchasingSetting>("AutoPurchasingSetting", null, false);
            auto.btnTurnOn.gameObject.AddComponent<Animation>();
            auto.btnTurnOff.gameObject.AddComponent<Animation>();
            return auto;
        }

        // The basket: the sum, the sort buttons with their tips, the scroll list and its fish row template
        // (a fish row with lock, unlock, put, select, new and task marks).
        static PageFishBasket MakeBasket()
        {
            PageFishBasket page = PlayerHost.Make<PageFishBasket>("PageFishBasket", null, false);
            page.priceSumText = PlayerHost.Child<Text>(page.gameObject, "sum/priceSumText");
            foreach (Button b in new[] { page.btnWeight, page.btnPrice, page.btnRare, page.btnOrder })
            {
                b.gameObject.AddComponent<Image>();
                // These buttons get their tips box later, from WithTips in Register.
                b.gameObject.AddComponent<ItemTipsBtn>();
            }
            PlayerHost.Child(page.btnAllSelect.gameObject, "Text", typeof(Text));
            ((RectTransform)page.svl.transform).sizeDelta = new Vector2(100f, 1000f);
            ScrollRect scroll = page.svl.gameObject.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)PlayerHost.Child(page.svl.gameObject, "Content", typeof(GridLayoutGroup)).transform;
            // The page's content is the same RectTransform as the scroll's content.
            page.content = scroll.content;
            GameObject item = PlayerHost.Child(scroll.content.gameObject, "Item", typeof(Button), typeof(Animator), typeof(DiableNewSign));
            Scenes.FishRow(item);
            PlayerHost.Child(item, "Lock", typeof(Button));
            PlayerHost.Child(item, "Unlock", typeof(Button));
            PlayerHost.Child(item, "put/btnPut", typeof(Button));
            foreach (string name in new[] { "select", "New", "task" })
            {
                PlayerHost.Child(item, name);
            }
            page.svl.Item = item;
            return page;
        }

        // The auto-sell popup: three rarity, four quality and two version toggles, and its switches.
        static ProjectCode.AutoSellingSetting MakeAutoSelling()
        {
            ProjectCode.AutoSellingSetting popup = PlayerHost.Make<ProjectCode.AutoSellingSetting>("AutoSellingSetting", null, false);
            for (int i = 0; i < 9; i++)
            {
                // toggle0 to toggle2 go to rarity, toggle3 to toggle6 to quality, toggle7 and
                // toggle8 to version. For example, toggle5 is quality index 2.
                List<Toggle> list = i < 3 ? popup.rarityList : i < 7 ? popup.qualityList : popup.versionList;
                list.Add(PlayerHost.Child<Toggle>(popup.gameObject, "toggle" + i));
            }
            popup.btnTurnOn.gameObject.AddComponent<Animation>();
            popup.btnTurnOff.gameObject.AddComponent<Animation>();
            return popup;
        }

        // The toolbox: its tab buttons, the bait and chum layouts, the prop scroll list and the five
        // decoration layouts with their titles, each with a row template.
        static PageToolBox MakeToolBox()
        {
            PageToolBox page = PlayerHost.Make<PageToolBox>("PageToolBox", null, false);
            foreach (Button b in new[] { page.btnBait, page.btnProp, page.btnDec })
            {
                b.gameObject.AddComponent<Image>();
            }
            Row(PlayerHost.Child(page.gearContent.gameObject, "mask/Content/Layout1"), true);
            // Row returns the row itself, so the ItemTipsBtn is added to Layout2's template.
            Row(PlayerHost.Child(page.gearContent.gameObject, "mask/Content/Layout2"), true).AddComponent<ItemTipsBtn>();
            // Reparented under a new "props" child without keeping its world position.
            page.propSvl.transform.SetParent(PlayerHost.Child(page.gameObject, "props").transform, false);
            ScrollRect scroll = page.propSvl.gameObject.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)PlayerHost.Child(page.propSvl.gameObject, "Content", typeof(GridLayoutGroup)).transform;
            page.propSvl.Item = Row(scroll.content.gameObject, true);
            page.propSvl.Item.AddComponent<ItemTipsBtn>();
            for (int i = 1; i <= 5; i++)
            {
                // title1 to title5, each with a Layout of the same number whose rows have no
                // count.
                PlayerHost.Child(page.decContent.gameObject, "mask/Content/title" + i, typeof(Text));
                Row(PlayerHost.Child(page.decContent.gameObject, "mask/Content/Layout" + i), false);
            }
            return page;
        }

        // A row template: a button with a name, a count, a picture and a "current" mark.
        static GameObject Row(GameObject parent, bool count)
        {
            GameObject row = PlayerHost.Child(parent, "Item", typeof(Button), typeof(Image));
            PlayerHost.Child(row, "Text (Legacy) (1)", typeof(Text));
            PlayerHost.Child(row, "fish", typeof(Image));
            PlayerHost.Child(row, "earnings");
            if (count)
            {
                // Only rows with a count get the second text.
                PlayerHost.Child(row, "Text (Legacy) (2)", typeof(Text));
            }
            return row;
        }
    }
}
