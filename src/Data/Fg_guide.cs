/*
 * Serializable guide row: image ids and groups of text ids.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_guide
    {
        public int id { get; set; }
        public int[] images { get; set; }
        public int[][] texts { get; set; }
    }
}
