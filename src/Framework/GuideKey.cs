/*
 * Guide key enum whose single member carries an explicit value.
 */
namespace Framework
{
    public enum GuideKey
    {
        ENTER_THE_TANK = 9804
    }
}
