// Stands in for Steamworks.NET's id and handle types: CSteamID, SteamAPICall_t, AppId_t, CGameID, SteamLeaderboard_t, SteamLeaderboardEntries_t.
namespace Steamworks
{
    public struct CSteamID
    {
        public static readonly CSteamID Nil = new CSteamID(0);

        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return x.m_SteamID != y.m_SteamID;
        }

        public override bool Equals(object other)
        {
            return other is CSteamID id && id.m_SteamID == m_SteamID;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    /// <summary>
    /// Steamworks.NET also gives SteamAPICall_t a static Invalid field for the zero handle, which
    /// this stub lacks. Callers write zero out, and CallResult.Set treats it as no call to wait
    /// for.
    /// </summary>
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    // A game id for a plain Steam application is the application's id.
    public struct CGameID
    {
        private readonly ulong gameID;

        public CGameID(AppId_t nAppID)
        {
            gameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.gameID;
        }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }
    }
}
