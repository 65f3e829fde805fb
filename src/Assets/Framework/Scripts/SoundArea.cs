/*
 * Names two kinds of sound area: Indoor and Outdoor.
 */
namespace Framework
{
    public enum SoundArea
    {
        Indoor,
        Outdoor
    }
}
