/*
 * Lists the weekly challenges with their end dates, medal times, map and rewards, loaded once from
 * the Resources asset WeeklyChallenges. Each challenge's days remaining, counted on the UTC
 * calendar, decide which challenge is current and which is previous. An ID built from the end date
 * finds a specific challenge.
 */
using UnityEngine;

using System;

[CreateAssetMenu(fileName = "WeeklyChallenges", menuName = "ScriptableObjects/WeeklyChallengesData", order = 1)]
public class WeeklyChallengesData : ScriptableObject
{
    public WeeklyChallengeData[] challenges;

    static WeeklyChallengesData inst;
    public static WeeklyChallengesData Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<WeeklyChallengesData>("WeeklyChallenges");
            }
            return inst;
        }
    }

    /// <summary>
    /// Picks the challenge with the fewest days left that still has at least one. Remaining values
    /// [-3, 0, 2, 9] pick the 2, so a challenge ending today is no longer current. A challenge with
    /// endYear 2000 is returned as soon as the loop reaches it, and null comes back if nothing
    /// qualifies.
    /// </summary>
    public WeeklyChallengeData GetCurrentChallenge()
    {
        int minDays = int.MaxValue;
        WeeklyChallengeData curChallenge = null;
        for (int i = 0; i < challenges.Length; i++)
        {
            int remDays = challenges[i].DaysRemaining;
            if (remDays<minDays)
            {
                if (remDays>=1)
                {
                    minDays = remDays;
                    curChallenge = challenges[i];
                }
            }
            if (challenges[i].endYear==2000)
            {
                return challenges[i];
            }
        }
        return curChallenge;
    }

    /// <summary>
    /// Picks the most recently ended challenge, meaning the largest remaining value below 1, so
    /// [-3, 0, 2] picks the 0. The endYear 2000 rule works as in GetCurrentChallenge.
    /// </summary>
    public WeeklyChallengeData GetPreviousChallenge()
    {
        int maxDays = int.MinValue;
        WeeklyChallengeData curChallenge = null;
        for (int i = 0; i < challenges.Length; i++)
        {
            int remDays = challenges[i].DaysRemaining;
            if (remDays > maxDays)
            {
                if (remDays < 1)
                {
                    maxDays = remDays;
                    curChallenge = challenges[i];
                }
            }

            if (challenges[i].endYear == 2000)
            {
                return challenges[i];
            }
        }
        return curChallenge;
    }

    public WeeklyChallengeData GetSpecificChallenge(string uniqueID)
    {
        for (int i=0;i< challenges.Length;i++)
        {
            // Two challenges with the same end date share an ID, so the first one in the array
            // wins.
            if (challenges[i].UniqueID==uniqueID)
            {
                return challenges[i];
            }
        }

        return null;
    }
}

[System.Serializable]
public class WeeklyChallengeData
{
    public string challengeName = "Display name";
    [Space]
    public int endDay;

    public int endMonth;
    public int endYear;

    [Space]
    public float timeGold;
    public float timeSilver;
    public float timeMinimum;


    [Space]
    public int challengeMapSpecialID;

    [Space]
    public SeasonPassDropElement silverReward;
    public SeasonPassDropElement goldReward;

    public int DaysRemaining
    {
        get
        {
            DateTime sysTime = TimeZoneInfo.ConvertTimeToUtc(System.DateTime.SpecifyKind(System.DateTime.Now, DateTimeKind.Unspecified), TimeZoneInfo.Utc);

            System.DateTime seasonEnd = new System.DateTime(endYear, endMonth, endDay);
            // Today comes from the UTC date, unlike SeasonData.DaysRemaining, which uses local
            // time.
            System.DateTime dtToday = new System.DateTime(System.DateTime.UtcNow.Year, System.DateTime.UtcNow.Month, System.DateTime.UtcNow.Day);
            System.TimeSpan ts = seasonEnd.Subtract(dtToday);
            return (int)ts.TotalDays;
        }
    }

    public string UniqueID
    {
        get
        {
            // Year, month and day joined by underscores with no zero padding, so month 3 gives 3,
            // not 03.
            return endYear.ToString() + "_" + endMonth.ToString() + "_" + endDay.ToString();
        }
    }

    public DateTime DateTimeEnd
    {
        get
        {
            DateTime seasonEnd = new System.DateTime(endYear, endMonth, endDay);
            return seasonEnd;
        }
    }
}
