/*
 * Builds the catalogue, map and upgrade pages in code, adding the child objects and components
 * their fields and rows are looked up by, then registers each under its PrefabPaths address
 * through Scenes.Prefab. Register has to run before anything loads those addresses. Each Make
 * method only builds the page; Register wraps the result first in Scenes.WithTips and then in
 * Scenes.Closable. The catalogue rows share one template from Row, and each catalogue adds its own
 * extra image children to it.
 */
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The pages the HUD and the campsite open: the catalogue, the map and the upgrades.
    public static class PagePrefabs
    {
        public static void Register()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            Scenes.Prefab(paths.PageCataLog, Scenes.Closable(Scenes.WithTips(MakePageCataLog())));
            Scenes.Prefab(paths.PageMap, Scenes.Closable(Scenes.WithTips(MakePageMap())));
            Scenes.Prefab(paths.PageUpgrade, Scenes.Closable(Scenes.WithTips(MakePageUpgrade())));
        }

        // The catalogue as its prefab holds it: the four tab buttons, each page's title and its row template.
        static PageCataLog MakePageCataLog()
        {
            PageCataLog page = PlayerHost.Make<PageCataLog>("PageCataLog", null, false);
            foreach (Button tab in new[] { page.btnFishCatalog, page.btnTreasureCatalog, page.btnMiracleCatalog, page.btnFriendCatalog })
            {
                tab.gameObject.AddComponent<Image>();
            }
            // The four catalogue titles get the same progress bar: a slide image, a percentage
            // text and a gift whose collected mark starts inactive.
            foreach (Transform title in new[] { page.spotTitle, page.treasureTitle, page.miracleTitle, page.friendTitle })
            {
                PlayerHost.Child(title.gameObject, "slideBg/slide", typeof(Image));
                PlayerHost.Child(title.gameObject, "slideBg/percentage", typeof(Text));
                PlayerHost.Child(title.gameObject, "slideBg/gift/gift");
                PlayerHost.Child(title.gameObject, "slideBg/gift/collected").SetActive(false);
            }
            // Only the spot title carries the spot name and its DLC icon.
            PlayerHost.Child(page.spotTitle.gameObject, "SpotNameLayout/SpotName", typeof(Text));
            PlayerHost.Child(page.spotTitle.gameObject, "SpotNameLayout/DLCIcon");
            // The fish row adds fish_glitter and btnReversal images, an Animation on the row and
            // an animated badge. The treasure row adds only a DLCIcon image, and the miracle row
            // adds an FX image and a plain badge.
            GameObject fish = Row(page.spotContent, "fish_glitter", "btnReversal");
            fish.AddComponent<Animation>();
            PlayerHost.Child(fish, "badge", typeof(Image), typeof(Animation));
            Row(page.treasureContent, "DLCIcon");
            GameObject miracle = Row(page.miracleContent, "fish/FX");
            PlayerHost.Child(miracle, "badge", typeof(Image));
            // Friends are not list rows but two fixed entries, friend0 and friend1. Each has four
            // texts, a picture, four favour fills f0 to f3, and three treasure slots t0 to t2,
            // each holding a question mark and an icon.
            for (int i = 0; i < 2; i++)
            {
                GameObject friend = PlayerHost.Child(page.friendContent.gameObject, "friend" + i);
                PlayerHost.Child(friend, "questionMark");
                PlayerHost.Child(friend, "DLCIcon");
                foreach (string text in new[] { "name", "birthday", "wish/curWish", "brief" })
                {
                    PlayerHost.Child(friend, "npc/" + text, typeof(Text));
                }
                PlayerHost.Child(friend, "npc/Image", typeof(Image));
                for (int j = 0; j < 4; j++)
                {
                    PlayerHost.Child(friend, "npc/favorability/f" + j + "/fill", typeof(Image));
                }
                for (int j = 0; j < 3; j++)
                {
                    PlayerHost.Child(friend, "npc/treasureGroup/t" + j + "/QuestionMark");
                    PlayerHost.Child(friend, "npc/treasureGroup/t" + j + "/icon", typeof(Image));
                }
            }
            // Six new materials are appended to the page's Materials list.
            for (int i = 0; i < 6; i++)
            {
                page.Materials.Add(new Material());
            }
            return page;
        }

        // A catalogue row template: the button, its tip and new mark, rarity, picture and name.
        static GameObject Row(Transform content, params string[] extra)
        {
            // Every row object is named item and carries a Button, an ItemTipsBtn and a
            // DiableNewSign. Each extra path becomes a child with an Image, so Row(content,
            // "DLCIcon") adds one DLCIcon image after the shared Rarity, fish, name and New
            // children.
            GameObject row = PlayerHost.Child(content.gameObject, "item", typeof(Button), typeof(ItemTipsBtn), typeof(DiableNewSign));
            PlayerHost.Child(row, "Rarity", typeof(Image));
            PlayerHost.Child(row, "fish", typeof(Image));
            PlayerHost.Child(row, "name", typeof(Text));
            PlayerHost.Child(row, "New");
            foreach (string path in extra)
            {
                PlayerHost.Child(row, path, typeof(Image));
            }
            return row;
        }

        // The map page as its prefab holds it: a button per spot, named Spot_<id>, and the car.
        static PageMap MakePageMap()
        {
            PageMap page = PlayerHost.Make<PageMap>("PageMap", null, false);
            // The loop bound is inclusive, so six buttons are made, Spot_2001 through Spot_2006.
            for (int id = 2001; id <= 2006; id++)
            {
                PlayerHost.Child(page.spotContent.gameObject, "Spot_" + id, typeof(Button), typeof(ItemTipsBtn));
            }
            page.car.gameObject.AddComponent<Animation>();
            return page;
        }

        // The upgrade page as its prefab holds it: four rows (distance, strength, size, tank).
        static PageUpgrade MakePageUpgrade()
        {
            PageUpgrade page = PlayerHost.Make<PageUpgrade>("PageUpgrade", null, false);
            // Four rows, item0 to item3, each with five level marks, lv0 to lv4.
            for (int i = 0; i < 4; i++)
            {
                GameObject item = PlayerHost.Child(page.levelUpContent.gameObject, "item" + i, typeof(Button), typeof(ItemTipsBtn));
                for (int j = 0; j < 5; j++)
                {
                    PlayerHost.Child(item, "SecondaryLv/lv" + j, typeof(Image), typeof(Animation));
                }
                // The extra text and the level-up font start inactive, while the level-up particle
                // system and the other children stay active.
                PlayerHost.Child(item, "extra", typeof(Text), typeof(Animation)).SetActive(false);
                PlayerHost.Child(item, "Text (Legacy) (1)", typeof(Text), typeof(Animation));
                PlayerHost.Child(item, "Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(item, "price/Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(item, "price/icon");
                PlayerHost.Child(item, "FXlevelUp/font").SetActive(false);
                PlayerHost.Child(item, "FXlevelUp", typeof(ParticleSystem));
                // The PageUpgradeAnimCtrl is wired by hand to the Image and Animator added on its
                // own object.
                GameObject image = PlayerHost.Child(item, "Image", typeof(Image), typeof(Animator));
                PageUpgradeAnimCtrl anim = image.AddComponent<PageUpgradeAnimCtrl>();
                anim.image = image.GetComponent<Image>();
                anim.animator = image.GetComponent<Animator>();
            }
            return page;
        }
    }
}
