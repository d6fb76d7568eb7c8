using UnityEngine;
using TMPro;

/// <summary>
/// Script for the menu panel about the weekly challenge (challenge info, time left, rewards)
/// </summary>
public class WeeklyChallengeMenuPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textMeshChallengeTitle = null; //The text for the challenge title
    [SerializeField]
    private TextMeshPro textMeshTimeLeft = null; //The text for time left to finish
    [SerializeField]
    private GameObject prefabSeasonPassUnlock = null; //Prefab of season pass-feedback for returning to menu (you beat a weekly challenge!)
    [SerializeField]
    private GameObject prefabWeeklyChallengeBigPanel = null; //Prefab of challenge panel to reward player after beating a weekly challenge
    [SerializeField]
    private Transform cameraTransform = null; //The camera (parent of the reward panel)
    [SerializeField]
    private Vector3 camOffset = Vector3.zero;
    [SerializeField]
    private Vector3 camSize = Vector3.zero;

    private float counter = 0; //Counter for frame->sec conversion
    private SeasonPassPanel seasonPassPanel = null; //The season pass panel!
    private GameObject instRewardPanel = null; //The instantiated reward panel

	// Use this for initialization
	void Start ()
    {
        seasonPassPanel = FindObjectOfType<SeasonPassPanel>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        counter += Time.deltaTime;
        // Runs five times a second rather than every frame.
        if (counter >= 0.2f) //Do this every 0.2 sec
        {
            counter = 0;
            WeeklyChallengeData data = WeeklyChallengesData.Inst.GetCurrentChallenge();

            if (data != null)
            {
                System.DateTime now = System.DateTime.UtcNow;
                System.TimeSpan diff = data.DateTimeEnd - now;
                // Example: 2 days 3 h 4 min 5 s shows as "2d 3h 4m 5s"; a past end date gives a
                // negative span.
                textMeshTimeLeft.text = diff.ToString(@"d'd 'h'h 'm'm 's's'"); //Set visual time left
                textMeshChallengeTitle.text = data.challengeName; //Set visual name
            }

            //Check if you have finished the last weekly challenge already
            if ((data == null && Inventory.LastAttemptedWeeklyChallenge.Length > 0) ||
                (data != null && data.UniqueID != Inventory.LastAttemptedWeeklyChallenge))
            {
                //New weekly challenge shown!

                WeeklyChallengeData lastAttempted = WeeklyChallengesData.Inst.GetSpecificChallenge(Inventory.LastAttemptedWeeklyChallenge);
                // instRewardPanel being set stops a new panel being spawned every 0.2 s while one
                // is open.
                if (lastAttempted != null && seasonPassPanel != null && instRewardPanel == null)
                {
                    //The weekly challenge you did beat CAN BE rewarded AND the reward was not active!!!
                    Debug.Log("Rewarding weekly challenge");
                    instRewardPanel = Instantiate(prefabWeeklyChallengeBigPanel, cameraTransform);
                    instRewardPanel.transform.localPosition = camOffset; //Move to camera
                    instRewardPanel.transform.localScale = camSize;
                    instRewardPanel.transform.localRotation = Quaternion.identity;
                    // Must be set before the panel's Start runs next frame, or it shows the
                    // current challenge.
                    instRewardPanel.GetComponent<WeeklyChallengeIngamePanel>().OverrideDisplayedChallenge = lastAttempted;
                    instRewardPanel.GetComponent<WeeklyChallengeIngamePanel>().ShowEndResultText();
                    instRewardPanel.GetComponentInChildren<WeeklyChallengeProgressBar>().UseDataOfLastLeaderboard = true;
                    instRewardPanel.GetComponent<WeeklyChallengeIngamePanel>().ButtonStart.clickEvent.AddListener(ButtonCollectRewardsClick);
                }
            }
        }
	}

    /// <summary>
    /// Rewards the challenge beaten
    /// </summary>
    public void ButtonCollectRewardsClick()
    {
        Debug.Log("Collecting rewards");
        Destroy(instRewardPanel);
        WeeklyChallengeData lastAttempted = WeeklyChallengesData.Inst.GetSpecificChallenge(Inventory.LastAttemptedWeeklyChallenge);
        // Medal 1 gives silver only; medal 2 or more gives silver and gold.
        if (Inventory.LastAttemptedWeeklyChallengeMedal >= 1) //Silver or more
        {
            seasonPassPanel.DropElement(lastAttempted.silverReward, 0, GenLanguage.Translate("Weekly Challenge Reward")); //SilveR reward
        }
        if (Inventory.LastAttemptedWeeklyChallengeMedal >= 2) //Gold
        {
            seasonPassPanel.DropElement(lastAttempted.goldReward, 0, GenLanguage.Translate("Weekly Challenge Reward")); //GOLD reward
        }
        
        // Resetting the ID and medal stops the reward from being granted again on the next check.
        Inventory.LastAttemptedWeeklyChallenge = "none";
        Inventory.LastAttemptedWeeklyChallengeMedal = -1;
    }
}
