using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Script for the panel about the weekly challenge (challenge info, leaderboard...)
/// </summary>
public class WeeklyChallengeIngamePanel : MonoBehaviour
{
    [SerializeField]
    private ElvizoAnim animPanel = null; //Animator for the panel
    [SerializeField]
    private Transform panelPosVis = null; //Panel position when visible
    [SerializeField]
    private Transform panelPosInvis = null; //Panel position when invisible
    [SerializeField]
    private TextMeshPro textPanelTitle = null; //Title of the panel (the challenge)
    [SerializeField]
    private TextMeshPro[] textLeaderboardNames = null; //Names on the leaderboard
    [SerializeField]
    private TextMeshPro[] textLeaderboardTimes = null; //Times on the leaderboard
    [SerializeField]
    private Color textColorNotSelf; //Color of a text not about you
    [SerializeField]
    private Color textColorSelf; //Color of a text about you
    [SerializeField]
    private Transform rewardPreviewParentGold = null; //The parent for the gold reward preview UI element
    [SerializeField]
    private Transform rewardPreviewParentSilver = null; //The parent for the silver reward preview UI element
    [SerializeField]
    private ElvizoAnim animPanelTiming = null; //Panel animator for the timings
    [SerializeField]
    private Transform panelTimingPosVis = null; //The panel animator for the timing panel (visible stated position)
    [SerializeField]
    private Transform panelTimingPosInvis = null; //The panel animator for the timing panel (invisible stated position)
    [SerializeField]
    private TextMeshPro textTitleJustNow = null; //The text title for your just-driven time
    [SerializeField]
    private TextMeshPro textTimeJustNow = null; //The text for your just-driven time
    [SerializeField]
    private TextMeshPro textTitlePersonalBest = null; //The text title for your personal best time
    [SerializeField]
    private TextMeshPro textTimePersonalBest = null; //The text for your weekly challenge's personal best time
    [SerializeField]
    private GameObject parentLeaderboardGlobal = null; //Parent of the "global" (includes completion-less players) leaderboard
    [SerializeField]
    private GameObject parentLeaderboardLocal = null; //Parent of the "local" (friends only leaderboard)
    [SerializeField]
    private ElvizoMenuScrollview scrollViewFriends = null; //The local friends scroll view
    [SerializeField]
    private TextMeshPro textStartButton = null; //TEXT on the start button
    [SerializeField]
    private GameObject[] disableMenuButtonObjects = null; //Objects that contain menu buttons to disable when the panel is shown
    [SerializeField]
    private ElvizoMenuButton buttonStart = null; //The start button

    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject seasonPassDropElementSkin = null; //A skin reward preview element prefab
    [SerializeField]
    private GameObject seasonPassDropElementHorn = null; //A horn reward preview element prefab
    [SerializeField]
    private GameObject seasonPassDropElementEmote = null; //An emote reward preview element prefab
    [SerializeField]
    private GameObject seasonPassDropElementLootbox = null; //A lootbox reward preview element prefab
    [SerializeField]
    private GameObject seasonPassDropElementObstacleEXPs = null; //An obstacle EXPs reward preview element prefab
    [SerializeField]
    private GameObject seasonPassDropElementPlayerEXPs = null; //A player exps reward preview element prefab
    [SerializeField]
    private GameObject prefabFriendsLeaderboardElement = null; //Prefab of a scrollview element in the local friends scrollview

    private WeeklyChallengeData weeklyChallenge = null; //Your current weekly challenge
    private float refreshIn = 0; //Gets refreshed in this amount of seconds
    private GameObject instRewardGold = null; //The instantiated gold reward
    private GameObject instRewardSilver = null; //The instantiated silver reward
    private float lastPersonalBest = -1; //Last known personal best (needed to determine if it's worthy of showing highscore-changed anims)
    private bool showEndresultText = false; //Determines if congrats text should be shown = is shown after the race!

    private List<TextMeshPro> instTextsFriendsName = new List<TextMeshPro>(); //Instantiated texts on the local friends leaderboard (names)
    private List<TextMeshPro> instTextsFriendsTime = new List<TextMeshPro>(); //Instantiated texts on the local friends leaderboard (time)

