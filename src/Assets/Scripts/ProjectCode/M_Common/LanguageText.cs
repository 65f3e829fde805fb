/*
 * Puts the text of a language key on this object's Text, with the font FontManager gives for the
 * player's language. Each enable registers it in FontManager's text list and shows the text, and
 * each disable removes it. The language-change listener is added in Start and removed in
 * OnDestroy, not on enable and disable.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    // Shows the text of a language key on this object's Text, in the player's language and its font.
    public class LanguageText : MonoBehaviour
    {
        public string key;

        private Text text;

        private void OnEnable()
        {
            text = GetComponent<Text>();
            FontManager.Instance.texts.Add(this);
            ShowText();
        }

        private void Start()
        {
            Main.evtMgr.On(EventType.OnLanguageChange, OnLanguageChange, this);
        }

        private void OnDisable()
        {
            FontManager.Instance.texts.Remove(this);
        }

        private void OnDestroy()
        {
            Main.evtMgr.Off(EventType.OnLanguageChange, OnLanguageChange, this);
        }

        private void OnLanguageChange(object[] data)
        {
            ShowText();
        }

        private void ShowText()
        {
            text.text = Main.config.Fg_language.GetLanguageText(key);
            Font font = FontManager.Instance.GetFont(Main.model.settingModel.languageType);
            // A null font leaves the Text's current font in place.
            if (font != null)
            {
                text.font = font;
            }
        }
    }
}
