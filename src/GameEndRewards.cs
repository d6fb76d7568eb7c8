/*
 * End-of-round reward panel driven by Network game state changes. At the first of
 * TRANSITION_TO_START, PRE_GAME or GAME it takes a snapshot of the player's experience, each
 * obstacle's EP and elo. On PODEST it copies the end-of-round EP and starts a countdown. When the
 * countdown ends, Update shows the experience gain, adds one bar per obstacle whose EP rose (or
 * the tutorial text), and starts an elo counter that moves 100 points per tick, breaking the old
 * rank icon and flying in the new one whenever the rank changes. needsToResetObstacleEPs makes the
 * snapshot happen once per round, and hasExpBeenResetted keeps PODEST from showing the panel
 * before any snapshot exists.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameEndRewards : MonoBehaviour
{
    #region Inspector Fields
    [Space]
    [Header("Settings")]
    [SerializeField]
    private float showDelay = 1f;
    [SerializeField]
    private float experiencePointsDelay = 1.5f;
    [SerializeField]
    private float obstaclePointsDelay = 3f;
    [SerializeField]
    private float delayPerBar = 0.7f;
    [SerializeField]
    private float timePerEloPointsNumber = 0.3f;
    [SerializeField]
    private float breakForceStrength = 1f;
    [SerializeField]
    private float breakAngularForceStrength = 1f;
    [SerializeField]
    private float rankIconFlyinTime = 1f;
    [SerializeField]
    private string eloDeltaPostText = " elo";
    [SerializeField]
    private Color eloDeltaColorPositive = Color.green;
    [SerializeField]
    private Color eloDeltaColorNegative = Color.red;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabGameEndBar;
    [SerializeField]
    private GameObject prefabSeasonPass;
    [SerializeField]
    private AnimationCurve rankIconFlyinSpeed;

    [Space]
    [Header("References")]
    [SerializeField]
    private ElvizoAnim selfAnim;
    [SerializeField]
    private Transform posVisible;
    [SerializeField]
    private Transform posInvisible;
    [SerializeField]
    private GameEndRewardBar[] gameEndBars;
    [SerializeField]
    private ElvizoMenuScrollview scrollView;
    [SerializeField]
    private GameEndRewardExperience gameEndRewardExperience;
    [SerializeField]
    private Transform rankIconSpawn;
    [SerializeField]
    private Transform rankIconSpawnOutside;
    [SerializeField]
    private TextMeshPro textEloPoints;
    [SerializeField]
    private TextMeshPro textEloPointsDelta;

    [Space]
    [Header("Tutorial")]
    [SerializeField]
    private ElvizoAnim animTutorialCompletedText;
    #endregion

    public bool IsVisible { get; protected set; }
    private List<GameObject> instBars = new List<GameObject>();
    private Network network;
    /// <summary>
    /// Seconds left before the panel is revealed; a value above zero means a reveal is pending.
    /// </summary>
    private float showIn = 0f;
    /// <summary>
    /// Start sizes this array from the obstacle total, but resetExpStuff replaces it with one entry
    /// per category obstacle, in the same order as obstacleBaseIDs.
    /// </summary>
    private int[] obstacleExpPoints = new int[0];
    /// <summary>
    /// EP values read on PODEST, indexed the same way as obstacleBaseIDs.
    /// </summary>
    private int[] obstacleExpPointsEndRound = new int[0];
    private int beginGameExpPoints = 0;
    private int[] obstacleBaseIDs = new int[0];
    private GameObject instRankIcon;
    /// <summary>
    /// Raw elo at round start. The text shows it divided by 100, and the elo counter moves it
    /// toward the inventory value.
    /// </summary>
    private int eloPointsStartRound = 0;
    /// <summary>
    /// Raw elo gained or lost so far by the counter, in steps of 100.
    /// </summary>
    private int eloPointsDelta = 0;
    private float rankIconFlyinS = 0f;
    private bool isRankIconFlyingIn = false;
    private bool needsToResetObstacleEPs = true;
    private bool hasExpBeenResetted = false;
    /// <summary>
    /// Countdown to the next elo counter tick; the counter runs only while this is above zero.
    /// </summary>
    float eloPointsTextAnimateS = 0f;

    private bool playPointsSound = false;
    private int runningSoundIndex = 0;
    private GameObject instSeasonPass;

    private void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        // The panel starts at the hidden point, with its transform and its animation target both
        // set there.
        selfAnim.transform.position = posInvisible.position;
        selfAnim.Position = posInvisible.position;

        obstacleExpPoints = new int[ObstaclesContainer.Inst.ObstaclesTotalAmount];

        textEloPoints.text = "";
        textEloPointsDelta.text = "";
        textEloPointsDelta.faceColor = eloDeltaColorPositive;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // PODEST opens the panel only after a snapshot has been taken, because the bars compare
        // snapshot values with current ones.
        if (newState == GameState.PODEST && hasExpBeenResetted)
        {
            showIn = showDelay;
            IsVisible = true;

            // The loop bound is obstacleBaseIDs.Length, which matches obstacleExpPoints because
            // resetExpStuff fills both from the same loop.
            obstacleExpPointsEndRound = new int[obstacleExpPoints.Length];
            for(int cat = 0; cat < obstacleBaseIDs.Length; cat++)
            {
                obstacleExpPointsEndRound[cat] = Inventory.GetObstacleEP(obstacleBaseIDs[cat]);
            }
        } else if(newState == GameState.MAP_VOTE)
        {
            ButtonContinueClickWithoutSeasonpass();
        } else if(newState == GameState.TRANSITION_TO_PODEST)
        {
            ButtonContinueClickWithoutSeasonpass();

            // Bars from the previous reveal are destroyed and removed from the scroll view, so the
            // next reveal starts with an empty list.
            if(instBars.Count > 0)
            {
                for (int i = 0; i < instBars.Count; i++)
                {
                    Destroy(instBars[i]);
                }

                instBars = new List<GameObject>();
                scrollView.ClearElements();
            }
        } else if((newState == GameState.TRANSITION_TO_START || newState == GameState.PRE_GAME || newState == GameState.GAME) && needsToResetObstacleEPs)
        {
            resetExpStuff();
        }
    }

    /// <summary>
    /// Stores the experience, per-obstacle EP and elo at round start, resets the elo display and
    /// the rank icon, and blocks further snapshots until the next reveal.
    /// </summary>
    private void resetExpStuff()
    {
        hasExpBeenResetted = true;
        needsToResetObstacleEPs = false;

        beginGameExpPoints = Inventory.Experience;

        List<int> baseIDs = new List<int>();
        List<int> expPoints = new List<int>();

        for(int cat = 0; cat < ObstacleCategories.Inst.categories.Length; cat++)
        {
            ObstacleCategory category = ObstacleCategories.Inst.categories[cat];
            for(int obs = 0; obs < category.obstacles.Length; obs++)
            {
                EvolvableObstacle obstacle = category.obstacles[obs];
                baseIDs.Add(obstacle.basicObstacle);
                expPoints.Add(Inventory.GetObstacleEP(obstacle.basicObstacle));
            }
        }

        obstacleBaseIDs = baseIDs.ToArray();
        obstacleExpPoints = expPoints.ToArray();

        eloPointsStartRound = Inventory.EloPoints;
        eloPointsDelta = 0;

        // The elo text shows whole hundreds: 1250 is shown as 12.
        textEloPoints.text = (eloPointsStartRound / 100).ToString();
        textEloPointsDelta.text = "0" + eloDeltaPostText;
        textEloPointsDelta.faceColor = eloDeltaColorPositive;

        if(instRankIcon != null)
        {
            Destroy(instRankIcon);
            instRankIcon = null;
        }

        runningSoundIndex = 0;
    }

    private void Update()
    {
        // When the countdown crosses zero, the panel moves in and all reveal animations start in
        // the same frame.
        if(showIn > 0)
        {
            showIn -= Time.deltaTime;
            if(showIn <= 0)
            {
                selfAnim.Position = posVisible.position;
                gameEndRewardExperience.Show(beginGameExpPoints, Inventory.Experience, experiencePointsDelay);
                handleRank();

                if (!Network.IsTutorial)
                {
                    int index = 0;
                    // A bar is created only for obstacles whose EP rose. index counts only the
                    // bars shown, so the start delays stay evenly spaced: with delays of 3 and 0.7
                    // the third bar starts after 4.4 seconds.
                    for (int i = 0; i < obstacleBaseIDs.Length; i++)
                    {
                        if (obstacleExpPoints[i] < obstacleExpPointsEndRound[i])
                        {
                            GameObject newBar = Instantiate(prefabGameEndBar, scrollView.transform);
                            newBar.GetComponent<GameEndRewardBar>().Show(obstacleExpPoints[i], 0, obstacleExpPointsEndRound[i] - obstacleExpPoints[i], index * delayPerBar + obstaclePointsDelay, obstacleBaseIDs[i], index);
                            newBar.GetComponent<GameEndRewardBar>().ObstacleName = GenLanguage.Translate(ObstacleCategories.Inst.GetEvolvableByBaseID(obstacleBaseIDs[i]).obstacleName);
                            newBar.GetComponent<GameEndRewardBar>().ScrollView = scrollView;
                            instBars.Add(newBar);
                            scrollView.AddElement(newBar.transform);
                            index += 1;
                        }
                    }
                } else
                {
                    string txt = GenLanguage.Translate("Congratulations on finishing the tutorial. Apart from your skills, you earned yourself a Cubegacha! Nah nevermind, take 5 Cubegachas. You can open them in the main menu. Have fun!");
                    animTutorialCompletedText.Text = txt;
                    // The sound length comes from the text length divided by the character rate of
                    // the text animation.
                    TextCifferSound.PlaySoundFor(txt.Length / animTutorialCompletedText.GetComponent<ElvizoAnimTextCifferer>().ciffersPerSecond);
                }

                // Allows the next round's snapshot.
                needsToResetObstacleEPs = true;
            }
        }

        // Reacts only when the animating state changes; a change to true restarts the rising sound
        // sequence.
        if(playPointsSound != gameEndRewardExperience.IsAnimating)
        {
            playPointsSound = gameEndRewardExperience.IsAnimating;
            if(playPointsSound)
            {
                runningSoundIndex = 0;
                delayedSoundSample();
            }
        }

        // ELO POINTS
        if(eloPointsTextAnimateS > 0)
        {
            // Every timePerEloPointsNumber seconds, the counter moves by one hundred elo toward
            // the inventory value.
            eloPointsTextAnimateS -= Time.deltaTime;
            if(eloPointsTextAnimateS <= 0)
            {
                eloPointsTextAnimateS = timePerEloPointsNumber;
                int oldRankIndex = Ranks.Inst.GetRank(eloPointsStartRound);

                // Only the hundreds are compared. Example: a start of 1250 with an inventory of
                // 1480 compares 12 with 14, so two ticks raise the start value to 1350 and then
                // 1450. The third tick finds 14 equal to 14 and stops, showing +2.
                if(eloPointsStartRound / 100 < Inventory.EloPoints / 100)
                {
                    eloPointsStartRound += 100;
                    eloPointsDelta += 100;

                    int rankIndex = Ranks.Inst.GetRank(eloPointsStartRound);

                    // After each step the rank of the new value is compared with the rank before
                    // the step, so a multi-step change can break and replace the icon more than
                    // once.
                    if (rankIndex > oldRankIndex)
                    {
                        flyInNewRank(rankIndex, oldRankIndex);
                    }
                } else if(eloPointsStartRound / 100 > Inventory.EloPoints / 100)
                {
                    eloPointsStartRound -= 100;
                    eloPointsDelta -= 100;

                    int rankIndex = Ranks.Inst.GetRank(eloPointsStartRound);
                    
                    if (rankIndex < oldRankIndex)
                    {
                        flyInNewRank(rankIndex, oldRankIndex);
                    }
                } else
                {
                    // Once the hundreds match, the counter stops.
                    eloPointsTextAnimateS = 0;
                }

                textEloPoints.text = (eloPointsStartRound / 100).ToString();
                // Negative deltas get their minus sign from ToString, so only a plus is added by
                // hand.
                textEloPointsDelta.text = (eloPointsDelta >= 0 ? "+" : "") + (eloPointsDelta / 100).ToString() + eloDeltaPostText;
                textEloPointsDelta.faceColor = eloPointsDelta >= 0 ? eloDeltaColorPositive : eloDeltaColorNegative;
            }
        }

        // RANK FLYIN
        if(isRankIconFlyingIn)
        {
            // The progress moves by deltaTime and is clamped to 1, so the fly-in lasts one second.
            rankIconFlyinS += Time.deltaTime;
            rankIconFlyinS = Mathf.Clamp(rankIconFlyinS, 0, 1);

            instRankIcon.transform.position = Vector3.Lerp(rankIconSpawnOutside.position, rankIconSpawn.position, rankIconFlyinSpeed.Evaluate(rankIconFlyinS));
            if(rankIconFlyinS >= 1)
            {
                AudioManager.Play("RankFlyInEndscreen");
                isRankIconFlyingIn = false;
            }
        }
    }

    /// <summary>
    /// Replaces the current icon with the old rank's broken prefab and pushes each of its
    /// rigidbodies in a random direction. The new rank's icon is spawned at the outside point, and
    /// Update then moves it into place.
    /// </summary>
    private void flyInNewRank(int rank, int oldRank)
    {
        Destroy(instRankIcon);
        instRankIcon = null;
        GameObject newBrokenIcon = Instantiate(Ranks.Inst.ranks[oldRank].rankBrokenPrefab, rankIconSpawn);
        newBrokenIcon.transform.localPosition = Vector3.zero;
        newBrokenIcon.transform.localScale = new Vector3(1, 1, 1);
        newBrokenIcon.transform.localRotation = Quaternion.identity;

        Rigidbody[] rb = newBrokenIcon.GetComponentsInChildren<Rigidbody>();
        for(int i = 0; i < rb.Length; i++)
        {
            // Rotating the up vector by a random Euler angle gives a random direction; it is
            // normalised before being scaled by the strength.
            rb[i].AddForce(((Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f))) * Vector3.up).normalized * breakForceStrength);
            rb[i].AddTorque(((Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f))) * Vector3.up).normalized * breakAngularForceStrength);
        }
        
        AudioManager.Play("RankIconBreak");

        instRankIcon = Instantiate(Ranks.Inst.ranks[rank].rankIconPrefab, rankIconSpawn);
        // The world position is set to the outside point, so the icon starts there before Update
        // moves it.
        instRankIcon.transform.position = rankIconSpawnOutside.position;
        instRankIcon.transform.localScale = new Vector3(1, 1, 1);
        instRankIcon.transform.localRotation = Quaternion.identity;
        isRankIconFlyingIn = true;
        rankIconFlyinS = 0;
    }

    /// <summary>
    /// Starts the elo counter and shows the start value and the current rank's icon. The delta text
    /// written here has no sign or suffix; the first tick writes both.
    /// </summary>
    private void handleRank()
    {
        eloPointsTextAnimateS = timePerEloPointsNumber;
        textEloPoints.text = (eloPointsStartRound / 100).ToString();
        textEloPointsDelta.text = (eloPointsDelta / 100).ToString();
        textEloPointsDelta.faceColor = eloPointsDelta >= 0 ? eloDeltaColorPositive : eloDeltaColorNegative;
        int rankIndex = Ranks.Inst.GetRank(eloPointsStartRound);

        if(instRankIcon != null)
        {
            Destroy(instRankIcon);
            instRankIcon = null;
        }

        instRankIcon = Instantiate(Ranks.Inst.ranks[rankIndex].rankIconPrefab, rankIconSpawn);
        instRankIcon.transform.localPosition = Vector3.zero;
        instRankIcon.transform.localScale = new Vector3(1, 1, 1);
        instRankIcon.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Plays one sample and reschedules itself every 0.12 seconds while playPointsSound stays true.
    /// Each sample raises the pitch by 0.05, so the fifth sample plays at 1.2.
    /// </summary>
    private void delayedSoundSample()
    {
        if(playPointsSound)
        {
            AudioManager.Play("PointSoundDeep", false, -1, 0f, false, Vector3.zero, null, 1.0f + runningSoundIndex * 0.05f);
            runningSoundIndex += 1;
            Invoke("delayedSoundSample", 0.12f);
        }
    }

    /// <summary>
    /// Hides the panel without opening the season pass.
    /// </summary>
    public void ButtonContinueClickWithoutSeasonpass()
    {
        selfAnim.Position = posInvisible.position;
        IsVisible = false;
    }

    /// <summary>
    /// Hides the panel and opens a fresh season pass panel under the same parent, replacing any
    /// earlier one. The new panel is animated from the hidden to the visible local position and
    /// given a reference back to this component.
    /// </summary>
    public void ButtonContinueClick()
    {
        selfAnim.Position = posInvisible.position;

        if(instSeasonPass != null)
        {
            Destroy(instSeasonPass);
            instSeasonPass = null;
        }

        instSeasonPass = Instantiate(prefabSeasonPass, transform.parent);
        instSeasonPass.transform.localPosition = posInvisible.localPosition;
        instSeasonPass.GetComponent<ElvizoAnim>().LocalPosition = posInvisible.localPosition;
        instSeasonPass.GetComponent<ElvizoAnim>().LocalPosition = posVisible.localPosition;
        instSeasonPass.GetComponentInChildren<SeasonPassPanel>().GameEndRewards = this;

        IsVisible = false;
    }

    public void ButtonCloseSeasonPassPanelClick(float destroyTime)
    {
    }
}
