/*
 * Two dialog modes: Manual (0) and Auto (1).
 */
namespace Framework
{
    public enum DialogType
    {
        Manual,
        Auto
    }
}
