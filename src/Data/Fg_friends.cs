/*
 * Serializable row for an NPC friend: map, condition, gifts, dialog ids and task ids;
 * AchievementManager divides ids under 10000 by ten to get NPC ids.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_friends
    {
        public int id { get; set; }
        public string target_name { get; set; }
        public int map { get; set; }
        public int condition { get; set; }
        public int gift { get; set; }
        public int[] daily_gift { get; set; }
        public int special_dialog { get; set; }
        public int[] everyday_dialog { get; set; }
        public int[] unique_dialog { get; set; }
        public int[] daily_task { get; set; }
        public int special_task { get; set; }
    }
}
