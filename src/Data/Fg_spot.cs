/*
 * Holds one row of the spot table; spot_fishable, task_item and weather are jagged int arrays, so
 * each row carries a list of int lists of varying length.
 */
using System;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class Fg_spot
    {
        public int id { get; set; }
        public string description { get; set; }
        public int[][] spot_fishable { get; set; }
        public int[][] task_item { get; set; }
        public int[][] weather { get; set; }
        public int difficulty { get; set; }
        public int[] bait_usable { get; set; }
        public int initial_friend { get; set; }
        public int secondary_friend { get; set; }

    }
}
