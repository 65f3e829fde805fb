/*
 * Drives the catalogue page through the live model. The tests seed
 * Main.model.playerModel.collection and an NPC's favorability, open PageCataLog with the HUD's
 * collection button, then read the texts, sprites, fill amounts and flags the page shows. The
 * first test walks the four tabs and checks each kind of entry and each completion percentage. The
 * second fills spot 2001 with every goal, then checks the reward gift and that paging wraps both
 * ways; its reward change shows only after the pages are turned.
 */
using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CataLogTests : GameTest
    {
        private PageCataLog OpenCataLog()
        {
            return OpenPage<PageCataLog>(Scenes.hud.btnCollection);
        }

        /// <summary>
        /// Transform.Find returns null for a path that does not exist, so a wrong path ends the
        /// test with a null reference rather than a failed assert.
        /// </summary>
        private static string TextOf(Transform parent, string path)
        {
            return parent.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Expected names come from the language table rather than literals, so the asserts hold
        /// whichever language the config loads.
        /// </summary>
        private static string Lang(string key)
        {
            return Main.config.Fg_language.GetLanguageText(key);
        }

        [Fact]
        public void TheCatalogueShowsFishBySpotTreasuresMiraclesAndFriendsWithTheirRates()
        {
            EnterGameAfterGuide();
            Dictionary<int, FishCataLogInfo> collection = Main.model.playerModel.collection;
            // A caught fish with its glitter goal, two caught and a badge not yet shown; the badge
            // animation and stamp sound checked below follow from newBadge being set.
            FishCataLogInfo caught = new FishCataLogInfo(true, 0.5f) { gotNum = 2, newBadge = true };
            caught.goalsCompleted.Add(FishGoals.GlitterUnlocked);
            collection[10101] = caught;
            // A null entry marks a fish seen but not caught: it still shows its own sprite, unlike
            // a fish with no entry at all.
            collection[10102] = null;
            collection[17001] = new FishCataLogInfo(false, 1f) { gotNum = 1 };
            collection[13001] = new FishCataLogInfo(false, 10f) { gotNum = 1, isNew = false };
            NpcInfo friend = Main.model.mapModel.curMapInfo.unlockNpc[802];
            friend.favorabilityLevel = 1;

            PageCataLog page = OpenCataLog();
            Assert.True(page.fishCatalogObject.activeSelf);
            Assert.Equal("1 / 5", page.pageText.text);
            Assert.Equal(Lang("L_2001"), TextOf(page.spotTitle, "SpotNameLayout/SpotName"));
            // 10101 earns one point for being caught and one for its glitter goal, out of 24 for
            // the spot: 2 / 24 = 0.0833, shown with two decimals as 8.33%.
            Assert.Equal("8.33%", TextOf(page.spotTitle, "slideBg/percentage"));
            Assert.Equal(2f / 24f, page.spotTitle.Find("slideBg/slide").GetComponent<Image>().fillAmount, 4);

            Transform fish = page.spotContent.GetChild(1);
            Assert.Equal(Lang("L_10101"), TextOf(fish, "name"));
            Assert.Equal(Lang("L_10101"), Hover(fish).nameText.text);
            Assert.True(fish.Find("btnReversal").gameObject.activeSelf);
            Assert.Equal("Badge1", fish.Find("badge").GetComponent<Image>().sprite.name);
            // Opening the page plays the stamp for a badge marked new and clears newBadge
            // afterwards.
            Assert.True(fish.Find("badge").GetComponent<Animation>().isPlaying);
            Assert.True(page.stampAudio.isPlaying);
            Assert.False(caught.newBadge);
            // The New marker is apart from the badge flag: it stays until the entry is clicked,
            // which clears isNew and plays the entry's animation.
            Assert.True(fish.Find("New").gameObject.activeSelf);
            fish.GetComponent<Button>().onClick.Invoke();
            Assert.False(caught.isNew);
            Assert.False(fish.Find("New").gameObject.activeSelf);
            Assert.True(fish.GetComponent<Animation>().isPlaying);

            // Child 2 holds the null entry, child 3 no entry: both hide the name, but only the
            // seen fish keeps its sprite and can be clicked.
            Transform revealed = page.spotContent.GetChild(2);
            Transform unknown = page.spotContent.GetChild(3);
            Assert.Equal("???", TextOf(revealed, "name"));
            Assert.Equal("fish_10102", revealed.Find("fish").GetComponent<Image>().sprite.name);
            Assert.True(revealed.GetComponent<Button>().interactable);
            Assert.Equal("???", TextOf(unknown, "name"));
            Assert.Equal("fish_0", unknown.Find("fish").GetComponent<Image>().sprite.name);
            Assert.False(unknown.GetComponent<Button>().interactable);
            Assert.Equal(7, page.spotContent.childCount);

            page.btnRightPage.onClick.Invoke();
            Assert.Equal("2 / 5", page.pageText.text);
            Assert.Equal("???", TextOf(page.spotTitle, "SpotNameLayout/SpotName"));

            page.btnTreasureCatalog.onClick.Invoke();
            Assert.True(page.treasureCatalogObject.activeSelf && !page.fishCatalogObject.activeSelf);
            Assert.Equal(Lang("L_17001"), TextOf(page.treasureContent.GetChild(1), "name"));
            Assert.Equal("???", TextOf(page.treasureContent.GetChild(2), "name"));
            // The treasure and miracle percentages are checked against Common's own rate, times
            // 100 with two decimals, not against a fixed figure.
            Assert.Equal((Common.Instance().GetTreasuresCompletionRate() * 100f).ToString("F2") + "%", TextOf(page.treasureTitle, "slideBg/percentage"));

            page.btnMiracleCatalog.onClick.Invoke();
            PlayerHost.Step(1f / 60f, 3);
            Transform miracle = page.miracleContent.GetChild(1);
            Assert.Equal(Lang("L_13001"), TextOf(miracle, "name"));
            Assert.True(miracle.Find("fish/FX").gameObject.activeSelf);
            Assert.StartsWith("iconScore0", miracle.Find("badge").GetComponent<Image>().sprite.name);
            Assert.Equal((Common.Instance().GetMiracleCompletionRate() * 100f).ToString("F2") + "%", TextOf(page.miracleTitle, "slideBg/percentage"));

            page.btnFriendCatalog.onClick.Invoke();
            Transform known = page.friendContent.GetChild(0);
            Assert.True(known.Find("npc").gameObject.activeSelf);
            Assert.False(known.Find("questionMark").gameObject.activeSelf);
            Assert.Equal(Lang("L_802"), TextOf(known, "npc/name"));
            Assert.True(page.friendContent.GetChild(1).Find("questionMark").gameObject.activeSelf);
            Assert.Equal("4.00%", TextOf(page.friendTitle, "slideBg/percentage"));
        }

        [Fact]
        public void ASpotCompletedWithItsRewardTakenShowsCollectedAndPagesWrapAround()
        {
            EnterGameAfterGuide();
            foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
            {
                // Every fish of spot 2001 below id 13000, caught at the top of its weight range
                // with all three goals: four points each, the full 24.
                if (fishCfg.spot == 2001 && fishCfg.id < 13000)
                {
                    FishCataLogInfo info = new FishCataLogInfo(true, fishCfg.weight[1]) { isNew = false };
                    info.goalsCompleted.UnionWith(new[] { FishGoals.GlitterUnlocked, FishGoals.NumReached, FishGoals.WeightReached });
                    Main.model.playerModel.collection[fishCfg.id] = info;
                }
            }
            PageCataLog page = OpenCataLog();
            Assert.Equal("100.00%", TextOf(page.spotTitle, "slideBg/percentage"));
            // The gift stands ready while the spot is complete and 2001 is not in
            // rewardAlreadyCheck.
            Assert.True(page.spotTitle.Find("slideBg/gift/gift").gameObject.activeSelf);

            // The reward is marked taken after the page has opened; the title reflects it only
            // once it is drawn again by turning the pages.
            Main.model.backPackModel.businessmanInfo.rewardAlreadyCheck.Add(2001);
            page.btnLeftPage.onClick.Invoke();
            Assert.Equal("5 / 5", page.pageText.text);
            Assert.Equal("0.00%", TextOf(page.spotTitle, "slideBg/percentage"));
            // Left from the first page wraps to the fifth, a spot with nothing caught, and right
            // from the fifth wraps back to the first, where the gift now shows as collected.
            page.btnRightPage.onClick.Invoke();
            Assert.Equal("1 / 5", page.pageText.text);
            Assert.False(page.spotTitle.Find("slideBg/gift/gift").gameObject.activeSelf);
            Assert.True(page.spotTitle.Find("slideBg/gift/collected").gameObject.activeSelf);
        }
    }
}
