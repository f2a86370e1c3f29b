// Stands in for the Steamworks.NET callback and call-result structs the game receives (the fields it reads, and the result each one reports).
namespace Steamworks
{
    // Posted when the user accepts a lobby invite in the overlay; there is no overlay here, so it is never posted.
    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    // Posted when the overlay opens or closes; there is no overlay here, so it is never posted.
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct LobbyCreated_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_EChatRoomEnterResponse;
    }

    public struct LobbyMatchList_t
    {
        public uint m_nLobbiesMatching;
    }

    public struct LobbyDataUpdate_t
    {
        public ulong m_ulSteamIDLobby;
    }

    // Posted to the members of a lobby when another user enters or leaves it; this process has one user, so it is never posted.
    public struct LobbyChatUpdate_t
    {
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
    }
}
