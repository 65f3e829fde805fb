using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace Example
{
    // The fish tank's prefabs: the tank with its decoration panel, the page that moves fish between the
    // basket and the tanks, the fish, bait and gifts the tank shows, and the decorations placed in it.
    public static class TankPrefabs
    {
        public static void Register()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            Scenes.Prefab(paths.Tank, Scenes.Closable(MakeTank()));
            Scenes.Prefab(paths.PagefishTank, Scenes.Closable(Scenes.WithTips(MakePageFishTank())));
            Scenes.Prefab(paths.Fish, PlayerHost.Make<Fish>("Fish", null, false));
            Scenes.Prefab(paths.Bait, PlayerHost.Make<Image>("Bait", null, false));
            Scenes.Prefab(paths.FishGift, PlayerHost.Make<FishGift>("FishGift", null, false));
            // the shop's ornaments (commodities of type 4, 75xx), a new tank's own (7547-7560),
            // the treasures (fish 17xxx) and DLC1's ornaments
            int[][] ranges = { new[] { 7501, 7522 }, new[] { 7547, 7560 }, new[] { 17001, 17006 }, new[] { 75001, 75003 } };
            foreach (int[] range in ranges)
            {
                for (int id = range[0]; id <= range[1]; id++)
                {
                    Scenes.Prefab("Assets/Prefabs/TankDec/TankDec_" + id + ".prefab", MakeDecor(id));
                }
            }
        }

        // The tank: its name plate, the fish, bait and gift references and the decoration
        // panel with its tab buttons and row template.
        static Tank MakeTank()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            Tank tank = PlayerHost.Make<Tank>("Tank", null, false);
            tank.gameObject.AddComponent<Animator>();
            tank.FishReference = new AssetReference(paths.Fish);
            tank.BaitReference = new AssetReference(paths.Bait);
            tank.GiftReference = new AssetReference(paths.FishGift);
            PlayerHost.Child(tank.tankName.gameObject, "name", typeof(Text));
            PlayerHost.Child(tank.tankName.gameObject, "income/Text", typeof(Text));
            PageTankDecoration page = PlayerHost.Fill(tank.pageTankDecoration);
            foreach (Button button in new[] { page.btnItems, page.btnLight, page.btnFrame, page.btnSand, page.btnWall })
            {
                button.gameObject.AddComponent<Image>();
            }
            GameObject item = Scenes.List(page.svl, typeof(Animator));
            PlayerHost.Child(item, "number", typeof(Text));
            PlayerHost.Child(item, "fish", typeof(Image));
            PlayerHost.Child(item, "name", typeof(Text));
            PlayerHost.Child(item, "Rarity", typeof(Image));
            PlayerHost.Child(item, "earnings");
            return tank;
        }

        // The page that moves fish between the basket and a tank: its counters, tips and two fish lists.
        static PageFishTank MakePageFishTank()
        {
            PageFishTank page = PlayerHost.Make<PageFishTank>("PagefishTank", null, false);
            page.basketNum.gameObject.AddComponent<Animation>();
            page.tankNum.gameObject.AddComponent<Animation>();
            Scenes.With(page.btnPrice, typeof(ItemTipsBtn), typeof(Image));
            Scenes.With(page.btnRare, typeof(ItemTipsBtn), typeof(Image));
            foreach (ScrollViewList list in new[] { page.basketSvl, page.tankSvl })
            {
                GameObject item = Scenes.List(list);
                Scenes.FishRow(item);
            }
            return page;
        }

        // A decoration: the picture a click hits, the group that fades it and its move button.
        static DecorItem MakeDecor(int id)
        {
            DecorItem decor = Scenes.With(PlayerHost.Make<DecorItem>("TankDec_" + id, null, false), typeof(Image));
            decor.decorImage = PlayerHost.Child<Image>(decor.gameObject, "Image");
            decor.gameObject.AddComponent<CanvasGroup>();
            decor.moveButton.gameObject.AddComponent<Image>();
            return decor;
        }
    }
}
