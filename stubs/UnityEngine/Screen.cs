// Stand-in for UnityEngine.Screen (Unity engine): the window size the host set (default 1920x1080).
namespace UnityEngine
{
    public static class Screen
    {
        internal static int s_Width = 1920;
        internal static int s_Height = 1080;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            // The result is built from the window size with the refresh rate fixed at 60, while
            // Unity reports the display's actual mode.
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Width = 1920;
            s_Height = 1080;
            fullScreen = false;
        }
    }
}
