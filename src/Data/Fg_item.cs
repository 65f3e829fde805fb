/*
 * Holds one row of the item table as public auto-properties of ints, strings and int arrays;
 * parameter and replace_item carry per-row lists whose length is not fixed here.
 */
using UnityEngine;
using System;

namespace Framework
{
    [Serializable]
    public class Fg_item
    {
        public int id { get; set; }
        public string name { get; set; }
        public int enter_backpack { get; set; }
        public int use_pattern { get; set; }
        public int consumable { get; set; }
        public int stackable { get; set; }
        public string description { get; set; }
        public int function { get; set; }
        public int[] parameter { get; set; }
        public int[] replace_item { get; set; }
        public int order { get; set; }
    }
}
