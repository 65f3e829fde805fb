/*
 * Three fish goals: GlitterUnlocked (0), NumReached (1) and WeightReached (2).
 */
namespace Framework
{
    public enum FishGoals
    {
        GlitterUnlocked,
        NumReached,
        WeightReached
    }
}
