// Stand-in for the Win32 MONITORINFO struct (Windows user32): a monitor's rectangle, work area and flags.
namespace Windows
{
    public struct MONITORINFO
    {
        public int cbSize;
        public RECT rcMonitor;
        public RECT rcWork;
        public uint dwFlags;
    }
}
