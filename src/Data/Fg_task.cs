/*
 * Holds one row of the task table as auto-properties: scalar ints, an int array of requirements, a
 * jagged items array and text fields.
 */
using System;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class Fg_task
    {
        public int id { get; set; }
        public int type { get; set; }
        public int[] requirements { get; set; }
        public int require_number { get; set; }
        public int require_quality { get; set; }
        public int require_glitter { get; set; }
        public int favorability { get; set; }
        /// <summary>
        /// Jagged, so each entry of items is its own int array and entries may differ in length.
        /// </summary>
        public int[][] items { get; set; }
        public int proposed_dialog { get; set; }
        public int proposed_confirm { get; set; }
        public int proposed_reject { get; set; }
        public int inquiry_dialog { get; set; }
        public int inquiry_complete { get; set; }
        public int inquiry_cancel { get; set; }
        public int inquiry_unsatisfied { get; set; }
        public string inquiry_text { get; set; }
        public string[] inquiry_text_param { get; set; }
    }
}
