using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps the player's elo and weekly challenge times on Steam's leaderboards and holds what the
/// weekly challenge panels show of them: the current challenge's board and the last (ended) one's.
/// One instance lives for the whole run (the first one keeps itself across scenes).
/// Boards: "Elo" (highest first) and "WeeklyChallenge_" + the challenge's UniqueID (times in
/// milliseconds, lowest first).
/// </summary>
public class LeaderboardsManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float refreshInterval = 30f;
    [SerializeField] private int topEntriesShown = 5;
    [SerializeField] private int entriesAroundSelf = 2;

    public static LeaderboardsManager Inst;

    /// <summary>
    /// The current weekly challenge's board; weeklyChallenge is set from the start, the rest once
    /// downloaded (dataValid).
    /// </summary>
    public WeeklyChallengeLeaderboardData CurrentWeeklyChallengeLeaderboardData = new WeeklyChallengeLeaderboardData();

    /// <summary>
    /// The board of the challenge that ended last, shown with its rewards.
    /// </summary>
    public WeeklyChallengeLeaderboardData LastWeeklyChallengeLeaderboardData = new WeeklyChallengeLeaderboardData();

    /// <summary>
    /// The fastest player of the challenge that ended last (0 until known).
    /// </summary>
    public CSteamID LastWeeklyWinnerSteamID;

    private const string eloLeaderboardName = "Elo";
    private const string weeklyLeaderboardPrefix = "WeeklyChallenge_";

    /// <summary>
    /// One Steam board: found asynchronously, then uploaded to and downloaded from.
    /// </summary>
    private class Board
    {
        public bool found;
        public SteamLeaderboard_t handle;
        public CallResult<LeaderboardFindResult_t> findResult;
        public CallResult<LeaderboardScoreUploaded_t> uploadResult;
        public CallResult<LeaderboardScoresDownloaded_t> downloadTop;
        public CallResult<LeaderboardScoresDownloaded_t> downloadAround;
        public CallResult<LeaderboardScoresDownloaded_t> downloadFriends;
        /// <summary>
        /// Waits for the board to be found; -1 when nothing waits.
        /// </summary>
        public int pendingScore = -1;

        public WeeklyChallengeData challenge;
        public WeeklyChallengeLeaderboardData data;
        public bool hasTop;
        public LeaderboardEntry_t[] top = new LeaderboardEntry_t[0];
        public LeaderboardEntry_t[] around = new LeaderboardEntry_t[0];
        public LeaderboardEntry_t[] friends = new LeaderboardEntry_t[0];
    }

    private Board eloBoard;
    private Board currentBoard;
    private Board lastBoard;

    private float refreshIn = 0f;

    private void Awake()
    {
        if (Inst != null && Inst != this)
        {
            Destroy(gameObject);
            return;
        }
        Inst = this;
        DontDestroyOnLoad(gameObject);

        // Set before any other Start reads the challenge's times.
        CurrentWeeklyChallengeLeaderboardData.weeklyChallenge = WeeklyChallengesData.Inst.GetCurrentChallenge();
        LastWeeklyChallengeLeaderboardData.weeklyChallenge = WeeklyChallengesData.Inst.GetPreviousChallenge();
    }

    void Start()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        eloBoard = new Board();
        findBoard(eloBoard, eloLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);

        currentBoard = weeklyBoard(CurrentWeeklyChallengeLeaderboardData);
        lastBoard = weeklyBoard(LastWeeklyChallengeLeaderboardData);
    }

    void Update()
    {
        refreshIn -= Time.deltaTime;
        if (refreshIn <= 0f)
        {
            refreshIn = refreshInterval;
            RefreshLeaderboardInstant();
            download(lastBoard);
        }
    }

    /// <summary>
    /// Sets the player's elo on the elo board (replacing the earlier value).
    /// </summary>
    public void UploadElo(int elo)
    {
        upload(eloBoard, elo);
    }

    /// <summary>
    /// Sends a weekly challenge time in seconds to the current challenge's board, which keeps the
    /// player's best.
    /// </summary>
    public void UploadTime(float seconds)
    {
        if (currentBoard == null || seconds <= 0f)
        {
            return;
        }
        upload(currentBoard, Mathf.RoundToInt(seconds * 1000f));
    }

    /// <summary>
    /// Downloads the current challenge's board now instead of at the next regular refresh.
    /// </summary>
    public void RefreshLeaderboardInstant()
    {
        download(currentBoard);
    }

    /// <summary>
    /// The board of a challenge (null when there is none, e.g. no current challenge).
    /// </summary>
    private Board weeklyBoard(WeeklyChallengeLeaderboardData data)
    {
        if (data.weeklyChallenge == null)
        {
            return null;
        }

        Board board = new Board();
        board.challenge = data.weeklyChallenge;
        board.data = data;
        findBoard(board, weeklyLeaderboardPrefix + data.weeklyChallenge.UniqueID, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
        return board;
    }

    private void findBoard(Board board, string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
    {
        board.findResult = CallResult<LeaderboardFindResult_t>.Create((result, ioFailure) =>
        {
            if (ioFailure || result.m_bLeaderboardFound == 0)
            {
                Debug.LogWarning("Leaderboard not found: " + name);
                return;
            }
            board.found = true;
            board.handle = result.m_hSteamLeaderboard;
            if (board.pendingScore >= 0)
            {
                upload(board, board.pendingScore);
                board.pendingScore = -1;
            }
            download(board);
        });
        board.findResult.Set(SteamUserStats.FindOrCreateLeaderboard(name, sortMethod, displayType));
    }

    /// <summary>
    /// Elo is replaced, times keep the best; a board not found yet sends the score once it is.
    /// </summary>
    private void upload(Board board, int score)
    {
        if (board == null)
        {
            return;
        }
        if (!board.found)
        {
            board.pendingScore = score;
            return;
        }

        ELeaderboardUploadScoreMethod method = board == eloBoard ? ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate : ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
        if (board.uploadResult == null)
        {
            board.uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create((result, ioFailure) =>
            {
                if (ioFailure || result.m_bSuccess == 0)
                {
                    Debug.LogWarning("Leaderboard upload failed");
                    return;
                }
                download(board);
            });
        }
        board.uploadResult.Set(SteamUserStats.UploadLeaderboardScore(board.handle, method, score, null, 0));
    }

    /// <summary>
    /// Asks for a weekly board's top entries, the entries around the player and the friends'
    /// entries; the board's data is rebuilt as each arrives.
    /// </summary>
    private void download(Board board)
    {
        if (board == null || !board.found || board.data == null)
        {
            return;
        }

        if (board.downloadTop == null)
        {
            board.downloadTop = CallResult<LeaderboardScoresDownloaded_t>.Create((result, ioFailure) =>
            {
                if (!ioFailure)
                {
                    board.top = readEntries(result);
                    board.hasTop = true;
                    rebuild(board);
                }
            });
            board.downloadAround = CallResult<LeaderboardScoresDownloaded_t>.Create((result, ioFailure) =>
            {
                if (!ioFailure)
                {
                    board.around = readEntries(result);
                    rebuild(board);
                }
            });
            board.downloadFriends = CallResult<LeaderboardScoresDownloaded_t>.Create((result, ioFailure) =>
            {
                if (!ioFailure)
                {
                    board.friends = readEntries(result);
                    rebuild(board);
                }
            });
        }

        board.downloadTop.Set(SteamUserStats.DownloadLeaderboardEntries(board.handle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, topEntriesShown));
        board.downloadAround.Set(SteamUserStats.DownloadLeaderboardEntries(board.handle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -entriesAroundSelf, entriesAroundSelf));
        board.downloadFriends.Set(SteamUserStats.DownloadLeaderboardEntries(board.handle, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, 0));
    }

    private static LeaderboardEntry_t[] readEntries(LeaderboardScoresDownloaded_t result)
    {
        List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
        for (int i = 0; i < result.m_cEntryCount; i++)
        {
            LeaderboardEntry_t entry;
            if (SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out entry, null, 0))
            {
                entries.Add(entry);
            }
        }
        // Ranks in order, as the lines are listed.
        entries.Sort((a, b) => a.m_nGlobalRank.CompareTo(b.m_nGlobalRank));
        return entries.ToArray();
    }

    /// <summary>
    /// Fills the board's WeeklyChallengeLeaderboardData from the downloaded entries. Lines are
    /// "rank. name" with the time; the top entries come first, then, when the player is further
    /// down, an empty line (time "SKIP") and the entries around the player.
    /// </summary>
    private void rebuild(Board board)
    {
        WeeklyChallengeLeaderboardData data = board.data;
        WeeklyChallengeData challenge = board.challenge;
        ulong self = SteamUser.GetSteamID().m_SteamID;

        data.weeklyChallenge = challenge;
        data.totalAmountOfEntries = SteamUserStats.GetLeaderboardEntryCount(board.handle);

        if (board.top.Length > 0)
        {
            data.bestGlobalTime = scoreToSeconds(board.top[0].m_nScore);
            data.globalBestPlayerName = playerName(board.top[0]);
            data.playerNameFastestOverall = data.globalBestPlayerName;
            if (board == lastBoard)
            {
                LastWeeklyWinnerSteamID = board.top[0].m_steamIDUser;
            }
        }

        data.personalBestTime = -1f;
        data.ownGlobalPlace = -1;
        foreach (LeaderboardEntry_t[] entries in new LeaderboardEntry_t[][] { board.top, board.around, board.friends })
        {
            foreach (LeaderboardEntry_t entry in entries)
            {
                if (entry.m_steamIDUser.m_SteamID == self)
                {
                    data.personalBestTime = scoreToSeconds(entry.m_nScore);
                    data.ownGlobalPlace = entry.m_nGlobalRank;
                }
            }
        }

        List<string> lines = new List<string>();
        List<string> times = new List<string>();
        data.linesLeaderboardSelfIndex = -1;
        int lastRank = 0;
        foreach (LeaderboardEntry_t entry in board.top)
        {
            addLine(entry, lines, times, self, ref data.linesLeaderboardSelfIndex);
            lastRank = entry.m_nGlobalRank;
        }
        foreach (LeaderboardEntry_t entry in board.around)
        {
            if (entry.m_nGlobalRank <= lastRank)
            {
                continue;
            }
            if (entry.m_nGlobalRank > lastRank + 1)
            {
                lines.Add("");
                times.Add("SKIP");
            }
            addLine(entry, lines, times, self, ref data.linesLeaderboardSelfIndex);
            lastRank = entry.m_nGlobalRank;
        }
        data.linesLeaderboard = lines.ToArray();
        data.linesLeaderboardTimes = times.ToArray();

        data.playersAroundSelf = new string[board.around.Length];
        data.timesAroundSelf = new float[board.around.Length];
        data.positionsAroundSelf = new int[board.around.Length];
        for (int i = 0; i < board.around.Length; i++)
        {
            data.playersAroundSelf[i] = playerName(board.around[i]);
            data.timesAroundSelf[i] = scoreToSeconds(board.around[i].m_nScore);
            data.positionsAroundSelf[i] = board.around[i].m_nGlobalRank;
        }

        List<string> friendLines = new List<string>();
        List<string> friendTimes = new List<string>();
        data.linesLeaderboardSelfIndexFriends = -1;
        foreach (LeaderboardEntry_t entry in board.friends)
        {
            addLine(entry, friendLines, friendTimes, self, ref data.linesLeaderboardSelfIndexFriends);
        }
        data.linesLeaderboardFriends = friendLines.ToArray();
        data.linesLeaderboardTimesFriends = friendTimes.ToArray();

        // Medals: 2 at or under the gold time, 1 at or under the silver time, else 0.
        data.medalReachedSelf = 0;
        if (data.personalBestTime > 0f && data.personalBestTime <= challenge.timeGold)
        {
            data.medalReachedSelf = 2;
        }
        else if (data.personalBestTime > 0f && data.personalBestTime <= challenge.timeSilver)
        {
            data.medalReachedSelf = 1;
        }
        // The medal of the attempted challenge is what its rewards are paid by once it has ended.
        if (challenge.UniqueID == Inventory.LastAttemptedWeeklyChallenge && data.medalReachedSelf > Inventory.LastAttemptedWeeklyChallengeMedal)
        {
            Inventory.LastAttemptedWeeklyChallengeMedal = data.medalReachedSelf;
        }

        // Places on the progress bar: the fastest time is 1, a time twice as long 0.5.
        float reference = board.top.Length > 0 ? data.bestGlobalTime : challenge.timeGold;
        data.percentageSilver = progress(reference, challenge.timeSilver);
        data.percentageGold = progress(reference, challenge.timeGold);
        data.percentageSelfPlayer = progress(reference, data.personalBestTime);

        data.dataValid = board.hasTop;
    }

    private static void addLine(LeaderboardEntry_t entry, List<string> lines, List<string> times, ulong self, ref int selfIndex)
    {
        if (entry.m_steamIDUser.m_SteamID == self)
        {
            selfIndex = lines.Count;
        }
        lines.Add(entry.m_nGlobalRank.ToString() + ". " + playerName(entry));
        times.Add(WeeklyChallengeProgressBar.TimeToLongString(scoreToSeconds(entry.m_nScore)));
    }

    private static string playerName(LeaderboardEntry_t entry)
    {
        return SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
    }

    private static float scoreToSeconds(int score)
    {
        return score / 1000f;
    }

    private static float progress(float reference, float time)
    {
        if (time <= 0f)
        {
            return 0f;
        }
        return Mathf.Clamp01(reference / time);
    }
}
