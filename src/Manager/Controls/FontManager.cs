/*
 * A MonoBehaviour singleton on a persistent GameObject that maps a language to one of five Font
 * fields and assigns that font to the Text component of each LanguageText in the public texts
 * list. Any language other than the four listed cases gets defaultFont.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProjectCode;

namespace Framework
{
    // The font of each language for the LanguageText texts; a language with no font set keeps the texts' own font.
    public class FontManager : MonoBehaviour
    {
        private static FontManager instance;
        public static FontManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("FontManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FontManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// These fields start null on the instance created on demand until something assigns them.
        /// </summary>
        public Font defaultFont;
        public Font chineseFont;
        public Font traditionalChineseFont;
        public Font japaneseFont;
        public Font koreanFont;

        /// <summary>
        /// the enabled LanguageText components
        /// </summary>
        public List<LanguageText> texts = new List<LanguageText>();

        /// <summary>
        /// Korean returns koreanFont, for example, while any language outside the four cases
        /// returns defaultFont.
        /// </summary>
        public Font GetFont(LanguageType languageType)
        {
            switch (languageType)
            {
                case LanguageType.Chinese:
                    return chineseFont;
                case LanguageType.TraditionalChinese:
                    return traditionalChineseFont;
                case LanguageType.Japanese:
                    return japaneseFont;
                case LanguageType.Korean:
                    return koreanFont;
                default:
                    return defaultFont;
            }
        }

        public void ApplyLanguageFont(LanguageType languageType)
        {
            Font font = GetFont(languageType);
            if (font == null)
            {
                return;
            }
            foreach (LanguageText languageText in texts)
            {
                // Each LanguageText must share its GameObject with a Text component, because the
                // font is set through GetComponent<Text>.
                languageText.GetComponent<Text>().font = font;
            }
        }
    }
}
