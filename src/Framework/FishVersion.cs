/*
 * Fish variants; Glitter fish load an image whose name ends in 1.
 */
namespace Framework
{
    public enum FishVersion
    {
        Normal,
        Glitter
    }
}
