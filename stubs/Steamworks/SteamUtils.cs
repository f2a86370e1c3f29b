// Stands in for Steamworks.NET's SteamUtils: the application id comes from the STEAM_APP_ID setting (480 when unset).
using System;

namespace Steamworks
{
    public static class SteamUtils
    {
        private const uint DefaultAppId = 480;

        public static AppId_t GetAppID()
        {
            SteamAPI.EnsureInitialized();
            uint id;
            string setting = Environment.GetEnvironmentVariable("STEAM_APP_ID");
            return new AppId_t(uint.TryParse(setting, out id) && id != 0 ? id : DefaultAppId);
        }
    }
}
