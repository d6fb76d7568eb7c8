/*
 * Holds one weekly challenge leaderboard result for display: entry count, validity, the challenge,
 * medal, times, percentage markers, and name and time lines for global and friends views.
 */
using UnityEngine;

public class WeeklyChallengeLeaderboardData
{
    public int totalAmountOfEntries;
    public bool dataValid;
    public WeeklyChallengeData weeklyChallenge;
    public int medalReachedSelf;
    public float bestGlobalTime = 41;
    /// <summary>
    /// A value of -1 marks no place, no personal best, or no own line in the lists below.
    /// </summary>
    public int ownGlobalPlace = -1;
    public float personalBestTime = -1;
    public float percentageSilver = 0.5f;
    public float percentageGold = 0.75f;
    public float percentageSelfPlayer = 0.6f;
    public string playerNameFastestOverall = "";
    
    /// <summary>
    /// The arrays start empty rather than null.
    /// </summary>
    public string[] playersAroundSelf = new string[0];
    public float[] timesAroundSelf = new float[0];
    public int[] positionsAroundSelf = new int[0];
    
    public string[] linesLeaderboard = new string[0];
    public string[] linesLeaderboardTimes = new string[0];
    public int linesLeaderboardSelfIndex = -1;
    
    public string[] linesLeaderboardFriends = new string[0];
    public string[] linesLeaderboardTimesFriends = new string[0];
    public int linesLeaderboardSelfIndexFriends = -1;
    public string globalBestPlayerName = "";
}