    private float currentDrivenTime = -1; //The time of the played run

    private bool isVisible = false; //Visibility of the panel

    //Get the start button
    public ElvizoMenuButton ButtonStart
    {
        get { return buttonStart; }
    }

    /// <summary>
    /// Sets the challenge to display insted of your current one (has to be set every time panel is instantiated)
    /// </summary>
    public WeeklyChallengeData OverrideDisplayedChallenge
    {
        get { return weeklyChallenge; }
        set { weeklyChallenge = value; }
    }

    /// <summary>
    /// Shows the challenge-complete text after the race
    /// </summary>
    public void ShowEndResultText()
    {
        showEndresultText = true;
    }

    // Use this for initialization
    void Start() //Init components and rewards and leaderboard
    {
        // Starts on the global leaderboard; the friends parent is hidden until the player
        // switches.
        ButtonLeaderboardGlobalClick();

        textTitleJustNow.text = "";
        textTimeJustNow.text = "";
        textTimePersonalBest.text = "";

        // The override must be set before Start runs, which is why the reward panel sets it right
        // after Instantiate; otherwise the current challenge is shown.
        if (OverrideDisplayedChallenge == null)
        {
            weeklyChallenge = WeeklyChallengesData.Inst.GetCurrentChallenge();
        }

        if (weeklyChallenge == null) //Failed to load challenge
        {
            textPanelTitle.text = GenLanguage.Translate("Failed to load current challenge. Please return to main menu");
        }
        else //Challenge exists
        {
            textPanelTitle.text = weeklyChallenge.challengeName;

            //Gold reward
            if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.COSMETIC) //Cosmetic
            {
                instRewardGold = Instantiate(seasonPassDropElementSkin, rewardPreviewParentGold);
            }
            else if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.EMOTE) //Emote
            {
                instRewardGold = Instantiate(seasonPassDropElementEmote, rewardPreviewParentGold);
            }
            else if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.HORN) //Horn
            {
                instRewardGold = Instantiate(seasonPassDropElementHorn, rewardPreviewParentGold);
            }
            else if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.LOOTBOX) //Lootbox
            {
                instRewardGold = Instantiate(seasonPassDropElementLootbox, rewardPreviewParentGold);
            }
            else if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.OBSTACLE_EXP) //Obstacle EXPs
            {
                instRewardGold = Instantiate(seasonPassDropElementObstacleEXPs, rewardPreviewParentGold);
            }
            else if (weeklyChallenge.goldReward.elementType == SeasonPassElementType.PLAYER_EXP) //Player EXPs
            {
                instRewardGold = Instantiate(seasonPassDropElementPlayerEXPs, rewardPreviewParentGold);
            }

            //Silver reward
            if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.COSMETIC) //Cosmetic
            {
                instRewardSilver = Instantiate(seasonPassDropElementSkin, rewardPreviewParentSilver);
            }
            else if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.EMOTE) //Emote
            {
                instRewardSilver = Instantiate(seasonPassDropElementEmote, rewardPreviewParentSilver);
            }
            else if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.HORN) //Horn
            {
                instRewardSilver = Instantiate(seasonPassDropElementHorn, rewardPreviewParentSilver);
            }
            else if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.LOOTBOX) //Lootbox
            {
                instRewardSilver = Instantiate(seasonPassDropElementLootbox, rewardPreviewParentSilver);
            }
            else if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.OBSTACLE_EXP) //Obstacle EXPs
            {
                instRewardSilver = Instantiate(seasonPassDropElementObstacleEXPs, rewardPreviewParentSilver);
            }
            else if (weeklyChallenge.silverReward.elementType == SeasonPassElementType.PLAYER_EXP) //Player EXPs
            {
                instRewardSilver = Instantiate(seasonPassDropElementPlayerEXPs, rewardPreviewParentSilver);
            }

            // These resets assume both reward types matched one of the six cases; a type with no
            // branch leaves the field null and this line throws.
            instRewardGold.transform.localPosition = Vector3.zero;
            instRewardGold.transform.localScale = new Vector3(1, 1, 1);
            instRewardGold.transform.localRotation = Quaternion.identity;

            instRewardSilver.transform.localPosition = Vector3.zero;
            instRewardSilver.transform.localScale = new Vector3(1, 1, 1);
            instRewardSilver.transform.localRotation = Quaternion.identity;

            // The second argument is passed as 0 for both previews.
            instRewardGold.GetComponent<SeasonPassPrevEl>().ApplyElement(weeklyChallenge.goldReward, 0);
            instRewardSilver.GetComponent<SeasonPassPrevEl>().ApplyElement(weeklyChallenge.silverReward, 0);
        }

        // Set by ShowEndResultText before Start, this switches the panel to past-week reward mode:
        // the start button becomes "Collect rewards" and the other menu buttons are hidden so it
        // is the only way out.
        if (showEndresultText) //Change text since we finished the challenge!
        {
            textTitleJustNow.GetComponent<ElvizoAnim>().Text = GenLanguage.Translate("Weekly challenge completed!");
            textStartButton.text = GenLanguage.Translate("Collect rewards");

            for (int i = 0; i < disableMenuButtonObjects.Length; i++) //Disable all buttons (e.g. return to racing)
            {
                disableMenuButtonObjects[i].SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update() //Update leaderboard each sec
    {
        // refreshIn starts at 0, so both leaderboards fill on the first frame and then about once
        // per second.
        refreshIn -= Time.deltaTime;
        if (refreshIn <= 0)
        {
            refreshIn = 1;
            refreshGlobalLeaderboard();
            refreshFriendsLeaderboard();
        }
    }

    /// <summary>
    /// Visibility of the panel
    /// </summary>
    public bool IsVisible
    {
        get { return isVisible; }
        set
        {
            // Repositioning runs only when the value flips, so setting the same value twice does
            // not restart the slide.
            bool wasVisible = isVisible;
            isVisible = value;
            if (isVisible != wasVisible) //Only anim when a switch occured
            {
                animPanel.LocalPosition = (isVisible ? panelPosVis : panelPosInvis).localPosition; //Set to visible/invisible pos
                // Inverted on purpose: the timing panel moves to its visible position when the
                // main panel hides, and back when it shows.
                animPanelTiming.LocalPosition = (!isVisible ? panelTimingPosVis : panelTimingPosInvis).localPosition; //Set to visible/invisible pos
                Debug.Log("Menu panel local pos: " + animPanel.LocalPosition.ToString());
            }
        }
    }

    /// <summary>
    /// Update the visible bottom timing panel
    /// </summary>
    public void UpdateOwnResult(float drivenTime) //Call this to update your own result
    {
        // Zero or negative times are ignored, so no result is shown or uploaded.
        if (drivenTime > 0) //Positive time
        {
            currentDrivenTime = drivenTime; //Save
            Debug.Log("Driven time: " + drivenTime);
            //Show on panel
            textTitleJustNow.text = "";
            textTimeJustNow.text = "";
            // Staggered Invoke calls: title at 0.6 s, time at 1.0 s, then for a new best the
            // personal-best field clears at 1.3 s and shows the new time at 1.7 s.
            Invoke("animateTextCurrentTimeTitle", 0.6f);
            Invoke("animateTextCurrentTime", 1.0f);
            // lastPersonalBest <= 0 means no best is known yet, so the first positive run always
            // counts as a best.
            if (currentDrivenTime < lastPersonalBest || lastPersonalBest <= 0) //New personal best - going up in highscore!
            {
                lastPersonalBest = currentDrivenTime; //Save
                Invoke("animateTextFlushPersoBest", 1.3f);
                Invoke("animateTextPersoBest", 1.7f);
            }
            // Uploads the best time, not this run; a slower run re-sends the unchanged best.
            LeaderboardsManager.Inst.UploadTime(lastPersonalBest); //Send pers best (might be updated!!!) to leaderboard
        }
    }

    /// <summary>
    /// Switch to global leaderboard
    /// </summary>
    public void ButtonLeaderboardGlobalClick()
    {
        parentLeaderboardGlobal.SetActive(true);
        parentLeaderboardLocal.SetActive(false);
    }

    /// <summary>
    /// Switch to local friends leaderboard
    /// </summary>
    public void ButtonLeaderboardFriendsClick()
    {
        parentLeaderboardGlobal.SetActive(false);
        parentLeaderboardLocal.SetActive(true); 
    }

    //Refresh local friends leaderboard
    private void refreshFriendsLeaderboard()
    {
        // The parent is forced active while texts are written and its earlier state is restored at
        // the end, so the hidden leaderboard is refreshed too.
        bool localActiveState = parentLeaderboardLocal.activeSelf;
        parentLeaderboardLocal.SetActive(true);

        // In end-result mode the data comes from last week's leaderboard rather than the current
        // one.
        WeeklyChallengeLeaderboardData weeklyData = (showEndresultText ? LeaderboardsManager.Inst.LastWeeklyChallengeLeaderboardData : LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData);

        string[] textsTitle = new string[weeklyData.linesLeaderboardFriends.Length];
        string[] textsTimes = new string[weeklyData.linesLeaderboardFriends.Length];
        int plusOffset = 0;
        // When the friends list does not start with "1. " plus the global best name, that player
        // is put in front as an extra row; every friends index then shifts by plusOffset (1).
        // Example: 4 friend lines become 5 rows, friend i at row i+1.
        if (weeklyData.linesLeaderboardFriends.Length > 0 && weeklyData.linesLeaderboardFriends[0] != "1. " + weeklyData.globalBestPlayerName) //You are NOT the global best player!
        {
            textsTitle = new string[weeklyData.linesLeaderboardFriends.Length + 1];
            textsTimes = new string[weeklyData.linesLeaderboardFriends.Length + 1];
            textsTitle[0] = "1. " + weeklyData.globalBestPlayerName;
            textsTimes[0] = WeeklyChallengeProgressBar.TimeToLongString(weeklyData.bestGlobalTime);
            plusOffset = 1;
        }

        if (weeklyData.dataValid)
        {
            for (int i = 0; i < weeklyData.linesLeaderboardFriends.Length; i++)
            {
                // The SKIP check reads linesLeaderboardTimesFriends, the same arrays the values
                // are copied from; skipped rows stay null in the text arrays.
                if (weeklyData.linesLeaderboardTimesFriends[i] != "SKIP") //Not a skip
                {
                    textsTitle[i + plusOffset] = weeklyData.linesLeaderboardFriends[i];
                    textsTimes[i + plusOffset] = weeklyData.linesLeaderboardTimesFriends[i];
                }
            }

            //Instantiate new scrollview elements (if required)
            int instNewCount = textsTitle.Length - instTextsFriendsName.Count;
            for (int i = 0; i < instNewCount; i++)
            {
                GameObject inst = Instantiate(prefabFriendsLeaderboardElement, scrollViewFriends.transform);
                scrollViewFriends.AddElement(inst.transform);

                TextMeshPro[] texts = inst.GetComponentsInChildren<TextMeshPro>();
                for (int j = 0; j < texts.Length; j++)
                {
                    // Each prefab row is split by child name: a name containing "left" is the name
                    // text, any other text is the time. The prefab must therefore have exactly one
                    // of each, or the two lists drift apart.
                    if (texts[j].gameObject.name.ToLower().Contains("left"))
                    {
                        instTextsFriendsName.Add(texts[j]);
                    }
                    else
                    {
                        instTextsFriendsTime.Add(texts[j]);
                    }
                }
            }

            for (int i = 0; i < instTextsFriendsName.Count; i++) //Set all texts, override invalid ones
            {
                if (i < textsTitle.Length) //Texts should be displayed
                {
                    instTextsFriendsName[i].text = textsTitle[i];
                    instTextsFriendsTime[i].text = textsTimes[i];
                    // The self index is shifted by plusOffset so the highlight follows the extra
                    // global-best row.
                    instTextsFriendsName[i].color = (i == (weeklyData.linesLeaderboardSelfIndexFriends + plusOffset) ? textColorSelf : textColorNotSelf);
                    instTextsFriendsTime[i].color = (i == (weeklyData.linesLeaderboardSelfIndexFriends + plusOffset) ? textColorSelf : textColorNotSelf);
                }
                else //No friend for this
                {
                    instTextsFriendsName[i].text = "";
                    instTextsFriendsTime[i].text = "";
                }
            }
        }

        // Restores the visibility saved before the refresh.
        parentLeaderboardLocal.SetActive(localActiveState);
    }

    //Refresh global leaderboard
    private void refreshGlobalLeaderboard()
    {
        bool globalActiveState = parentLeaderboardGlobal.activeSelf;
        parentLeaderboardGlobal.SetActive(true);

        WeeklyChallengeLeaderboardData weeklyData = (showEndresultText ? LeaderboardsManager.Inst.LastWeeklyChallengeLeaderboardData : LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData);

        if (weeklyData.dataValid)
        {
            // Only as many rows as both the fixed text slots and the data allow; extra data lines
            // are dropped.
            for (int i = 0; i < Mathf.Min(textLeaderboardNames.Length, weeklyData.linesLeaderboard.Length); i++)
            {
                if (weeklyData.linesLeaderboardTimes[i] != "SKIP") //Display normally
                {
                    textLeaderboardNames[i].text = weeklyData.linesLeaderboard[i];
                    textLeaderboardTimes[i].text = weeklyData.linesLeaderboardTimes[i];
                    textLeaderboardNames[i].color = (i == weeklyData.linesLeaderboardSelfIndex ? textColorSelf : textColorNotSelf);
                    textLeaderboardTimes[i].color = (i == weeklyData.linesLeaderboardSelfIndex ? textColorSelf : textColorNotSelf);
                }
                else //Skip in between elements!
                {
                    textLeaderboardNames[i].text = "";
                    textLeaderboardTimes[i].text = "";
                }
            }

            // Slots beyond the data length are cleared so shorter lists leave no stale rows.
            for (int i = Mathf.Min(textLeaderboardNames.Length, weeklyData.linesLeaderboard.Length); i < textLeaderboardNames.Length; i++)//Clear invalid fields
            {
                textLeaderboardNames[i].text = "";
                textLeaderboardTimes[i].text = "";
            }

            // The best is loaded from the server only once (while it is still -1), so
            // UpdateOwnResult can compare against it; later server values do not overwrite a
            // locally improved best.
            if (lastPersonalBest < 0) //Update max highscore equal pers best
            {
                lastPersonalBest = weeklyData.personalBestTime; //Guarantees loading highscore before highscore determination!
                textTimePersonalBest.GetComponent<ElvizoAnim>().Text = WeeklyChallengeProgressBar.TimeToLongString(lastPersonalBest);
            }
        }

        parentLeaderboardGlobal.SetActive(globalActiveState);
    }

    //Animate the texts on the bottom panel
    void animateTextCurrentTimeTitle() //Set text to your current time
    {
        textTitleJustNow.GetComponent<ElvizoAnim>().Text = GenLanguage.Translate("Your time:");
    }
    void animateTextCurrentTime() //Set text to your current time
    {
        // Reads currentDrivenTime when the Invoke fires, not when it was scheduled.
        textTimeJustNow.GetComponent<ElvizoAnim>().Text = WeeklyChallengeProgressBar.TimeToLongString(currentDrivenTime);
    }
    void animateTextFlushPersoBest() //Set pers best text to ""
    {
        textTimePersonalBest.GetComponent<ElvizoAnim>().Text = "";
    }
    void animateTextPersoBest() //Set pers best text
    {
        // Shows currentDrivenTime, which equals the new best only when UpdateOwnResult scheduled
        // this call.
        textTimePersonalBest.GetComponent<ElvizoAnim>().Text = WeeklyChallengeProgressBar.TimeToLongString(currentDrivenTime);
    }
}
