/*
 * Serializable config row of one fish species: name, description, rarity, level, spot, price,
 * weight values and difficulties, allowed baits, weather and time limits, and how it shows in a
 * tank.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_fish
    {
        public int id { get; set; }
        public string fish_name { get; set; }
        public string description { get; set; }
        public int rare { get; set; }
        public int level { get; set; }
        public int spot { get; set; }
        public int price { get; set; }
        public float[] weight { get; set; }
        public int weight_difficulty { get; set; }
        public int difficulty { get; set; }
        public int max_distance { get; set; }
        public int[] bait { get; set; }
        public int[] weather_limit { get; set; }
        public int[][] time_limit { get; set; }
        /// <summary>
        /// Fish.NewTarget picks the swim height from animation_type together with tank_depth; a
        /// depth of 0 lets the fish roam freely.
        /// </summary>
        public int animation_type { get; set; }
        public int tank_depth { get; set; }
        public float tank_size { get; set; }
        public int hidden { get; set; }
        public int dlc_group { get; set; }
    }
}
