// Stands in for Steamworks.NET's SteamFriends: the local user is online under its own name; nobody else is known or a friend, and there is no overlay.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            SteamAPI.EnsureInitialized();
            return SteamUser.LocalName;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            SteamAPI.EnsureInitialized();
            return steamIDFriend == SteamUser.LocalId ? SteamUser.LocalName : "User " + steamIDFriend.m_SteamID;
        }

        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            SteamAPI.EnsureInitialized();
            return steamIDFriend == SteamUser.LocalId ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
        }

        public static EFriendRelationship GetFriendRelationship(CSteamID steamIDFriend)
        {
            SteamAPI.EnsureInitialized();
            return EFriendRelationship.k_EFriendRelationshipNone;
        }

        // Opens nothing: there is no overlay, so no GameOverlayActivated_t follows either.
        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby)
        {
            SteamAPI.EnsureInitialized();
        }
    }
}
