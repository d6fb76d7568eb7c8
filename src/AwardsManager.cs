/*
 * Reveals award elements one at a time: the first after initialWaitTime, then one every
 * timeBetweenAwards, so with the defaults at 3, 5, 7 and 9 seconds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AwardsManager : MonoBehaviour
{
    #region Inspector Variables

    [Header("Settings")]
    [SerializeField] float initialWaitTime = 3f;
    [SerializeField] float timeBetweenAwards = 2f;

    [Space]
    [Header("References")]
    [SerializeField] private AwardElement[] awardElements;

    #endregion

    #region Member Variables

    private float waitCounter = 0f;
    private int state = 0;

    #endregion

    void Start()
    {
        waitCounter = initialWaitTime;

        // Asks Steam for the local user's stats, which AwardElement.Show later reads and
        // increments.
        Steamworks.SteamUserStats.RequestUserStats(Steamworks.SteamUser.GetSteamID());
    }

    void Update()
    {
        // state counts the awards shown; four are shown, so awardElements needs at least four
        // entries.
        if (state < 4)
        {
            waitCounter -= Time.deltaTime;
            if (waitCounter <= 0f)
            {
                showAward(state);

                state++;
                waitCounter = timeBetweenAwards;
            }
        }
    }

    private void showAward(int index)
    {
        awardElements[index].Show();
    }
}
