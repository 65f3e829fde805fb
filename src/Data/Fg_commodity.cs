/*
 * Serializable row for one commodity: name and description, the item id it refers to, price,
 * discount, stock, a condition with prerequisite ids, a function code and a dlc_group.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_commodity
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public int item_id { get; set; }
        public int price { get; set; }
        public int discount { get; set; }
        public int stock { get; set; }
        public int condition { get; set; }
        public int[] prerequisite { get; set; }
        public int function { get; set; }
        public int dlc_group { get; set; }
    }
}
