// Stands in for Steamworks.NET's SteamApps: no DLC is installed unless a test says so.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly HashSet<uint> installedDlc = new HashSet<uint>();

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            SteamAPI.EnsureInitialized();
            return installedDlc.Contains(appID.m_AppId);
        }

        // For tests only: nothing in the game or the host calls it. Cleared on PlayerLoop reset.
        public static void SetDlcInstalledForTest(AppId_t appID, bool installed)
        {
            if (installed)
            {
                installedDlc.Add(appID.m_AppId);
            }
            else
            {
                installedDlc.Remove(appID.m_AppId);
            }
        }

        internal static void Reset()
        {
            installedDlc.Clear();
        }
    }
}
