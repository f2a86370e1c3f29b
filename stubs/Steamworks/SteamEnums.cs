// Stands in for the Steamworks.NET enums the game uses (only the values it names or the stand-in answers).
namespace Steamworks
{
    /// <summary>
    /// Steamworks.NET's EResult names many failure codes as well; this one names only success, so
    /// any other result here is a bare number cast to EResult.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
    }

    public enum ELobbyType
    {
        k_ELobbyTypePublic = 2,
    }

    public enum ELobbyDistanceFilter
    {
        k_ELobbyDistanceFilterWorldwide = 3,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline = 0,
        k_EPersonaStateOnline = 1,
    }

    public enum EFriendRelationship
    {
        k_EFriendRelationshipNone = 0,
        k_EFriendRelationshipFriend = 3,
    }

    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1,
        k_EChatRoomEnterResponseDoesntExist = 2,
        k_EChatRoomEnterResponseFull = 4,
    }

    public enum EVoiceResult
    {
        k_EVoiceResultOK = 0,
        k_EVoiceResultNotInitialized = 1,
        k_EVoiceResultNotRecording = 2,
        k_EVoiceResultNoData = 3,
        k_EVoiceResultBufferTooSmall = 4,
        k_EVoiceResultDataCorrupted = 5,
        k_EVoiceResultRestricted = 6,
        k_EVoiceResultUnsupportedCodec = 7,
        k_EVoiceResultReceiverOutOfDate = 8,
        k_EVoiceResultReceiverDidNotAnswer = 9,
    }
}
