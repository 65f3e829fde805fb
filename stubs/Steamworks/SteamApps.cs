// Stand-in for Steamworks.SteamApps (Steamworks.NET): owns no DLC; only a test adds app ids to ownedDlc.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamApps
    {
        public static HashSet<uint> ownedDlc = new HashSet<uint>();

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return ownedDlc.Contains(appID.m_AppId);
        }
    }
}
