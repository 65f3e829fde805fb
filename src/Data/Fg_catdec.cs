/*
 * Serializable config row: an id, a name, and integer type and animation codes.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_catdec
    {
        public int id { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public int animation { get; set; }
    }
}
