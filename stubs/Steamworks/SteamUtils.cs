// Stand-in for Steamworks.SteamUtils (Steamworks.NET): the Steam UI language comes from a setting the host may change.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string uiLanguage = "english";

        public static string GetSteamUILanguage()
        {
            return uiLanguage;
        }
    }
}
