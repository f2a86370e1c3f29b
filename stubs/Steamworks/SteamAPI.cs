// Stands in for Steamworks.NET's SteamAPI: Init succeeds for the one local user, RunCallbacks delivers what the other calls queued, Shutdown ends the session.
using System;
using System.Runtime.CompilerServices;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool initialized;

        [ModuleInitializer]
        internal static void RegisterReset()
        {
            UnityStandIn.PlayerLoop.Resetting += ResetAll;
        }

        public static bool Init()
        {
            initialized = true;
            return true;
        }

        public static void RunCallbacks()
        {
            if (initialized)
            {
                CallbackDispatcher.RunQueued();
            }
        }

        // Ending the session leaves every lobby, forgets unsent stats and drops what was not delivered yet.
        public static void Shutdown()
        {
            if (!initialized)
            {
                return;
            }
            SteamMatchmaking.LeaveAll();
            SteamUserStats.Unload();
            SteamUser.StopRecording();
            CallbackDispatcher.ClearQueue();
            initialized = false;
        }

        // Steamworks.NET refuses every call made before Init (or after Shutdown) the same way.
        internal static void EnsureInitialized()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }

        private static void ResetAll()
        {
            initialized = false;
            CallbackDispatcher.Reset();
            SteamMatchmaking.Reset();
            SteamUserStats.Reset();
            SteamUser.StopRecording();
            SteamApps.Reset();
            SteamManager.ForgetInstance();
        }
    }
}
