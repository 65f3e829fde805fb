// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): achievements and stats kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        public static Dictionary<string, int> intStats = new Dictionary<string, int>();
        public static Dictionary<string, float> floatStats = new Dictionary<string, float>();

        public static bool RequestCurrentStats()
        {
            return true;
        }

        /// <summary>
        /// Any name is accepted and true returned here; Steam returns false for a name not defined
        /// for the app.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            achievements[pchName] = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            floatStats[pchName] = fData;
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
