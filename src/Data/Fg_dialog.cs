/*
 * Serializable row listing the sentences of one dialog under its id.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_dialog
    {
        public int id { get; set; }
        public string[] dialog_sentences { get; set; }
    }
}
