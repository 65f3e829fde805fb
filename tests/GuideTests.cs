/*
 * Tests of the guide page. Guide 9801 opens after the main opening, and guides 9802 to 9806 are
 * opened directly through PopManager.OpenGuidePopup. Each shown page is checked against the
 * Fg_guide config: a sprite named "Tutorial_" plus the configured image, and texts resolved
 * through Fg_language. Clicking next steps through the pages until the guide is marked complete in
 * guideModel.
 */
using System.Linq;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GuideTests : GameTest
    {
        /// <summary>
        /// Counts only the Text objects under textContent whose own object is active; inactive ones
        /// stay among the children but are not shown.
        /// </summary>
        private static Text[] ShownTexts(PageGuide guide)
        {
            return guide.textContent.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).ToArray();
        }

        [Fact]
        public void TheFirstGuideShowsEachPictureWithItsTextsAndCompletes()
        {
            EnterGame();
            Scenes.mainOpening.AnimFinish();
            PlayerHost.Step(1f / 60f, 3);
            PageGuide guide = Scenes.Find<PageGuide>("GuideLayer");
            Assert.True(Main.popMgr.IsHaveOpenPopup());

            // The loop covers one page per configured image. texts[page] lists that page's text
            // ids, and only the first is checked for its string, its position (pos[0], pos[1]) and
            // its centre alignment.
            Fg_guide cfg = Main.config.Fg_guide.GetValue(9801);
            for (int page = 0; page < cfg.images.Length; page++)
            {
                Assert.True(guide.image.gameObject.activeSelf);
                Assert.Equal("Tutorial_" + cfg.images[page], guide.image.sprite.name);
                Text[] texts = ShownTexts(guide);
                Assert.Equal(cfg.texts[page].Length, texts.Length);
                Fg_guide_text textCfg = Main.config.Fg_guide_text.GetValue(cfg.texts[page][0]);
                Assert.Equal(Main.config.Fg_language.GetLanguageText(textCfg.text), texts[0].text);
                Assert.Equal(new Vector3(textCfg.pos[0], textCfg.pos[1], 0), texts[0].transform.localPosition);
                Assert.Equal(TextAnchor.MiddleCenter, texts[0].alignment);
                // The guide is not complete before the click on the last page.
                Assert.False(Main.model.guideModel.IsCompletedGuid(9801));
                guide.btnNext.onClick.Invoke();
                PlayerHost.Step(1f / 60f, 3);
            }

            Assert.True(Main.model.guideModel.IsCompletedGuid(9801));
            // After completion the page is deactivated rather than destroyed, and textContent is
            // left with a single direct Text child.
            Assert.False(guide.gameObject.activeInHierarchy);
            Assert.False(Main.popMgr.IsHaveOpenPopup());
            Assert.Single(guide.textContent.GetComponentsInChildren<Text>(true).Where(t => t.transform.parent == guide.textContent));
        }

        [Fact]
        public void ACompletedGuideIsNotShownAgainAndTheNextGuideReusesThePage()
        {
            // With 9801 already complete, finishing the main opening opens no guide page.
            EnterGameAfterGuide();
            Scenes.mainOpening.AnimFinish();
            PlayerHost.Step(1f / 60f, 3);
            Assert.Null(Scenes.Find<PageGuide>("GuideLayer"));
            Assert.False(Main.popMgr.IsHaveOpenPopup());

            for (int id = 9802; id <= 9806; id++)
            {
                Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, new object[] { id });
                PlayerHost.Step(1f / 60f, 3);
                PageGuide guide = Scenes.Find<PageGuide>("GuideLayer");
                Fg_guide cfg = Main.config.Fg_guide.GetValue(id);
                Assert.Equal("Tutorial_" + cfg.images[0], guide.image.sprite.name);
                // Here the text key is "L_" plus the first text id, looked up straight in
                // Fg_language, unlike the first test, which goes through Fg_guide_text.
                Assert.Equal(Main.config.Fg_language.GetLanguageText("L_" + cfg.texts[0][0]), ShownTexts(guide).Single().text);
                // Clicks next until this id is complete, however many pages it has.
                while (!Main.model.guideModel.IsCompletedGuid(id))
                {
                    guide.btnNext.onClick.Invoke();
                    PlayerHost.Step(1f / 60f, 3);
                }
                Assert.Null(Scenes.Find<PageGuide>("GuideLayer"));
            }
            // The completed list keeps the order of completion, with 9801 first from
            // EnterGameAfterGuide.
            Assert.Equal(new[] { 9801, 9802, 9803, 9804, 9805, 9806 }, Main.model.guideModel.completedGuides);
        }
    }
}
