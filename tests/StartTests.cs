/*
 * Checks the state of a fresh start from the title screen with no saves: English language,
 * first-opening flag set, map 2001, fish config loaded, the start music playing, a localized start
 * label, and the pedia button hidden.
 */
using System.IO;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TitleScreenStartsANewGameWithNoSaves()
        {
            Login login = StartTitle();

            Assert.Equal(LanguageType.English, Main.model.settingModel.languageType);
            Assert.True(Main.model.guideModel.isFirstOpeningGame);
            Assert.Equal(2001, Main.model.mapModel.curMapId);
            Assert.NotEmpty(Main.config.Fg_fish.list);
            Assert.Equal("start", AudioManager.Instance.musicSource.clip.name);
            Text start = login.btnStart.transform.GetChild(0).GetComponent<Text>();
            Assert.Equal(Main.config.Fg_language.GetLanguageText("L_start"), start.text);
            // Makes sure the label shows translated text and not the raw key.
            Assert.NotEqual("L_start", start.text);
            Assert.False(login.btnPedia.gameObject.activeSelf);
        }
    }
}
