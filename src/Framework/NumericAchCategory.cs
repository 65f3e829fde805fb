/*
 * Counted achievement categories; their uppercased names build the Steam stat and achievement
 * names.
 */
namespace Framework
{
    public enum NumericAchCategory
    {
        Chum,
        Task,
        TankDecorations,
        TreasureCatalog,
        Trash,
        GoldCoin,
        CatDecorations
    }
}
