/*
 * Unlocks the named Steam achievement, and does nothing when Steam is not initialised.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievementHandler
{
    public static void DropAchievement(string identifier)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(identifier);
        }
    }
}
