/*
 * Holds one row of localized text: an id plus one string property per language, named to match the
 * column names Consts.languageType maps each LanguageType to, case included.
 */
using System;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class Fg_language
    {
        public string id { get; set; }
        public string zh_CN { get; set; }
        public string zh_TW { get; set; }
        public string en { get; set; }
        public string ja { get; set; }
        public string ko { get; set; }
        public string de { get; set; }
        public string ru { get; set; }
        public string FR { get; set; }
        public string pt_BR { get; set; }
        public string ES { get; set; }
        public string TR { get; set; }
    }
}
