// Stand-in for Steamworks.SteamUserStats of the Steam client library's C# binding: the local
// user's stats, achievements and the leaderboards. Everything is kept in memory for the run: what
// SetStat/SetAchievement store is what GetStat/GetAchievement read back, and each leaderboard keeps
// one score per user. Leaderboard answers come through call results.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        private static readonly HashSet<string> achievements = new HashSet<string>();

        /// <summary>
        /// A leaderboard: its handle is its index in boards plus one.
        /// </summary>
        private class Leaderboard
        {
            public string Name;
            public ELeaderboardSortMethod SortMethod;
            public List<LeaderboardEntry_t> Entries = new List<LeaderboardEntry_t>();
        }

        private static readonly List<Leaderboard> boards = new List<Leaderboard>();

        /// <summary>
        /// Downloaded entry sets: the handle is the index plus one.
        /// </summary>
        private static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

        /// <summary>
        /// A stat never set reads 0.
        /// </summary>
        public static bool GetStat(string pchName, out int pData)
        {
            lock (stats)
            {
                stats.TryGetValue(pchName, out pData);
                return true;
            }
        }

        public static bool SetStat(string pchName, int nData)
        {
            lock (stats)
            {
                stats[pchName] = nData;
                return true;
            }
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            lock (stats)
            {
                pbAchieved = achievements.Contains(pchName);
                return true;
            }
        }

        public static bool SetAchievement(string pchName)
        {
            lock (stats)
            {
                achievements.Add(pchName);
                return true;
            }
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool RequestCurrentStats()
        {
            return true;
        }

        /// <summary>
        /// The stats are always at hand; the call handle returned has nothing else to deliver.
        /// </summary>
        public static SteamAPICall_t RequestUserStats(CSteamID steamIDUser)
        {
            return CallbackDispatcher.NewCall();
        }

        /// <summary>
        /// Answers, through a CallResult&lt;LeaderboardFindResult_t&gt;, the named board, created
        /// with the given sort method when missing.
        /// </summary>
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            lock (boards)
            {
                int index = boards.FindIndex(b => b.Name == pchLeaderboardName);
                if (index < 0)
                {
                    Leaderboard board = new Leaderboard();
                    board.Name = pchLeaderboardName;
                    board.SortMethod = eLeaderboardSortMethod;
                    boards.Add(board);
                    index = boards.Count - 1;
                }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
                result.m_bLeaderboardFound = 1;
            }
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            CallResult<LeaderboardFindResult_t>.Post(call, result);
            return call;
        }

        /// <summary>
        /// Answers, through a CallResult&lt;LeaderboardFindResult_t&gt;, the named board, or not
        /// found (handle 0) when no board of that name was created.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            lock (boards)
            {
                int index = boards.FindIndex(b => b.Name == pchLeaderboardName);
                if (index >= 0)
                {
                    result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
                    result.m_bLeaderboardFound = 1;
                }
            }
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            CallResult<LeaderboardFindResult_t>.Post(call, result);
            return call;
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            lock (boards)
            {
                Leaderboard board = getBoard(hSteamLeaderboard);
                return board == null ? "" : board.Name;
            }
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            lock (boards)
            {
                Leaderboard board = getBoard(hSteamLeaderboard);
                return board == null ? 0 : board.Entries.Count;
            }
        }

        /// <summary>
        /// Stores the local user's score: ForceUpdate replaces their entry, KeepBest keeps the
        /// better of the two by the board's sort method. Answers, through a
        /// CallResult&lt;LeaderboardScoreUploaded_t&gt;, success and the uploaded score; an unknown
        /// board fails. Score details are not kept.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;
            lock (boards)
            {
                Leaderboard board = getBoard(hSteamLeaderboard);
                if (board != null)
                {
                    result.m_bSuccess = 1;
                    int own = board.Entries.FindIndex(e => e.m_steamIDUser == SteamUser.LocalUser);
                    bool keepOld = own >= 0
                        && eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest
                        && !isBetter(board, nScore, board.Entries[own].m_nScore);
                    if (!keepOld)
                    {
                        if (own >= 0)
                        {
                            board.Entries.RemoveAt(own);
                        }
                        LeaderboardEntry_t entry = new LeaderboardEntry_t();
                        entry.m_steamIDUser = SteamUser.LocalUser;
                        entry.m_nScore = nScore;
                        board.Entries.Add(entry);
                        rank(board);
                    }
                }
            }
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            CallResult<LeaderboardScoreUploaded_t>.Post(call, result);
            return call;
        }

        /// <summary>
        /// Answers, through a CallResult&lt;LeaderboardScoresDownloaded_t&gt;, a set of entries:
        /// Global gives global ranks nRangeStart to nRangeEnd (from 1), GlobalAroundUser the ranks
        /// from nRangeStart to nRangeEnd relative to the user's (none if the user has no score),
        /// Friends the entries of the user and their friends.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            List<LeaderboardEntry_t> picked = new List<LeaderboardEntry_t>();
            lock (boards)
            {
                Leaderboard board = getBoard(hSteamLeaderboard);
                if (board != null)
                {
                    int first = nRangeStart;
                    int last = nRangeEnd;
                    if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                    {
                        int own = board.Entries.FindIndex(e => e.m_steamIDUser == SteamUser.LocalUser);
                        first = own < 0 ? 1 : own + 1 + nRangeStart;
                        last = own < 0 ? 0 : own + 1 + nRangeEnd;
                    }
                    foreach (LeaderboardEntry_t entry in board.Entries)
                    {
                        if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                        {
                            if (entry.m_steamIDUser == SteamUser.LocalUser)
                            {
                                picked.Add(entry);
                            }
                        }
                        else if (entry.m_nGlobalRank >= first && entry.m_nGlobalRank <= last)
                        {
                            picked.Add(entry);
                        }
                    }
                }
                downloads.Add(picked.ToArray());
                result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)downloads.Count);
                result.m_cEntryCount = picked.Count;
            }
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            CallResult<LeaderboardScoresDownloaded_t>.Post(call, result);
            return call;
        }

        /// <summary>
        /// Entry index of a downloaded set; false when there is no such entry. pDetails is left
        /// as it is.
        /// </summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            lock (boards)
            {
                ulong handle = hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
                if (handle < 1 || handle > (ulong)downloads.Count)
                {
                    return false;
                }
                LeaderboardEntry_t[] entries = downloads[(int)handle - 1];
                if (index < 0 || index >= entries.Length)
                {
                    return false;
                }
                pLeaderboardEntry = entries[index];
                return true;
            }
        }

        private static Leaderboard getBoard(SteamLeaderboard_t hSteamLeaderboard)
        {
            ulong handle = hSteamLeaderboard.m_SteamLeaderboard;
            if (handle < 1 || handle > (ulong)boards.Count)
            {
                return null;
            }
            return boards[(int)handle - 1];
        }

        /// <summary>
        /// Ascending boards rank low scores first; the others rank high scores first.
        /// </summary>
        private static bool isBetter(Leaderboard board, int score, int than)
        {
            if (board.SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending)
            {
                return score < than;
            }
            return score > than;
        }

        /// <summary>
        /// Sorts the board best first and numbers the ranks from 1.
        /// </summary>
        private static void rank(Leaderboard board)
        {
            board.Entries.Sort((a, b) => isBetter(board, a.m_nScore, b.m_nScore) ? -1 : (isBetter(board, b.m_nScore, a.m_nScore) ? 1 : 0));
            for (int i = 0; i < board.Entries.Count; i++)
            {
                LeaderboardEntry_t entry = board.Entries[i];
                entry.m_nGlobalRank = i + 1;
                board.Entries[i] = entry;
            }
        }
    }
}
