/*
 * Reports game progress to Steam: conditional checks unlock an achievement when their test passes,
 * and numeric categories set a Steam stat and then unlock every threshold step the value has
 * reached. The singleton starts the Steam API in its constructor, so the first Instance() call
 * decides whether stats are requested, while later calls go straight to SteamUserStats. Unlock
 * reads the current state first and only sets and stores an achievement not yet earned, so a check
 * can safely be repeated. The check methods read the shared Main model and config directly.
 */
using System.Collections.Generic;
using Steamworks;

namespace Framework
{
    // Steam achievements: "ACH_" + the game's id, stats "STAT_" + the category.
    public class AchievementManager
    {
        private static AchievementManager instance;
        public static AchievementManager Instance()
        {
            if (instance == null)
            {
                instance = new AchievementManager();
            }
            return instance;
        }

        // thresholds of each numeric category; reaching the n-th unlocks "ACH_<CATEGORY>_<n>"
        private readonly Dictionary<NumericAchCategory, double[]> numericSteps = new Dictionary<NumericAchCategory, double[]>
        {
            { NumericAchCategory.Chum, new double[] { 10, 100, 500 } },
            { NumericAchCategory.Task, new double[] { 10, 50, 100 } },
            { NumericAchCategory.TankDecorations, new double[] { 10, 50, 100 } },
            { NumericAchCategory.TreasureCatalog, new double[] { 0.5, 1 } },
            { NumericAchCategory.Trash, new double[] { 10, 100, 500 } },
            { NumericAchCategory.GoldCoin, new double[] { 10000, 100000, 1000000 } },
            { NumericAchCategory.CatDecorations, new double[] { 5, 10, 20 } },
        };

        /// <summary>
        /// An NPC at this level or above counts as maxed in CheckAllNpcLevelMax.
        /// </summary>
        private const int NPC_MAX_LEVEL = 4;

        private AchievementManager()
        {
            // Stats are requested only when Init succeeds; otherwise a warning is logged and
            // construction still completes.
            if (SteamAPI.Init())
            {
                SteamUserStats.RequestCurrentStats();
            }
            else
            {
                Log.Warning("Steam is not running: achievements are not stored");
            }
        }

        public void CheckConditionalAchievement(string id, bool condition)
        {
            if (condition)
            {
                Unlock("ACH_" + id);
            }
        }

        public void CheckNumericCategory(NumericAchCategory category, int number)
        {
            SteamUserStats.SetStat(StatName(category), number);
            CheckSteps(category, number);
        }

        public void CheckNumericCategory(NumericAchCategory category, long number)
        {
            // The stat is stored as an int, so a long above int.MaxValue is clamped: 3,000,000,000
            // gold is stored as 2,147,483,647, while CheckSteps still compares the full value.
            SteamUserStats.SetStat(StatName(category), number > int.MaxValue ? int.MaxValue : (int)number);
            CheckSteps(category, number);
        }

        public void CheckNumericCategory(NumericAchCategory category, float number)
        {
            // The float overload lets fractional steps, such as TreasureCatalog's 0.5 and 1, be
            // reached.
            SteamUserStats.SetStat(StatName(category), number);
            CheckSteps(category, number);
        }

        // a spot's catalogue completed
        public void CheckFishCatalogAchievement(int spotId)
        {
            // Unlocks ACH_CATALOG_COMPLETE_<spotId> once the spot's completion rate reaches 1.
            CheckConditionalAchievement("CATALOG_COMPLETE_" + spotId, Common.Instance().GetSpotCompletionRate(spotId) >= 1f);
        }

        // a tank (not the basket) full, and full of glitter fish
        public void CheckFishTankAchievement(List<FishInfo> fishInfos)
        {
            // The basket list is compared by reference, so only tank lists pass; a tank holding
            // fewer fish than tankCfg.value is not yet full.
            if (fishInfos == Main.model.backPackModel.fishBasket || fishInfos.Count < Main.model.playerModel.tankCfg.value)
            {
                return;
            }
            CheckConditionalAchievement("TANK_FULL", true);
            // Needs every fish in the full tank to be Glitter; with a capacity of 0, an empty list
            // would also pass TrueForAll.
            CheckConditionalAchievement("TANK_FULL_GLITTER", fishInfos.TrueForAll(fish => fish.fishVersion == FishVersion.Glitter));
        }

        // every NPC of the friends table (ids npcId * 10 + level) at the top level
        public void CheckAllNpcLevelMax()
        {
            // Starts from every NPC id in the table and removes those at max level; the set merges
            // rows of the same NPC, so ids 31 to 34 all give NPC 3, and ids of 10000 and above are
            // skipped.
            HashSet<int> npcIds = new HashSet<int>();
            foreach (Fg_friends friendCfg in Main.config.Fg_friends.list)
            {
                if (friendCfg.id < 10000)
                {
                    npcIds.Add(friendCfg.id / 10);
                }
            }
            foreach (MapInfo mapInfo in Main.model.mapModel.unlockMap.Values)
            {
                foreach (NpcInfo npcInfo in mapInfo.unlockNpc.Values)
                {
                    if (npcInfo.level >= NPC_MAX_LEVEL)
                    {
                        // An NPC not unlocked on any map stays in the set, so the achievement
                        // needs every NPC both unlocked and maxed.
                        npcIds.Remove(npcInfo.id);
                    }
                }
            }
            CheckConditionalAchievement("NPC_LEVEL_MAX_ALL", npcIds.Count == 0);
        }

        // the four gear upgrades of PageUpgrade at their top level
        public void CheckAllUpgradeMax()
        {
            PlayerModel player = Main.model.playerModel;
            // All four levels must be at max; && stops at the first one that is not.
            CheckConditionalAchievement("LEVEL_MAX_UPGRADE_ALL",
                IsUpgradeMax(player.distanceLevel) && IsUpgradeMax(player.strengthLevel) && IsUpgradeMax(player.sizeLevel) && IsUpgradeMax(player.tankLevel));
        }

        private bool IsUpgradeMax(int propertyId)
        {
            // A level is max when no next row exists or the next row's id ends in 25, e.g. level
            // 10524 counts as max if the lookup returns row 10525; id 40599 never counts.
            Fg_property next = Main.config.Fg_property.GetValue(propertyId + 1);
            return propertyId != 40599 && (next == null || next.id % 100 == 25);
        }

        private void CheckSteps(NumericAchCategory category, double number)
        {
            // Every reached step unlocks, not only the highest: Chum at 120 unlocks ACH_CHUM_1 and
            // ACH_CHUM_2 but not ACH_CHUM_3.
            double[] steps = numericSteps[category];
            for (int i = 0; i < steps.Length; i++)
            {
                if (number >= steps[i])
                {
                    Unlock("ACH_" + category.ToString().ToUpper() + "_" + (i + 1));
                }
            }
            // Runs once per check, storing the stat set by the caller even when no step was
            // reached.
            SteamUserStats.StoreStats();
        }

        private string StatName(NumericAchCategory category)
        {
            // GoldCoin, for example, gives STAT_GOLDCOIN.
            return "STAT_" + category.ToString().ToUpper();
        }

        private void Unlock(string achievement)
        {
            // Reading first keeps an already earned achievement from being set, stored and logged
            // again.
            SteamUserStats.GetAchievement(achievement, out bool achieved);
            if (achieved)
            {
                return;
            }
            SteamUserStats.SetAchievement(achievement);
            SteamUserStats.StoreStats();
            Log.Info("Achievement unlocked: " + achievement);
        }
    }
}
