/*
 * Serializable row for a guide text: its string, a position array and left-right and up-down
 * alignment codes.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_guide_text
    {
        public int id { get; set; }
        public string text { get; set; }
        public int[] pos { get; set; }
        public int alignment_LR { get; set; }
        public int alignment_UD { get; set; }
    }
}
