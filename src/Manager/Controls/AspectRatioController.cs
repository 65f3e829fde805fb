/*
 * A MonoBehaviour singleton, created on demand on a persistent GameObject, that checks the active
 * window every frame while the window state is Normal and resizes it through User32 to 16:9, at
 * least 640 wide, keeping its position and z-order.
 */
using UnityEngine;
using Windows;

namespace Framework
{
    // Keeps a resized window at 16:9 and at least 640x360.
    public class AspectRatioController : MonoBehaviour
    {
        private static AspectRatioController instance;
        public static AspectRatioController Instance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AspectRatioController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AspectRatioController>();
            }
            return instance;
        }

        private const float ASPECT = 16f / 9f;
        private const int MIN_WIDTH = 640;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;

        private void Update()
        {
            if (Main.model.settingModel.windowState != WindowState.Normal)
            {
                return;
            }
            User32.GetWindowRect(User32.GetActiveWindow(), out RECT rect);
            int width = Mathf.Max(rect.Right - rect.Left, MIN_WIDTH);
            // Height follows width: a 1280-wide window stays 1280 x 720, and a 500-wide one
            // becomes 640 x 360.
            int height = Mathf.RoundToInt(width / ASPECT);
            // SetWindowPos is called only on a mismatch, so a window already at the right size is
            // left alone.
            if (width != rect.Right - rect.Left || height != rect.Bottom - rect.Top)
            {
                User32.SetWindowPos(User32.GetActiveWindow(), System.IntPtr.Zero, 0, 0, width, height, SWP_NOMOVE | SWP_NOZORDER);
            }
        }
    }
}
