// Stand-in for UnityEngine.ColorUtility (Unity engine): colours to and from HTML hex strings.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return Byte(color.r) + Byte(color.g) + Byte(color.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            return ToHtmlStringRGB(color) + Byte(color.a);
        }

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            // Only #RRGGBB and #RRGGBBAA pass here, while Unity also accepts #RGB, #RGBA and
            // colour names such as red.
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#' || (htmlString.Length != 7 && htmlString.Length != 9))
            {
                return false;
            }
            uint value;
            if (!uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            if (htmlString.Length == 7)
            {
                value = (value << 8) | 0xFF;
            }
            color = new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }

        static string Byte(float f)
        {
            return ((int)Math.Round(Mathf.Clamp01(f) * 255f)).ToString("X2");
        }
    }
}
