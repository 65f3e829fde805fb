// Stand-in for UnityEngine.Application (Unity engine): the player's paths, version and URL opening, backed by PlayerHost.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static string persistentDataPath
        {
            get { return PlayerHost.persistentDataPath; }
        }

        public static string dataPath
        {
            get { return PlayerHost.dataPath; }
        }

        public static string version
        {
            // This always gives "1.0.0", while Unity gives the version set in the project's Player
            // Settings.
            get { return "1.0.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url)
        {
            PlayerHost.openedUrls.Add(url);
        }

        public static void Quit()
        {
            PlayerHost.Quit();
        }
    }
}
