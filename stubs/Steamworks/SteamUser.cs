// Stands in for Steamworks.NET's SteamUser: the one local user (id and name from STEAM_USER_ID / STEAM_USER_NAME) and voice chat, which has no microphone here.
using System;

namespace Steamworks
{
    public static class SteamUser
    {
        private const ulong DefaultSteamId = 76561197960265729;
        private const uint VoiceSampleRate = 11025;

        private static bool recording;

        internal static CSteamID LocalId
        {
            get
            {
                ulong id;
                string setting = Environment.GetEnvironmentVariable("STEAM_USER_ID");
                return new CSteamID(ulong.TryParse(setting, out id) && id != 0 ? id : DefaultSteamId);
            }
        }

        internal static string LocalName
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("STEAM_USER_NAME");
                return string.IsNullOrEmpty(setting) ? "Player" : setting;
            }
        }

        public static CSteamID GetSteamID()
        {
            SteamAPI.EnsureInitialized();
            return LocalId;
        }

        public static void StartVoiceRecording()
        {
            SteamAPI.EnsureInitialized();
            recording = true;
        }

        public static void StopVoiceRecording()
        {
            SteamAPI.EnsureInitialized();
            recording = false;
        }

        // Recording with no microphone captures nothing.
        public static EVoiceResult GetAvailableVoice(out uint pcbCompressed)
        {
            SteamAPI.EnsureInitialized();
            pcbCompressed = 0;
            return recording ? EVoiceResult.k_EVoiceResultNoData : EVoiceResult.k_EVoiceResultNotRecording;
        }

        /// <summary>
        /// The buffer arguments are ignored and nothing is written, unlike Steam, which writes the
        /// captured voice into pDestBuffer.
        /// </summary>
        public static EVoiceResult GetVoice(bool bWantCompressed, byte[] pDestBuffer, uint cbDestBufferSize, out uint nBytesWritten)
        {
            SteamAPI.EnsureInitialized();
            nBytesWritten = 0;
            return recording ? EVoiceResult.k_EVoiceResultNoData : EVoiceResult.k_EVoiceResultNotRecording;
        }

        // No voice was ever captured in this process, so nothing decodes to sound.
        public static EVoiceResult DecompressVoice(byte[] pCompressed, uint cbCompressed, byte[] pDestBuffer, uint cbDestBufferSize, out uint nBytesWritten, uint nDesiredSampleRate)
        {
            SteamAPI.EnsureInitialized();
            nBytesWritten = 0;
            return EVoiceResult.k_EVoiceResultNoData;
        }

        public static uint GetVoiceOptimalSampleRate()
        {
            SteamAPI.EnsureInitialized();
            return VoiceSampleRate;
        }

        internal static void StopRecording()
        {
            recording = false;
        }
    }
}
