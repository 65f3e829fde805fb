/*
 * Lists four window modes; Normal is 0, so it is the default.
 */
namespace Framework
{
    public enum WindowState
    {
        Normal,
        FullScreen,
        Wallpaper,
        TablePet
    }
}
