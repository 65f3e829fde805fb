using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // NPCs and the merchant: visits, dialogs, tasks and rewards.
    public class NpcTests : GameTest
    {
        public NpcTests()
        {
            Scenes.Prefab("Assets/Prefabs/Spot/Spot_2001.prefab", MakeSpotWithNpcs());
            Scenes.Prefab(Main.prefabPaths.DialogBox, MakeDialogBox());
            Scenes.Prefab(Main.prefabPaths.AwardAni, PlayerHost.Make<AwardAni>("AwardAni", null, false));
        }

        [Fact]
        public void NpcsArriveLeaveAndTheSecondUnlocksAfterEnoughFish()
        {
            EnterGameAfterGuide();
            MapInfo map = Main.model.mapModel.curMapInfo;
            NpcInfo first = map.unlockNpc[802];
            GameObject npc = Npc("802");
            Assert.False(npc.activeSelf);

            PlayerHost.Run(121f, 1f);
            Assert.True(npc.activeSelf);
            Assert.True(first.isShowing);
            Assert.Equal(1, first.arrivalNum);
            Assert.InRange(first.remainLeaveTime, Consts.NPC_LEAVE_TIME * 1000 - 2000, Consts.NPC_LEAVE_TIME * 1000);

            PlayerHost.Run(Consts.NPC_LEAVE_TIME, 1f);
            Assert.Contains("Leave", npc.GetComponent<Animator>().triggers);
            Assert.False(first.isShowing);
            Assert.InRange(first.remainRefreshTime, 1, Consts.NPC_ARRIVAL_MAX_TIME * 1000);

            map.totalFishesCaught = Consts.Instance().UNLOCK_NPC_FISH_NUMBER - 1;
            Assert.False(map.unlockNpc.ContainsKey(804));
            for (int i = 0; i < 600 && map.totalFishesCaught < Consts.Instance().UNLOCK_NPC_FISH_NUMBER; i++)
            {
                clips.Run(1f);
            }
            Assert.True(map.unlockNpc.ContainsKey(804));
            PlayerHost.Run(121f, 1f);
            Assert.True(Npc("804").activeSelf);
        }

        [Fact]
        public void ClickingAnNpcTypesItsDialogPageByPageAndGivesTheGift()
        {
            EnterGameAfterGuide();
            PlayerHost.Run(121f, 1f);
            NpcInfo otto = Main.model.mapModel.curMapInfo.unlockNpc[802];
            otto.gift = 6031;

            Click(new Vector3(10, 0, 0));
            DialogBox box = Tip<DialogBox>();
            string first = Main.config.Fg_language.GetLanguageText("L_8020000_1");
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_802"), box.targetName.text);
            Assert.True(box.text.text.Length < first.Length && first.StartsWith(box.text.text));
            PlayerHost.Run(3f, 0.02f);
            Assert.Equal(first, box.text.text);
            Assert.True(box.sign.activeSelf);

            Button next = box.GetComponent<Button>();
            next.onClick.Invoke();
            PlayerHost.Step(0.02f);
            next.onClick.Invoke();
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_8020000_2"), box.text.text);
            next.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);

            Assert.Equal(1, Main.model.backPackModel.propHold[6031]);
            Assert.Equal(0, otto.gift);
            Assert.Equal(1, otto.favorabilityLevel);
            Assert.False(box.gameObject.activeSelf);
            AwardAni award = Tip<AwardAni>();
            Assert.Equal("", award.number.text);
            PlayerHost.Run(4.5f, 0.5f);
            Assert.False(award.gameObject.activeSelf);
        }

        private static void Click(Vector3 position)
        {
            PlayerHost.SetMouse(position);
            PlayerHost.Step();
            PlayerHost.MouseDown(0);
            PlayerHost.Step();
            PlayerHost.MouseUp(0);
            PlayerHost.Step(1f / 60f, 3);
        }

        private static T Tip<T>() where T : Component
        {
            return Scenes.Find<T>("lowTipLayer");
        }

        private static GameObject Npc(string id)
        {
            return Scenes.game.spotContent.GetChild(0).Find("Npcs/" + id).gameObject;
        }

        // Spot 2001 as its prefab holds it: the NPCs' objects under NpcControl, clickable in the spot.
        private static Spot MakeSpotWithNpcs()
        {
            Spot spot = Scenes.MakeSpot(2001);
            NpcControl control = PlayerHost.Child<NpcControl>(spot.gameObject, "Npcs");
            control.npcs = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                GameObject npc = PlayerHost.Child(control.gameObject, (802 + 2 * i).ToString(), typeof(Animator), typeof(PolygonCollider2D));
                npc.transform.localPosition = new Vector3(10 + 10 * i, 0, 0);
                PlayerHost.Child(npc, "ChatSign");
                PlayerHost.Child(npc, "outline", typeof(SpriteRenderer));
                PlayerHost.Child(npc, "img", typeof(SpriteRenderer));
                PlayerHost.Child(npc, "img1").SetActive(false);
                control.npcs.Add(npc);
                spot.clickItems.Add(npc.GetComponent<PolygonCollider2D>());
            }
            return spot;
        }

        private static DialogBox MakeDialogBox()
        {
            DialogBox box = Scenes.With(PlayerHost.Make<DialogBox>("DialogBox", null, false), typeof(Button));
            for (int i = 0; i < 4; i++)
            {
                PlayerHost.Child(box.favorabilityContent.gameObject, "schedule" + i + "/fill", typeof(Image));
            }
            return box;
        }
    }
}
