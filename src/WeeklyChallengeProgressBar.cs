using UnityEngine;

/// <summary>
/// The bar on the weekly challenge panel: the player's best against the medal times, as placed by
/// LeaderboardsManager (the fastest time at the full length). Also formats challenge times.
/// </summary>
public class WeeklyChallengeProgressBar : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform barSelf;
    [SerializeField] private Transform markerSilver;
    [SerializeField] private Transform markerGold;

    [Header("Settings")]
    [SerializeField] private float barLength = 1f;

    /// <summary>
    /// Shows the last (ended) challenge's board instead of the current one, as on the reward panel.
    /// </summary>
    public bool UseDataOfLastLeaderboard = false;

    /// <summary>
    /// Seconds as "m:ss.hh", e.g. 83.456 gives "1:23.46"; a negative time (none yet) gives
    /// "-:--.--".
    /// </summary>
    public static string TimeToLongString(float seconds)
    {
        if (seconds < 0f)
        {
            return "-:--.--";
        }

        int hundredths = Mathf.RoundToInt(seconds * 100f);
        int minutes = hundredths / 6000;
        int wholeSeconds = (hundredths / 100) % 60;
        int rest = hundredths % 100;
        return minutes.ToString() + ":" + wholeSeconds.ToString("00") + "." + rest.ToString("00");
    }

    void Update()
    {
        WeeklyChallengeLeaderboardData data = UseDataOfLastLeaderboard ? LeaderboardsManager.Inst.LastWeeklyChallengeLeaderboardData : LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData;
        if (!data.dataValid)
        {
            return;
        }

        Vector3 scale = barSelf.localScale;
        scale.x = data.percentageSelfPlayer;
        barSelf.localScale = scale;

        Vector3 silverPosition = markerSilver.localPosition;
        silverPosition.x = data.percentageSilver * barLength;
        markerSilver.localPosition = silverPosition;

        Vector3 goldPosition = markerGold.localPosition;
        goldPosition.x = data.percentageGold * barLength;
        markerGold.localPosition = goldPosition;
    }
}
