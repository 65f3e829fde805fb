using System.Collections.Generic;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The NPCs' dialog and task prefabs, the award and the mini-game, and what each spot holds for its NPCs and the aid sign.
    public static class NpcPrefabs
    {
        // The NPCs of spots 2001-2005: Fg_spot's initial_friend and secondary_friend (a friend id / 10); 2006 has none.
        static readonly int[][] spotNpcs = { new[] { 802, 804 }, new[] { 803, 805 }, new[] { 806, 807 }, new[] { 808, 809 }, new[] { 810, 811 } };

        public static void Register()
        {
            PrefabPaths paths = global::Framework.Main.prefabPaths;
            Scenes.Prefab(paths.DialogBox, MakeDialogBox());
            Scenes.Prefab(paths.DialogBoxChoice, MakeDialogBoxChoice());
            Scenes.Prefab(paths.PageCommit, Scenes.Closable(MakePageCommit()));
            Scenes.Prefab(paths.AwardAni, PlayerHost.Make<AwardAni>("AwardAni", null, false));
            Scenes.Prefab(paths.MiniGameZone, MakeMiniGame());
        }

        // What a spot's prefab holds beside the cat: its NPCs and the aid sign.
        public static void AddNpcsAndAid(Spot spot, int id)
        {
            if (id - 2001 < spotNpcs.Length)
            {
                AddNpcs(spot, spotNpcs[id - 2001]);
            }
            AddAidSign(spot);
        }

        // The spot's NPCs' objects under NpcControl, clickable in the spot.
        static void AddNpcs(Spot spot, int[] ids)
        {
            NpcControl control = PlayerHost.Child<NpcControl>(spot.gameObject, "Npcs");
            control.npcs = new List<GameObject>();
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject npc = PlayerHost.Child(control.gameObject, ids[i].ToString(), typeof(Animator), typeof(PolygonCollider2D));
                npc.transform.localPosition = new Vector3(10 + 10 * i, 0, 0);
                PlayerHost.Child(npc, "ChatSign");
                PlayerHost.Child(npc, "outline", typeof(SpriteRenderer));
                PlayerHost.Child(npc, "img", typeof(SpriteRenderer));
                PlayerHost.Child(npc, "img1").SetActive(false);
                control.npcs.Add(npc);
                spot.clickItems.Add(npc.GetComponent<PolygonCollider2D>());
            }
        }

        // The aid sign the cat shows: a click item named btnAid.
        static void AddAidSign(Spot spot)
        {
            GameObject btnAid = PlayerHost.Child(spot.gameObject, "btnAid", typeof(PolygonCollider2D));
            btnAid.transform.localPosition = new Vector3(300, 300, 0);
            btnAid.SetActive(false);
            spot.clickItems.Add(btnAid.GetComponent<PolygonCollider2D>());
            CatAnimatorCtrl cat = spot.GetComponentInChildren<CatAnimatorCtrl>(true);
            Object.Destroy(cat.exclamation);
            cat.exclamation = btnAid;
        }

        // The NPC's dialog: the text box, clicked to go on, with the favour bars.
        static DialogBox MakeDialogBox()
        {
            DialogBox box = Scenes.With(PlayerHost.Make<DialogBox>("DialogBox", null, false), typeof(Button));
            Bars(box.favorabilityContent);
            return box;
        }

        // The NPC's task dialog: its two answer buttons with their texts, and the favour bars.
        static DialogBoxChoice MakeDialogBoxChoice()
        {
            DialogBoxChoice choice = PlayerHost.Make<DialogBoxChoice>("DialogBoxChoice", null, false);
            choice.btnSubmit.gameObject.AddComponent<Text>();
            choice.btnNotSubmit.gameObject.AddComponent<Text>();
            Bars(choice.favorabilityContent);
            return choice;
        }

        // The task's hand-in page: the basket's fish as rows of a list, each marked when it fits the task.
        static PageCommit MakePageCommit()
        {
            PageCommit page = PlayerHost.Make<PageCommit>("PageCommit", null, false);
            GameObject item = Scenes.List(page.svl);
            foreach (string image in new[] { "Rarity", "fish", "score", "task" })
            {
                PlayerHost.Child(item, image, typeof(Image));
            }
            foreach (string text in new[] { "price/price", "name", "weight" })
            {
                PlayerHost.Child(item, text, typeof(Text));
            }
            PlayerHost.Child(item, "fish/glitter");
            PlayerHost.Child(item, "fish/rainbowGlitter");
            PlayerHost.Child(item, "select");
            return page;
        }

        static void Bars(Transform content)
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerHost.Child(content.gameObject, "schedule" + i + "/fill", typeof(Image));
            }
        }

        // The mini-game zone: the slide bar and its trigger, the fish (inactive until the game starts).
        static MiniGame MakeMiniGame()
        {
            MiniGame game = PlayerHost.Make<MiniGame>("MiniGameZone", null, false);
            game.result.gameObject.SetActive(false);
            game.slideBar.gameObject.AddComponent<BoxCollider2D>();
            game.slideBar.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
            game.slideBarTrigger = PlayerHost.Child<BoxCollider2D>(game.gameObject, "SlideBarTrigger");
            GameObject fish = PlayerHost.Child(game.fishesContainer.gameObject, "Fish", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animation), typeof(MiniGameFish));
            PlayerHost.Child(fish, "GameObject/Image", typeof(Image));
            fish.SetActive(false);
            game.fish = fish.GetComponent<Rigidbody2D>();
            for (int i = 0; i < 6; i++)
            {
                game.colors.Add(Color.white);
            }
            return game;
        }
    }
}
