/*
 * A lazily created singleton that sets the game window's mode through Win32 calls: a framed window
 * at its saved rectangle, a borderless popup over the current monitor, or the wallpaper through
 * DesktopWallpaper, plus a topmost toggle. The constructor lists the monitors and then applies the
 * saved WindowState. Each mode change runs DetectAllMonitors again, which rebuilds allMonitors and
 * refreshes the static taskbarHeight. The window handle is cached statically by the Window
 * property, and every call goes through it.
 */
using System;
using System.Collections.Generic;
using Windows;

namespace Framework
{
    // The game window on the Windows desktop: windowed, borderless full screen, wallpaper, always on top.
    public class WindowController
    {
        private static WindowController instance;
        public static WindowController Instance()
        {
            if (instance == null)
            {
                instance = new WindowController();
            }
            return instance;
        }

        private const int GWL_STYLE = -16;
        private const int WS_OVERLAPPEDWINDOW = 0x00CF0000;
        private const int WS_VISIBLE = 0x10000000;
        /// <summary>
        /// The value is unchecked because 0x80000000 does not fit in an int; as an int it is the
        /// sign bit.
        /// </summary>
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_FRAMECHANGED = 0x0020;
        private const uint SWP_SHOWWINDOW = 0x0040;
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private const uint MONITORINFOF_PRIMARY = 1;
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        /// <summary>
        /// height of the taskbar on the window's monitor
        /// </summary>
        public static int taskbarHeight;

        public List<MonitorInfoSet> allMonitors = new List<MonitorInfoSet>();

        // applies the saved window mode
        private WindowController()
        {
            DetectAllMonitors();
            // Any WindowState other than FullScreen or Wallpaper falls back to a framed window.
            switch (Main.model.settingModel.windowState)
            {
                case WindowState.FullScreen:
                    FullScreen();
                    break;
                case WindowState.Wallpaper:
                    Wallpaper();
                    break;
                default:
                    OrdinaryWindow();
                    break;
            }
        }

        private static IntPtr window;

        // the game window, found while it is the active one: as the wallpaper's child it is never active
        public static IntPtr Window
        {
            get
            {
                // A Zero handle is not cached, so if no window was active on one read, the next
                // read tries again.
                if (window == IntPtr.Zero)
                {
                    window = User32.GetActiveWindow();
                }
                return window;
            }
        }

        private static MONITORINFO GetCurrentMonitor()
        {
            MONITORINFO info = new MONITORINFO();
            // 40 is the byte size of MONITORINFO (a 4-byte size, two 16-byte RECTs and 4-byte
            // flags), and GetMonitorInfo needs cbSize set to it.
            info.cbSize = 40;
            User32.GetMonitorInfo(User32.MonitorFromWindow(Window, MONITOR_DEFAULTTONEAREST), ref info);
            return info;
        }

        private static ScreenRect ToScreenRect(RECT rect)
        {
            return new ScreenRect { Left = rect.Left, Top = rect.Top, Right = rect.Right, Bottom = rect.Bottom };
        }

        /// <summary>
        /// the rectangle of the monitor the window is on
        /// </summary>
        public static ScreenRect GetCurrentScreenInfo()
        {
            return ToScreenRect(GetCurrentMonitor().rcMonitor);
        }

        /// <summary>
        /// keeps the window's size and place in the settings, for going back to a window
        /// </summary>
        public static void SaveWindowInfo()
        {
            // GetWindowRect gives the outer rectangle, frame included. For example, Left 100 and
            // Right 900 give a width of 800 and a posX of 100.
            User32.GetWindowRect(Window, out RECT rect);
            WindowInfo windowInfo = Main.model.settingModel.windowInfo;
            windowInfo.width = rect.Right - rect.Left;
            windowInfo.height = rect.Bottom - rect.Top;
            windowInfo.posX = rect.Left;
            windowInfo.posY = rect.Top;
            Main.model.settingModel.windowInfo = windowInfo;
        }

        public void DetectAllMonitors()
        {
            allMonitors.Clear();
            // The window's monitor is looked up before the enumeration, so that IsCurrent and
            // taskbarHeight can be matched to it in the callback.
            IntPtr current = User32.MonitorFromWindow(Window, MONITOR_DEFAULTTONEAREST);
            User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData) =>
            {
                MONITORINFO info = new MONITORINFO();
                info.cbSize = 40;
                User32.GetMonitorInfo(hMonitor, ref info);
                allMonitors.Add(new MonitorInfoSet
                {
                    MonitorRect = ToScreenRect(info.rcMonitor),
                    IsPrimary = (info.dwFlags & MONITORINFOF_PRIMARY) != 0,
                    IsCurrent = hMonitor == current
                });
                if (hMonitor == current)
                {
                    // This is the monitor's bottom minus the work area's bottom, so 1080 and 1040
                    // give 40. A taskbar on a side or at the top gives 0.
                    taskbarHeight = info.rcMonitor.Bottom - info.rcWork.Bottom;
                }
                // Returning true continues the enumeration with the next monitor.
                return true;
            }, IntPtr.Zero);
        }

        // borderless, covering the monitor the window is on
        public void FullScreen()
        {
            FullScreen(GetCurrentScreenInfo());
        }

        public void FullScreen(ScreenRect rect)
        {
            // WS_POPUP removes the caption and borders, and SWP_FRAMECHANGED in the next call
            // makes Windows apply the new style.
            User32.SetWindowLong(Window, GWL_STYLE, WS_POPUP | WS_VISIBLE);
            User32.SetWindowPos(Window, HWND_NOTOPMOST, rect.Left, rect.Top, rect.Width, rect.Height, SWP_FRAMECHANGED | SWP_SHOWWINDOW);
            DetectAllMonitors();
        }

        // a framed window at the saved size and place
        public void OrdinaryWindow()
        {
            WindowInfo windowInfo = Main.model.settingModel.windowInfo;
            User32.SetWindowLong(Window, GWL_STYLE, WS_OVERLAPPEDWINDOW | WS_VISIBLE);
            // windowInfo.Top brings back the saved always-on-top choice along with the framed
            // window.
            User32.SetWindowPos(Window, windowInfo.Top ? HWND_TOPMOST : HWND_NOTOPMOST, windowInfo.posX, windowInfo.posY, windowInfo.width, windowInfo.height, SWP_FRAMECHANGED | SWP_SHOWWINDOW);
            DetectAllMonitors();
        }

        // behind the desktop icons, see DesktopWallpaper
        public void Wallpaper()
        {
            // This only activates the object; DesktopWallpaper.OnEnable does the reparenting and
            // sizing.
            DesktopWallpaper.Instance().gameObject.SetActive(true);
            DetectAllMonitors();
        }

        public void Top(bool isTop)
        {
            // SWP_NOMOVE and SWP_NOSIZE make the zero position and size ignored, so only the
            // z-order changes.
            User32.SetWindowPos(Window, isTop ? HWND_TOPMOST : HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
        }
    }
}
