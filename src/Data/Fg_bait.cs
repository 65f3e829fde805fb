/*
 * Serializable table row pairing an id and name with spot ids.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_bait
    {
        public int id { get; set; }
        public string name { get; set; }
        public int[] spot_usable { get; set; }
    }
}
