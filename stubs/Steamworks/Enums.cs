// Stand-in for the enums of the Steam client library's C# binding that the scripts use
// (Steamworks.EResult, EPersonaState, EFriendFlags, EWorkshopFileType and the leaderboard enums).
namespace Steamworks
{
    /// <summary>
    /// Outcome of a Steam request.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline = 0,
        k_EPersonaStateOnline = 1,
        k_EPersonaStateAway = 2,
        k_EPersonaStateLookingToPlay = 3,
    }

    public enum EFriendFlags
    {
        k_EFriendFlagAll,
    }

    public enum EWorkshopFileType
    {
        k_EWorkshopFileTypeCommunity,
    }

    /// <summary>
    /// Which scores rank first: Ascending puts the lowest first, Descending the highest.
    /// </summary>
    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodNone = 0,
        k_ELeaderboardSortMethodAscending = 1,
        k_ELeaderboardSortMethodDescending = 2,
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNone = 0,
        k_ELeaderboardDisplayTypeNumeric = 1,
        k_ELeaderboardDisplayTypeTimeSeconds = 2,
        k_ELeaderboardDisplayTypeTimeMilliSeconds = 3,
    }

    /// <summary>
    /// KeepBest keeps the user's better score; ForceUpdate always replaces it.
    /// </summary>
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }

    /// <summary>
    /// Global: ranks start to end; GlobalAroundUser: ranks relative to the user's own;
    /// Friends: the user and their friends.
    /// </summary>
    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2,
    }
}
