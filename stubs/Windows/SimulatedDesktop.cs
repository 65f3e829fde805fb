// Stand-in for the Windows desktop (Win32): the monitors, the game window's rectangle, style, topmost flag and parent that User32 reads and changes; the host may set them.
using System;
using System.Collections.Generic;

namespace Windows
{
    public static class SimulatedDesktop
    {
        public static readonly IntPtr gameWindow = new IntPtr(1);
        public static readonly IntPtr progman = new IntPtr(2);
        public static readonly IntPtr workerW = new IntPtr(3);
        public const int MONITOR_HANDLE_BASE = 100;
        public const uint MONITORINFOF_PRIMARY = 1;

        public static List<MONITORINFO> monitors = new List<MONITORINFO> { Monitor(0, 0, 1920, 1080, 40, true) };
        public static RECT windowRect = new RECT { Left = 160, Top = 90, Right = 1760, Bottom = 990 };
        public static int windowStyle;
        public static bool topmost;
        public static IntPtr windowParent = IntPtr.Zero;

        public static MONITORINFO Monitor(int left, int top, int width, int height, int taskbarHeight, bool primary)
        {
            MONITORINFO info = new MONITORINFO();
            info.rcMonitor = new RECT { Left = left, Top = top, Right = left + width, Bottom = top + height };
            info.rcWork = new RECT { Left = left, Top = top, Right = left + width, Bottom = top + height - taskbarHeight };
            info.dwFlags = primary ? MONITORINFOF_PRIMARY : 0;
            return info;
        }
    }
}
