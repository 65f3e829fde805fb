/*
 * A MonoBehaviour that turns the game window into the desktop background while its object is
 * active, and undoes this when the object is deactivated. Instance creates the object inactive and
 * keeps it across scene loads, so OnEnable first runs when a caller such as
 * WindowController.Wallpaper activates it. OnEnable sends Progman a message, looks up the WorkerW
 * under Progman and makes the window a visible child of it sized to its monitor. OnDisable removes
 * the parent and puts back the saved style.
 */
using System;
using UnityEngine;
using Windows;

namespace Framework
{
    // While active, the game window is a child of the desktop's WorkerW, behind the icons, covering a monitor.
    public class DesktopWallpaper : MonoBehaviour
    {
        private static DesktopWallpaper instance;
        public static DesktopWallpaper Instance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("DesktopWallpaper");
                // The object is made inactive before AddComponent, so OnEnable does not run when
                // the component is created.
                go.SetActive(false);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DesktopWallpaper>();
            }
            return instance;
        }

        private const int GWL_STYLE = -16;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_CHILD = 0x40000000;
        private const uint WM_SPAWN_WORKER = 0x052C;
        private const uint SMTO_NORMAL = 0;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_SHOWWINDOW = 0x0040;

        // the window's style before it became the wallpaper, given back when it leaves
        private int style;

        private void OnEnable()
        {
            IntPtr progman = User32.FindWindow("Progman", null);
            User32.SendMessageTimeout(progman, WM_SPAWN_WORKER, IntPtr.Zero, IntPtr.Zero, SMTO_NORMAL, 1000, out IntPtr result);
            IntPtr workerW = User32.FindWindowEx(progman, IntPtr.Zero, "WorkerW", null);

            IntPtr window = WindowController.Window;
            // SetWindowLong returns the previous style, and OnDisable restores it from this field.
            style = User32.SetWindowLong(window, GWL_STYLE, WS_CHILD | WS_VISIBLE);
            User32.SetParent(window, workerW);
            SetWallpaperToTarget(WindowController.GetCurrentScreenInfo());
        }

        private void OnDisable()
        {
            User32.SetParent(WindowController.Window, IntPtr.Zero);
            User32.SetWindowLong(WindowController.Window, GWL_STYLE, style);
        }

        public void SetWallpaperToTarget(ScreenRect rect)
        {
            User32.SetWindowPos(WindowController.Window, IntPtr.Zero, rect.Left, rect.Top, rect.Width, rect.Height, SWP_NOZORDER | SWP_SHOWWINDOW);
        }
    }
}
