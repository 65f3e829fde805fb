/*
 * A lazily created singleton of game rules worked out from Main.config and Main.model. It grades a
 * fish by its weight, prices it for sale and for hourly tank income, and totals the income tank's
 * bonus percentage. It also turns a 0..1 volume into mixer decibels, picks text colours by rarity
 * or grade, and gives catalogue completion ratios. The completion methods share the id-range
 * checks IsSpotFish, IsMiracleFish and IsTreasure, and read the player's collection through
 * IsCaught and GetCatalogPoints. Apart from the instance it keeps no state, so every call reads
 * the current config and model.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class Common
{
    private static Common instance;
    public static Common Instance()
    {
        if (instance == null)
        {
            instance = new Common();
        }
        return instance;
    }

    // FishScore grades, 0 the best
    private const int SCORE_COUNT = 5;
    // price multiplier per FishScore
    private readonly float[] SCORE_PRICE_RATE = { 2f, 1.5f, 1.25f, 1.1f, 1f };
    /// <summary>
    /// This is applied on top of the grade rate, so a glitter fish of grade 0 sells at 2 × 2 = 4
    /// times its config price.
    /// </summary>
    private const float GLITTER_PRICE_RATE = 2f;
    // income bonus (%) of each treasure shown in the income tank
    private const int TREASURE_ADD = 2;
    // a catalogue fish counts 1 when caught and 1 more for each of the three FishGoals
    private const int FISH_CATALOG_POINTS = 4;

    // weight[0]..weight[1] split in five equal bands, heavier is better
    public FishScore GetFishScore(FishInfo fishInfo)
    {
        return GetFishScore(fishInfo.weight, fishInfo.fishCfg);
    }

    public FishScore GetFishScore(float weight, Fg_fish fishCfg)
    {
        // A missing range, or one whose upper bound is not above the lower, gives Plain rather
        // than dividing by zero or by a negative width.
        if (fishCfg.weight == null || fishCfg.weight[1] <= fishCfg.weight[0])
        {
            return FishScore.Plain;
        }
        // For example, with a range of 10..20 and a weight of 17, the ratio is 0.7, the band is
        // FloorToInt(3.5) = 3 and the grade is 4 − 3 = 1. A weight of 20 or more clamps to band 4
        // (grade 0), and one below 10 clamps to band 0 (grade 4).
        float ratio = (weight - fishCfg.weight[0]) / (fishCfg.weight[1] - fishCfg.weight[0]);
        int band = Mathf.Clamp(Mathf.FloorToInt(ratio * SCORE_COUNT), 0, SCORE_COUNT - 1);
        return (FishScore)(SCORE_COUNT - 1 - band);
    }

    // selling price
    public int GetFishIncome(FishScore score, Fg_fish fishCfg, FishVersion fishVersion)
    {
        // The grade indexes SCORE_PRICE_RATE directly, so it must be 0..4. For example, a price of
        // 100 at grade 1 gives 150, or 300 if glitter.
        float price = fishCfg.price * SCORE_PRICE_RATE[(int)score];
        if (fishVersion == FishVersion.Glitter)
        {
            price *= GLITTER_PRICE_RATE;
        }
        return Mathf.RoundToInt(price);
    }

    // income per hour in the tank
    public int GetFishIncome(FishScore score, FishInfo fishInfo)
    {
        // This is a third of the rounded selling price, rounded again. For example, a selling
        // price of 25 gives 8.33, which becomes 8.
        return Mathf.RoundToInt(GetFishIncome(score, fishInfo.fishCfg, fishInfo.fishVersion) / 3f);
    }

    public int GetFishAdd()
    {
        Dictionary<int, int> kindDict;
        Dictionary<int, int> kindAddDict;
        int appreciateNum;
        // Throws away the breakdown and returns only the total percentage.
        return GetFishAdd(out kindDict, out kindAddDict, out appreciateNum);
    }

    // The income tank's bonus (%): kindDict is ornament id -> number placed in the income tank,
    // kindAddDict ornament id -> its bonus (treasures only); appreciateNum the fish in the
    // ornamental tanks, +1% each up to the tank level's attached_value[0].
    public int GetFishAdd(out Dictionary<int, int> kindDict, out Dictionary<int, int> kindAddDict, out int appreciateNum)
    {
        kindDict = new Dictionary<int, int>();
        kindAddDict = new Dictionary<int, int>();
        BackPackModel backPack = Main.model.backPackModel;

        // A null list leaves kindDict empty, so the bonus then comes only from the ornamental
        // tanks.
        if (backPack.incomeTank.tankDecItems != null)
        {
            foreach (TankDecItem decItem in backPack.incomeTank.tankDecItems)
            {
                // ids above 75000 are DLC content
                if (decItem.id > 75000 && !DLCManager.HasDLC1())
                {
                    continue;
                }
                // TryGetValue leaves num at 0 the first time an id appears, so each placed copy
                // adds one.
                kindDict.TryGetValue(decItem.id, out int num);
                kindDict[decItem.id] = num + 1;
            }
        }

        int fishAdd = 0;
        foreach (KeyValuePair<int, int> pair in kindDict)
        {
            // Only ids whose thousands part is 17 (17000-17999) add 2% per placed copy, so three
            // copies of 17003 give 6. Every other ornament is still recorded in kindAddDict, with
            // 0.
            int add = pair.Key / 1000 == 17 ? pair.Value * TREASURE_ADD : 0;
            kindAddDict[pair.Key] = add;
            fishAdd += add;
        }

        appreciateNum = 0;
        // Every fish in every ornamental tank is counted before the cap.
        foreach (FishTankInfo tank in backPack.appreciateTanks)
        {
            appreciateNum += tank.fishInfos.Count;
        }
        int[] tankValue = Main.model.playerModel.tankCfg.attached_value;
        // A missing or empty attached_value makes the limit 0, so ornamental fish then add
        // nothing. For example, 12 fish with a limit of 10 add 10%.
        int appreciateLimit = tankValue != null && tankValue.Length > 0 ? tankValue[0] : 0;
        appreciateNum = Mathf.Min(appreciateNum, appreciateLimit);

        return fishAdd + appreciateNum;
    }

    // volume 0..1 to the mixer's decibels
    public void SetVolume(string group, float volume)
    {
        // Volumes at or below 0.0001 map to −80 dB, which keeps Log10 away from zero. A volume of
        // 1 gives 0 dB and 0.5 gives about −6 dB.
        float db = volume <= 0.0001f ? -80f : (float)System.Math.Log10(volume) * 20f;
        AudioManager.Instance.audioMixer.SetFloat(group, db);
    }

    public Color GetDarkTextColorByFisnInfo(int rare)
    {
        // Rarity 1, and any value outside 2-6, falls back to the _1 colour.
        switch (rare)
        {
            case 2:
                return Main.consts.RARE_COLOR_TEXT_DARK_2;
            case 3:
                return Main.consts.RARE_COLOR_TEXT_DARK_3;
            case 4:
                return Main.consts.RARE_COLOR_TEXT_DARK_4;
            case 5:
                return Main.consts.RARE_COLOR_TEXT_DARK_5;
            case 6:
                return Main.consts.RARE_COLOR_TEXT_DARK_6;
            default:
                return Main.consts.RARE_COLOR_TEXT_DARK_1;
        }
    }

    public Color GetDarkTextColorByFisnInfo(FishInfo fishInfo)
    {
        return GetDarkTextColorByFisnInfo(fishInfo.fishCfg.rare);
    }

    public Color GetLightTextColorByFisnInfo(FishInfo fishInfo)
    {
        // This is the same rarity mapping as the dark colours, using the light set.
        switch (fishInfo.fishCfg.rare)
        {
            case 2:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_2;
            case 3:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_3;
            case 4:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_4;
            case 5:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_5;
            case 6:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_6;
            default:
                return Main.consts.RARE_COLOR_TEXT_LIGHT_1;
        }
    }

    // QUALITY_COLOR_TEXT_1..5 go from low to high: the best grade (Rainbow) is 5
    public Color GetQualityTextColorByFishScore(FishScore score)
    {
        // Plain, and any grade not listed, takes QUALITY_COLOR_TEXT_1.
        switch (score)
        {
            case FishScore.Rainbow:
                return Main.consts.QUALITY_COLOR_TEXT_5;
            case FishScore.Gold:
                return Main.consts.QUALITY_COLOR_TEXT_4;
            case FishScore.Silver:
                return Main.consts.QUALITY_COLOR_TEXT_3;
            case FishScore.Bronze:
                return Main.consts.QUALITY_COLOR_TEXT_2;
            default:
                return Main.consts.QUALITY_COLOR_TEXT_1;
        }
    }

    // the spot's shown fish: caught and goals completed, out of FISH_CATALOG_POINTS each
    public float GetSpotCompletionRate(int spot)
    {
        int points = 0;
        int total = 0;
        foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
        {
            // Hidden fish, ids of 13000 and above, and DLC2 fish (dlc_group 2) without DLC2 are
            // left out of both sides of the ratio. For example, with two fish, one caught with one
            // goal done and one not caught, the result is 2 / 8 = 0.25.
            if (IsSpotFish(fishCfg) && fishCfg.spot == spot && (fishCfg.dlc_group != 2 || DLCManager.HasDLC2()))
            {
                points += GetCatalogPoints(fishCfg.id);
                total += FISH_CATALOG_POINTS;
            }
        }
        // A spot with no counted fish returns 0 instead of dividing by zero.
        return total == 0 ? 0 : (float)points / total;
    }

    // caught share of the treasures the catalogue shows (17000-19000, not hidden, DLC2 ones when owned)
    public float GetTreasuresCompletionRate()
    {
        return GetCaughtRate(IsTreasure);
    }

    // caught share of the miracle fish (13000-16999)
    public float GetMiracleCompletionRate()
    {
        return GetCaughtRate(IsMiracleFish);
    }

    private float GetCaughtRate(System.Predicate<Fg_fish> counts)
    {
        int got = 0;
        int total = 0;
        foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
        {
            if (counts(fishCfg))
            {
                got += IsCaught(fishCfg.id) ? 1 : 0;
                total++;
            }
        }
        return total == 0 ? 0 : (float)got / total;
    }

    // every spot fish's points plus the miracle fish and treasures caught
    public float GetAllCompletionRate()
    {
        int points = 0;
        int total = 0;
        foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
        {
            // Spot fish weigh four points each, while miracle fish and treasures weigh one each. A
            // hidden spot fish, or a DLC2 spot fish without DLC2, drops to the else branch,
            // matches neither check there and is skipped.
            if (IsSpotFish(fishCfg) && (fishCfg.dlc_group != 2 || DLCManager.HasDLC2()))
            {
                points += GetCatalogPoints(fishCfg.id);
                total += FISH_CATALOG_POINTS;
            }
            else if (IsMiracleFish(fishCfg) || IsTreasure(fishCfg))
            {
                points += IsCaught(fishCfg.id) ? 1 : 0;
                total++;
            }
        }
        return total == 0 ? 0 : (float)points / total;
    }

    private bool IsSpotFish(Fg_fish fishCfg)
    {
        return fishCfg.id < 13000 && fishCfg.hidden != 1;
    }

    private bool IsMiracleFish(Fg_fish fishCfg)
    {
        return fishCfg.id >= 13000 && fishCfg.id < 17000;
    }

    private bool IsTreasure(Fg_fish fishCfg)
    {
        // Both bounds are inclusive, so 19000 counts. The ids 17000-17999 are also the ones
        // GetFishAdd gives a bonus for.
        return fishCfg.id >= 17000 && fishCfg.id <= 19000 && fishCfg.hidden != 1 && (fishCfg.dlc_group != 2 || DLCManager.HasDLC2());
    }

    // a null entry is only a silhouette, not caught
    private bool IsCaught(int fishId)
    {
        return Main.model.playerModel.collection.TryGetValue(fishId, out FishCataLogInfo info) && info != null;
    }

    private int GetCatalogPoints(int fishId)
    {
        // An absent or null entry scores 0, the same test IsCaught uses.
        if (Main.model.playerModel.collection.TryGetValue(fishId, out FishCataLogInfo info) && info != null)
        {
            return 1 + info.goalsCompleted.Count;
        }
        return 0;
    }
}
