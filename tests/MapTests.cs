/*
 * Tests of travelling between spots through the map page, opened via PopManager. Clicking a spot
 * button sets mapModel.curMapId at once and starts the car sound and animation. After about two
 * seconds the Main scene has swapped its spot content and campsite sprites. The tests also check
 * which bait the player keeps at the new spot, and that the cat's rest state carries correctly
 * across a spot change.
 */
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MapTests : GameTest
    {
        private PageMap OpenMap()
        {
            return OpenPage<PageMap>(Main.prefabPaths.PageMap);
        }

        [Fact]
        public void ChoosingAnUnlockedSpotLoadsItAndSwitchesABaitItCannotUse()
        {
            Game game = EnterGameAfterGuide();
            // After item 6003 is used, the map is expected to offer Spot_2003.
            Main.model.backPackModel.UseItem(Main.config.Fg_item.GetValue(6003), 1);
            Main.model.backPackModel.AddBait(3003, 5);
            Main.model.playerModel.baitId = 3003;
            Assert.Equal("camp_20010", game.campsiteSky.sprite.name);

            PageMap page = OpenMap();
            Button here = page.spotContent.Find("Spot_2001").GetComponent<Button>();
            Button there = page.spotContent.Find("Spot_2003").GetComponent<Button>();
            // The button for the current spot is disabled, and locked Spot_2002 is hidden.
            Assert.False(here.interactable);
            Assert.True(there.interactable && there.gameObject.activeSelf);
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_2003"), Hover(there).nameText.text);
            Assert.False(page.spotContent.Find("Spot_2002").gameObject.activeSelf);

            // curMapId changes immediately, while loading the new spot waits for the car, hence
            // PlayerHost.Run(2f) before the scene checks.
            there.onClick.Invoke();
            Assert.Equal(2003, Main.model.mapModel.curMapId);
            Assert.True(AudioManager.Instance.sounds.Find(s => s.clip.name == "sfx_car").source.isPlaying);
            Assert.True(page.car.GetComponent<Animation>().isPlaying);
            PlayerHost.Run(2f);

            Assert.False(Main.popMgr.IsHaveOpenPopup());
            // A single child means the old spot was removed when the new one was loaded.
            Assert.Equal(1, game.spotContent.childCount);
            Assert.StartsWith("Spot_2003", game.spotContent.GetChild(0).name);
            Assert.Equal("camp_20030", game.campsiteSky.sprite.name);
            Assert.Equal("camp_20031", game.campsiteScene.sprite.name);
            // The chosen bait must be usable at 2003 and be either plain bait 3001 or one still
            // held.
            int bait = Main.model.playerModel.baitId;
            Assert.Contains(bait, Main.config.Fg_spot.GetValue(2003).bait_usable);
            Assert.True(bait == 3001 || Main.model.backPackModel.baitHold.ContainsKey(bait));
            Assert.True(Steamworks.SteamUserStats.achievements.ContainsKey("ACH_FIRST_ENTER_MAP_3"));
        }

        [Fact]
        public void ABaitUsableAtTheNewSpotIsKeptElseThePlainBaitWhenNoneUsableIsHeld()
        {
            EnterGameAfterGuide();
            BackPackModel backPack = Main.model.backPackModel;
            // Removing 3002 leaves 3003 as the only non-plain bait held; the 3 s run lets the cat
            // start fishing first.
            backPack.UseItem(Main.config.Fg_item.GetValue(6002), 1);
            backPack.UseItem(Main.config.Fg_item.GetValue(6004), 1);
            backPack.AddBait(3003, 5);
            Main.model.playerModel.baitId = 3003;
            backPack.baitHold.Remove(3002);
            clips.Run(3f);

            OpenMap().spotContent.Find("Spot_2002").GetComponent<Button>().onClick.Invoke();
            clips.Run(2f);
            Assert.Equal(2002, Main.model.mapModel.curMapId);
            // 3003 is kept because it is usable at 2002.
            Assert.Equal(3003, Main.model.playerModel.baitId);
            // the cat at the new spot casts and fishes on
            clips.Run(120f);
            Assert.NotEmpty(backPack.fishBasket);

            OpenMap().spotContent.Find("Spot_2004").GetComponent<Button>().onClick.Invoke();
            PlayerHost.Run(2f);
            Assert.Equal(2004, Main.model.mapModel.curMapId);
            // The test expects no held bait to be usable at 2004, so the bait falls back to plain
            // 3001.
            Assert.Equal(3001, Main.model.playerModel.baitId);
        }

        [Fact]
        public void ASpotChangeWhileTheCatRestsLeavesNoTeaBreakOnceThereIsRoom()
        {
            EnterGameAfterGuide();
            Main.model.backPackModel.UseItem(Main.config.Fg_item.GetValue(6002), 1);
            var basket = Main.model.backPackModel.fishBasket;
            while (basket.Count < Main.model.playerModel.basketCapacity)
            {
                basket.Add(new FishInfo(true, 19901));
            }
            // A full basket and 60 s bring the cat to rest before the spot change.
            clips.Run(60f);

            OpenMap().spotContent.Find("Spot_2002").GetComponent<Button>().onClick.Invoke();
            clips.Run(5f);
            Assert.Equal(2002, Main.model.mapModel.curMapId);
            // A huge capacity frees room, so the rest ends at the new spot.
            Main.model.playerModel.basketCapacity = 100000;
            clips.Run(5f);
            var triggers = CatAnimatorCtrl.Instance.anim.triggers;
            // The latest RestOver marks where the rest ended. The range checked afterwards starts
            // at that trigger and covers the following 90 s.
            int seen = triggers.LastIndexOf("RestOver");
            Assert.True(seen >= 0);
            clips.Run(90f);
            Assert.DoesNotContain("DrinkTea", triggers.GetRange(seen, triggers.Count - seen));
        }
    }
}
