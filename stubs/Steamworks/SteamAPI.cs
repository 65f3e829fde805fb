// Stand-in for Steamworks.SteamAPI (Steamworks.NET): a Steam client that is running unless the host says otherwise.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool steamRunning = true;

        public static bool IsSteamRunning()
        {
            return steamRunning;
        }

        public static bool Init()
        {
            return steamRunning;
        }
    }
}
