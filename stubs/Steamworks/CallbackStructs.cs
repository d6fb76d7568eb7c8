// Stand-in for the callback and call-result structs of the Steam client library's C# binding
// that the scripts receive through Callback<T> and CallResult<T>.
namespace Steamworks
{
    /// <summary>
    /// The Steam overlay opened (m_bActive 1) or closed (0).
    /// </summary>
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    /// <summary>
    /// A friend's invite was accepted; m_rgchConnect is the string the inviter sent.
    /// </summary>
    public struct GameRichPresenceJoinRequested_t
    {
        public CSteamID m_steamIDFriend;
        public string m_rgchConnect;
    }

    public struct SteamInventoryResultReady_t
    {
        public SteamInventoryResult_t m_handle;
        public EResult m_result;
    }

    public struct SteamInventoryFullUpdate_t
    {
        public SteamInventoryResult_t m_handle;
    }

    public struct SteamInventoryStartPurchaseResult_t
    {
        public EResult m_result;
    }

    public struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct SubmitItemUpdateResult_t
    {
        public EResult m_eResult;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }
}
