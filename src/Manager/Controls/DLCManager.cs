/*
 * Records which of two Steam DLCs are installed and answers ownership queries from static flags.
 * LoadDLCCatalog must run first; until then HasDLC1 and HasDLC2 both return false.
 * IsOrnamentInTank searches the income tank and then each appreciate tank for a decoration with
 * the given id.
 */
using System.Collections.Generic;
using Steamworks;

namespace Framework
{
    public class DLCManager
    {
        private static DLCManager instance;
        public static DLCManager Instance()
        {
            if (instance == null)
            {
                instance = new DLCManager();
            }
            return instance;
        }

        /// <summary>
        /// Steam app ids passed to BIsDlcInstalled.
        /// </summary>
        public const uint DLC1_APP_ID = 3000001;
        public const uint DLC2_APP_ID = 3000002;

        // DLC1 cat decorations (ids above 75000 are DLC content)
        public const int DLC1_UMBRELLA = 75101;
        public const int DLC1_BASKET = 75102;
        public const int DLC1_CATDEC = 75103;

        // DLC1 tank ornaments: one of each, shown while not placed in a tank
        public static readonly IEnumerable<int> DLC1_ORNAMENT = new int[] { 75001, 75002, 75003 };

        /// <summary>
        /// Static, so the static accessors can read flags that the instance method LoadDLCCatalog
        /// sets.
        /// </summary>
        private static bool hasDLC1;
        private static bool hasDLC2;

        // reads which DLCs Steam says are owned
        public void LoadDLCCatalog()
        {
            bool steamRunning = SteamAPI.IsSteamRunning();
            // If Steam is not running, && short-circuits: both flags stay false and SteamApps is
            // never called.
            hasDLC1 = steamRunning && SteamApps.BIsDlcInstalled(new AppId_t(DLC1_APP_ID));
            hasDLC2 = steamRunning && SteamApps.BIsDlcInstalled(new AppId_t(DLC2_APP_ID));
            Log.Info("DLC1: " + hasDLC1 + ", DLC2: " + hasDLC2);
        }

        public static bool HasDLC1()
        {
            return hasDLC1;
        }

        public static bool HasDLC2()
        {
            return hasDLC2;
        }

        public static bool IsOrnamentInTank(int id)
        {
            // Returns true at the first tank holding the id; false when no tank holds it.
            if (Main.model.backPackModel.incomeTank.tankDecItems.Exists(item => item.id == id))
            {
                return true;
            }
            foreach (FishTankInfo tank in Main.model.backPackModel.appreciateTanks)
            {
                if (tank.tankDecItems.Exists(item => item.id == id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
