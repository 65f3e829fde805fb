// Stand-in for the Windows user32.dll calls the game makes: they act on SimulatedDesktop, where only the game window, Progman and its WorkerW exist; a call on another window changes nothing.
using System;

namespace Windows
{
    public static class User32
    {
        const int GWL_STYLE = -16;
        const uint SWP_NOSIZE = 0x0001;
        const uint SWP_NOMOVE = 0x0002;
        const uint SWP_NOZORDER = 0x0004;
        static readonly IntPtr HWND_BOTTOM = new IntPtr(1);
        static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        // A child window, as the game window is under the wallpaper, is never the active one.
        public static IntPtr GetActiveWindow()
        {
            return SimulatedDesktop.windowParent == IntPtr.Zero ? SimulatedDesktop.gameWindow : IntPtr.Zero;
        }

        public static bool GetWindowRect(IntPtr hWnd, out RECT lpRect)
        {
            // hWnd is ignored: every call gets the game window's rectangle and true, where Win32
            // reports the given window or fails on a bad handle.
            lpRect = SimulatedDesktop.windowRect;
            return true;
        }

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
        {
            if (hWnd != SimulatedDesktop.gameWindow)
            {
                return false;
            }
            RECT rect = SimulatedDesktop.windowRect;
            int width = rect.Right - rect.Left;
            int height = rect.Bottom - rect.Top;
            if ((uFlags & SWP_NOMOVE) == 0)
            {
                rect.Left = X;
                rect.Top = Y;
            }
            if ((uFlags & SWP_NOSIZE) == 0)
            {
                width = cx;
                height = cy;
            }
            rect.Right = rect.Left + width;
            rect.Bottom = rect.Top + height;
            SimulatedDesktop.windowRect = rect;

            if ((uFlags & SWP_NOZORDER) == 0)
            {
                if (hWndInsertAfter == HWND_TOPMOST)
                {
                    SimulatedDesktop.topmost = true;
                }
                else if (hWndInsertAfter == HWND_NOTOPMOST || hWndInsertAfter == HWND_BOTTOM)
                {
                    SimulatedDesktop.topmost = false;
                }
            }
            return true;
        }

        public static int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong)
        {
            // Only the game window's style is kept; any other index returns 0 here, where Win32
            // returns its previous value.
            if (nIndex != GWL_STYLE || hWnd != SimulatedDesktop.gameWindow)
            {
                return 0;
            }
            int old = SimulatedDesktop.windowStyle;
            SimulatedDesktop.windowStyle = dwNewLong;
            return old;
        }

        public static bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData)
        {
            // hdc and lprcClip are ignored, so every monitor is listed; Win32 limits the list to
            // the given clip area.
            for (int i = 0; i < SimulatedDesktop.monitors.Count; i++)
            {
                RECT rect = SimulatedDesktop.monitors[i].rcMonitor;
                if (!lpfnEnum(new IntPtr(SimulatedDesktop.MONITOR_HANDLE_BASE + i), IntPtr.Zero, ref rect, dwData))
                {
                    break;
                }
            }
            return true;
        }

        public static bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi)
        {
            int index = hMonitor.ToInt32() - SimulatedDesktop.MONITOR_HANDLE_BASE;
            if (index < 0 || index >= SimulatedDesktop.monitors.Count)
            {
                return false;
            }
            // cbSize is carried over but not checked; Win32 requires it to be set to the struct
            // size first.
            int size = lpmi.cbSize;
            lpmi = SimulatedDesktop.monitors[index];
            lpmi.cbSize = size;
            return true;
        }

        // The monitor that holds the window's centre, else the primary one.
        public static IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags)
        {
            // hwnd and dwFlags are ignored; Win32 picks the monitor that overlaps the window most
            // and uses dwFlags only when none overlaps.
            RECT window = SimulatedDesktop.windowRect;
            int x = (window.Left + window.Right) / 2;
            int y = (window.Top + window.Bottom) / 2;
            int primary = 0;
            for (int i = 0; i < SimulatedDesktop.monitors.Count; i++)
            {
                MONITORINFO info = SimulatedDesktop.monitors[i];
                RECT rect = info.rcMonitor;
                if (x >= rect.Left && x < rect.Right && y >= rect.Top && y < rect.Bottom)
                {
                    return new IntPtr(SimulatedDesktop.MONITOR_HANDLE_BASE + i);
                }
                if ((info.dwFlags & SimulatedDesktop.MONITORINFOF_PRIMARY) != 0)
                {
                    primary = i;
                }
            }
            return new IntPtr(SimulatedDesktop.MONITOR_HANDLE_BASE + primary);
        }

        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            return lpClassName == "Progman" ? SimulatedDesktop.progman : IntPtr.Zero;
        }

        public static IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, string lpszWindow)
        {
            // hWndChildAfter is ignored, so the same WorkerW comes back every time; Win32
            // continues the search after that child.
            return hWndParent == SimulatedDesktop.progman && lpszClass == "WorkerW" ? SimulatedDesktop.workerW : IntPtr.Zero;
        }

        public static IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam, uint fuFlags, uint uTimeout, out IntPtr lpdwResult)
        {
            // No message is sent; the call always reports success with a zero result.
            lpdwResult = IntPtr.Zero;
            return new IntPtr(1);
        }

        public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
        {
            if (hWndChild != SimulatedDesktop.gameWindow)
            {
                return IntPtr.Zero;
            }
            IntPtr old = SimulatedDesktop.windowParent;
            SimulatedDesktop.windowParent = hWndNewParent;
            return old;
        }
    }
}
