/*
 * Turns a config file's JSON text, taken from a dictionary shared by all tables, into a list of
 * rows and finds rows by their id property. The text is read only in the constructor, so it must
 * be in dataDic before the table is made.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Framework
{
    public class ConfigData
    {
        // file name (Fg_x.json) -> json text, one dictionary shared by every ConfigData<T>
        public static Dictionary<string, string> dataDic = new Dictionary<string, string>();
    }

    public class ConfigData<T> : ConfigData where T : class
    {
        public List<T> list;

        public ConfigData(string fileName)
        {
            string text;
            if (dataDic.TryGetValue(fileName, out text))
            {
                list = JsonConvert.DeserializeObject<List<T>>(text);
            }
            // A missing file name, or JSON text of null, leaves an empty list rather than null.
            if (list == null)
            {
                list = new List<T>();
            }
        }

        public T GetValue(int id)
        {
            for (int i = 0; i < list.Count; i++)
            {
                object value;
                // Only an int id equal to the argument matches; the first such row wins, and null
                // means no row matched.
                if (Main.utils.TryGetValueByProperty(list[i], "id", out value) && value is int && (int)value == id)
                {
                    return list[i];
                }
            }
            return null;
        }

        public string GetLanguageText(string key, params object[] args)
        {
            for (int i = 0; i < list.Count; i++)
            {
                object value;
                if (!Main.utils.TryGetValueByProperty(list[i], "id", out value) || (value as string) != key)
                {
                    continue;
                }
                string column;
                // A language with no column mapping reads en, and an empty cell there also falls
                // back to en.
                if (!Main.consts.languageType.TryGetValue(Main.model.settingModel.languageType, out column))
                {
                    column = "en";
                }
                Main.utils.TryGetValueByProperty(list[i], column, out value);
                string text = value as string;
                if (string.IsNullOrEmpty(text))
                {
                    Main.utils.TryGetValueByProperty(list[i], "en", out value);
                    text = value as string;
                }
                // A single string[] passed as one argument is unwrapped, so {new[]{"3","5"}}
                // formats with two arguments, not one.
                if (args != null && args.Length == 1 && args[0] is string[])
                {
                    args = (string[])args[0];
                }
                if (!string.IsNullOrEmpty(text) && args != null && args.Length > 0)
                {
                    text = Main.utils.StringFormat(text, args);
                }
                return text;
            }
            // An unknown key comes back as itself. A found row with no text in either column
            // returns that null or empty value.
            return key;
        }
    }
}
