/*
 * Holds one row of the property table; attached_value is an int array, so each row may carry
 * several values.
 */
using System;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class Fg_property
    {
        public int id { get; set; }
        public string name { get; set; }
        public string tips { get; set; }
        public int value { get; set; }
        public int cost { get; set; }
        public int[] attached_value { get; set; }
    }
}
