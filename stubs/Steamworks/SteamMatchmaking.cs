// Stands in for Steamworks.NET's SteamMatchmaking: the lobbies this process creates, with their members and data, kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        // Steam answers at most this many lobbies to one list request unless asked for more.
        private const int ListResultLimit = 50;

        // Lobby ids have the form of Steam's lobby ids: universe Public, account type Chat, the lobby instance flag.
        private const ulong LobbyIdBase = (1UL << 56) | (8UL << 52) | (0x20000UL << 32);

        private sealed class Lobby
        {
            public CSteamID Id;
            public CSteamID Owner;
            public int MemberLimit;
            public readonly List<CSteamID> Members = new List<CSteamID>();
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        }

        private static readonly List<Lobby> lobbies = new List<Lobby>();
        private static readonly List<CSteamID> matchList = new List<CSteamID>();
        private static uint lastLobbyNumber;

        // The creator enters the new lobby as its owner: LobbyCreated_t answers the call, LobbyEnter_t and LobbyDataUpdate_t follow.
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = new Lobby();
            SteamAPICall_t call = CallbackDispatcher.PostCallResult(() =>
            {
                // eLobbyType is never read, so every created lobby, whatever its type, is returned
                // by RequestLobbyList. Steam lists only public lobbies there.
                lobby.Id = new CSteamID(LobbyIdBase | ++lastLobbyNumber);
                lobby.Owner = SteamUser.LocalId;
                lobby.MemberLimit = cMaxMembers;
                lobby.Members.Add(lobby.Owner);
                lobbies.Add(lobby);
                return new LobbyCreated_t { m_ulSteamIDLobby = lobby.Id.m_SteamID };
            });
            CallbackDispatcher.PostCallback(() => new LobbyEnter_t
            {
                m_ulSteamIDLobby = lobby.Id.m_SteamID,
                m_EChatRoomEnterResponse = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess
            });
            CallbackDispatcher.PostCallback(() => DataUpdate(lobby.Id));
            return call;
        }

        // Every lobby is on this machine, so every distance filter matches all of them.
        public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter)
        {
            SteamAPI.EnsureInitialized();
        }

        // The list is taken when the answer arrives; GetLobbyByIndex reads the last list received.
        public static SteamAPICall_t RequestLobbyList()
        {
            SteamAPI.EnsureInitialized();
            return CallbackDispatcher.PostCallResult(() =>
            {
                matchList.Clear();
                for (int i = 0; i < lobbies.Count && matchList.Count < ListResultLimit; i++)
                {
                    matchList.Add(lobbies[i].Id);
                }
                return new LobbyMatchList_t { m_nLobbiesMatching = (uint)matchList.Count };
            });
        }

        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            SteamAPI.EnsureInitialized();
            return iLobby >= 0 && iLobby < matchList.Count ? matchList[iLobby] : CSteamID.Nil;
        }

        // Entering answers LobbyEnter_t (to the call and as a callback), then the lobby's data arrives as LobbyDataUpdate_t.
        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            SteamAPI.EnsureInitialized();
            return CallbackDispatcher.PostCallResult(() =>
            {
                EChatRoomEnterResponse response = Enter(steamIDLobby);
                if (response == EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
                {
                    CallbackDispatcher.PostCallback(() => DataUpdate(steamIDLobby));
                }
                return new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response };
            }, true);
        }

        // Leaving hands the lobby to the next member; a lobby nobody is in no longer exists.
        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Find(steamIDLobby);
            if (lobby == null || !lobby.Members.Remove(SteamUser.LocalId))
            {
                return;
            }
            if (lobby.Members.Count == 0)
            {
                lobbies.Remove(lobby);
            }
            else if (lobby.Owner == SteamUser.LocalId)
            {
                lobby.Owner = lobby.Members[0];
            }
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Joined(steamIDLobby);
            return lobby != null ? lobby.Owner : CSteamID.Nil;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Joined(steamIDLobby);
            return lobby != null ? lobby.Members.Count : 0;
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Joined(steamIDLobby);
            return lobby != null && iMember >= 0 && iMember < lobby.Members.Count ? lobby.Members[iMember] : CSteamID.Nil;
        }

        public static bool SetLobbyMemberLimit(CSteamID steamIDLobby, int cMaxMembers)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Owned(steamIDLobby);
            if (lobby == null)
            {
                return false;
            }
            lobby.MemberLimit = cMaxMembers;
            return true;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            SteamAPI.EnsureInitialized();
            // This stub answers for any lobby held in memory, even one never listed or joined.
            // Steam returns data only for lobbies the client learned of through a lobby list,
            // RequestLobbyData or joining, and an empty string otherwise.
            Lobby lobby = Find(steamIDLobby);
            string value;
            return lobby != null && pchKey != null && lobby.Data.TryGetValue(pchKey, out value) ? value : string.Empty;
        }

        // Only the owner writes; a changed value reaches the members as LobbyDataUpdate_t.
        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamAPI.EnsureInitialized();
            Lobby lobby = Owned(steamIDLobby);
            if (lobby == null || pchKey == null)
            {
                return false;
            }
            string value = pchValue ?? string.Empty;
            string old;
            if (lobby.Data.TryGetValue(pchKey, out old) && old == value)
            {
                return true;
            }
            lobby.Data[pchKey] = value;
            CallbackDispatcher.PostCallback(() => DataUpdate(steamIDLobby));
            return true;
        }

        internal static void LeaveAll()
        {
            foreach (Lobby lobby in lobbies.ToArray())
            {
                LeaveLobby(lobby.Id);
            }
            matchList.Clear();
        }

        internal static void Reset()
        {
            lobbies.Clear();
            matchList.Clear();
            lastLobbyNumber = 0;
        }

        private static EChatRoomEnterResponse Enter(CSteamID steamIDLobby)
        {
            Lobby lobby = Find(steamIDLobby);
            if (lobby == null)
            {
                return EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            }
            if (lobby.Members.Contains(SteamUser.LocalId))
            {
                return EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            }
            if (lobby.Members.Count >= lobby.MemberLimit)
            {
                return EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
            }
            lobby.Members.Add(SteamUser.LocalId);
            return EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
        }

        private static LobbyDataUpdate_t DataUpdate(CSteamID steamIDLobby)
        {
            return new LobbyDataUpdate_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID };
        }

        private static Lobby Find(CSteamID steamIDLobby)
        {
            foreach (Lobby lobby in lobbies)
            {
                if (lobby.Id == steamIDLobby)
                {
                    return lobby;
                }
            }
            return null;
        }

        // Member lists and the owner are known only inside the lobby.
        private static Lobby Joined(CSteamID steamIDLobby)
        {
            Lobby lobby = Find(steamIDLobby);
            return lobby != null && lobby.Members.Contains(SteamUser.LocalId) ? lobby : null;
        }

        private static Lobby Owned(CSteamID steamIDLobby)
        {
            Lobby lobby = Find(steamIDLobby);
            return lobby != null && lobby.Owner == SteamUser.LocalId ? lobby : null;
        }
    }
}
