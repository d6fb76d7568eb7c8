/*
 * Drives the scoreboard shown between rounds. When the network enters the points-screen state, it
 * shows the panel and credits round stats. AnimatePoints then builds one row per player, or one
 * per team with points summed by category, from the old and new point lists. Update runs a timed
 * sequence: reveal new points one category at a time across all rows, pause, squash each row's new
 * cubes into its bar, wait for every row, rank the rows by total points and move them into the
 * scroll view's slots, then report completion to the network. Rows are PointsScreenPlayerElement
 * instances reused by player ID across rounds, and their IsAnimating flags gate each step.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class PointsScreenManager : MonoBehaviour
{
    #region Inspector Variables

    [Header("Settings")]
    [SerializeField] private float timeWaitBetweenCategories = 1f;
    /// <summary>
    /// Pause after the last category before the rows squash their new cubes.
    /// </summary>
    [SerializeField] private float timeWaitBeforeSquash = 3f;
    /// <summary>
    /// Numerator of the shared bar scale min(1, scaleFactor / most points in any row); e.g. 10 with
    /// a 25-point row gives 0.4, so bars shrink only when a row holds more than scaleFactor cubes.
    /// </summary>
    [SerializeField] private float scaleFactor = 1f;
    /// <summary>
    /// Indexed by category number, so it needs an entry for every category value that appears in
    /// the new points.
    /// </summary>
    [SerializeField] private string[] categoryNames;
    /// <summary>
    /// Handed to every row as its sound delay.
    /// </summary>
    [SerializeField] private float soundSpawnDelay;
    [SerializeField] private float soundsSpawnPitchPerSample;
    [SerializeField] private float soundSwooshDelay;

    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabPointsPlayerElement;

    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuScrollview scrollView;
    [SerializeField] private Transform leftPosGeneral;
    [SerializeField] private Transform rightPosGeneral;
    [SerializeField] private ElvizoAnim borderMid;
    [SerializeField] private Transform borderMidPosVisible;
    [SerializeField] private Transform borderMidPosInvisible;
    /// <summary>
    /// Paired with markers by index; see the marker loop in AnimatePoints.
    /// </summary>
    [SerializeField] private Transform[] markerPositions;
    [SerializeField] private Transform[] markers;
    [SerializeField] private Transform selfPositionVisible;
    [SerializeField] private Transform selfPositionInvisible;
    [SerializeField] private TextMeshPro textMeshCurCategory;
    [SerializeField] private TextMeshPro textMeshRoundTitle;
    /// <summary>
    /// Indexed by category; only the cube of the category being revealed turns.
    /// </summary>
    [SerializeField] private GUILegendCubeTurner[] legendCubes;

    #endregion

    #region Member Variables

    private ElvizoAnim selfAnim;
    private ElvizoAnim leftPosGeneralElvizoAnim;

    private Network network;

    /// <summary>
    /// Rows owned by this manager, reused across rounds by player ID and reordered by rank in
    /// resortElements.
    /// </summary>
    private List<PointsScreenPlayerElement> instElements = new List<PointsScreenPlayerElement>();

    /// <summary>
    /// Working containers being revealed; their runningIndex advances as categories are consumed.
    /// </summary>
    private PlayerPointsContainer[] pointsContainers;

    /// <summary>
    /// Phase timers for Update: a timer is active while above zero, and each phase starts the next
    /// by setting a timer or flag.
    /// </summary>
    private float waitForReSorting;
    private float waitTime;
    private float waitTimeSquash;
    /// <summary>
    /// Category being revealed next; starts at 0 and advances by one per reveal step.
    /// </summary>
    private int curCategory;

    /// <summary>
    /// Set when squashing starts; cleared once no row is animating, which triggers re-sorting.
    /// </summary>
    private bool isWaitingForSquash;

    private bool receivedAnimData;
    private bool madePanelVisible;

    /// <summary>
    /// Starts true so no animation runs before the first round; cleared on PRE_GAME, GAME or
    /// POST_GAME, so AnimatePoints accepts one call per round.
    /// </summary>
    private bool shownAnimationForThisRound = true;

    ExperiencePointsSettings experiencePointsSettings;

    #endregion

    #region Basic

    private void Start()
    {
        experiencePointsSettings = FindObjectOfType<ExperiencePointsSettings>();

        leftPosGeneralElvizoAnim = leftPosGeneral.GetComponent<ElvizoAnim>();
        selfAnim = GetComponent<ElvizoAnim>();
        // Transform and animation target are set to the same hidden point so the panel does not
        // slide in at start.
        selfAnim.transform.position = selfPositionInvisible.position;
        selfAnim.Position = selfPositionInvisible.position;

        network = FindObjectOfType<Network>();

        network.GameStateChange += Network_GameStateChange;

        network.PointsScreenManager.Add(this);
    }
    /// <summary>
    /// Any state other than POINTS_SCREEN hides the panel.
    /// </summary>
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.POINTS_SCREEN)
        {
            if (SteamManager.Initialized)
            {
                int oldRounds;
                // Read-modify-write of the played-rounds stat, done only when Steam is
                // initialized.
                Steamworks.SteamUserStats.GetStat("stat_played_rounds", out oldRounds);
                Steamworks.SteamUserStats.SetStat("stat_played_rounds", oldRounds+1);
            }

            

            //Experience
            Inventory.SeasonPassPoints += (SeasonPassElements.Inst.roundsPerSeasonPassElement / 5f);
            // Experience is granted on each entry into the points-screen state, independent of
            // AnimatePoints.
            Inventory.Experience += experiencePointsSettings.GetExperiencePointsPerRound();

            // Shows CurrentRound minus one over the total; e.g. CurrentRound 4 of 10 reads "3/10".
            textMeshRoundTitle.text = GenLanguage.Translate("Points Round ") + (ServerInfo.CurrentRound-1).ToString() + "/" + ServerInfo.AmountRounds.ToString();


            // Skips re-targeting when AnimatePoints has already shown the panel this round.
            if (!madePanelVisible)
            {
                madePanelVisible = true;
                selfAnim.Position = selfPositionVisible.position;
            }
            scrollView.ScrollUpInCaseOfTooFarBelow();
        }
        else
        {
            selfAnim.Position = selfPositionInvisible.position;
            // Only these states reset the per-round flags; other states just hide the panel.
            if (newState == GameState.PRE_GAME || newState == GameState.GAME || newState == GameState.POST_GAME)
            {
                shownAnimationForThisRound = false;
                madePanelVisible = false;
            }
        }
    }

    private void Update()
    {
        // Phase 2: after the last category, wait timeWaitBeforeSquash, then clear the category
        // display, hide the middle border and start every row's squash; scrolling stays blocked
        // until re-sorting completes.
        if(waitTimeSquash > 0)
        {
            waitTimeSquash -= Time.deltaTime;
            if(waitTimeSquash <= 0)
            {
                textMeshCurCategory.text = "";
                for (int i = 0; i < legendCubes.Length; i++)
                {
                    legendCubes[i].IsTurning = false;
                }
                waitTimeSquash = 0;
                borderMid.LocalPosition = borderMidPosInvisible.localPosition;
                for (int i = 0; i < instElements.Count; i++)
                {
                    instElements[i].AnimateSquashPoints();
                }
                scrollView.ScrollingBlocked = true;
                isWaitingForSquash = true;
            }
        }
        // Phase 3: once every row reports IsAnimating false, rows are ranked and sent to their new
        // slots, and a one-second timer gives them time to travel.
        if(isWaitingForSquash && !isOneStillAnimating())
        {
            isWaitingForSquash = false;
            Debug.Log("Finished squashing");
            waitForReSorting = 1f;
            resortElements();
        }
        // Phase 4: re-registers the rows in the scroll view in rank order (resortElements emptied
        // it), unblocks scrolling and tells the network this client has finished.
        if(waitForReSorting > 0)
        {
            waitForReSorting -= Time.deltaTime;
            if(waitForReSorting <= 0f)
            {
                waitForReSorting = 0f;

                for (int i = 0; i < instElements.Count; i++)
                {
                    scrollView.AddElement(instElements[i].transform);
                }

                scrollView.ScrollingBlocked = false;

                
                network.SendPointsScreenFinished(Network.OwnID);
            }

        }
        // Phase 1: the countdown runs only while no row is animating, so each category waits for
        // the previous reveal to end plus timeWaitBetweenCategories.
        if (waitTime > 0 && !isOneStillAnimating())
        {
            for (int i = 0; i < legendCubes.Length; i++)
            {
                legendCubes[i].IsTurning = false;
            }
            waitTime -= Time.deltaTime;
            if(waitTime <= 0f)
            {
                // Adding instead of assigning keeps the time by which this frame overshot.
                waitTime += timeWaitBetweenCategories;

                // Finished when every container has consumed all of its new points.
                bool contFinished = true;
                for (int i = 0; i < pointsContainers.Length; i++)
                {
                    if(pointsContainers[i].runningIndex < pointsContainers[i].newPoints.Length)
                    {
                        contFinished = false;
                    }
                }
                if(contFinished)
                {
                    waitTime = 0f;

                    Debug.Log("Finished animating");

                    waitTimeSquash = timeWaitBeforeSquash;

                    return;
                }

                textMeshCurCategory.text = GenLanguage.Translate(categoryNames[curCategory]);

                Debug.Log("Animating category: " + curCategory);
                for (int i = 0; i < pointsContainers.Length; i++)
                {
                    List<int> insert = new List<int>();
                    // Takes the run of entries equal to curCategory starting at runningIndex and
                    // stops at the first other value, so newPoints must be grouped in ascending
                    // category order, as the team aggregation produces. E.g. [0,0,2]: category 0
                    // takes two, category 1 none, category 2 one, and the next step finds all
                    // consumed.
                    for (int j = pointsContainers[i].runningIndex; j < pointsContainers[i].newPoints.Length; j++)
                    {
                        if(pointsContainers[i].newPoints[j] != curCategory)
                        {
                            break;
                        }
                        else
                        {
                            insert.Add(curCategory);
                        }
                    }
                    pointsContainers[i].runningIndex += insert.Count;

                    var playerElement = getElementByPlayerID(pointsContainers[i].playerID);
                    if (playerElement != null)
                    {
                        // Rows also receive empty arrays; they still pass through one animation
                        // step and then clear IsAnimating.
                        playerElement.AddPointsAnimated(insert.ToArray());
                    }
                    else
                    {
                        Debug.Log("WAS NUTTlll");
                    }
                }
                //Turn legend cubes (visually group them)
                for (int i = 0; i < legendCubes.Length; i++)
                {
                    legendCubes[i].IsTurning = false;
                }
                // legendCubes needs an entry for every category that is revealed.
                legendCubes[curCategory].IsTurning = true;

                curCategory++;
            }
        }
    }

    #endregion

    #region Internal

    /// <summary>
    /// Captures the transform of each scroll-view slot by index, ranks rows by Points descending,
    /// and sends the row of rank r to slot r's captured position, rotation and scale, so rows
    /// visibly swap places.
    /// </summary>
    private void resortElements()
    {
        Vector3[] positions = new Vector3[instElements.Count];
        Vector3[] rotations = new Vector3[instElements.Count];
        Vector3[] scales = new Vector3[instElements.Count];


        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            positions[i] = scrollView.Elements[i].position;
            rotations[i] = scrollView.Elements[i].rotation.eulerAngles;
            scales[i] = scrollView.Elements[i].localScale;
        }


        PointsScreenPlayerElement[] sortedElements = new PointsScreenPlayerElement[instElements.Count];
        for (int i = 0; i < instElements.Count; i++)
        {
            // Place = rows with more points, plus rows with equal points and a lower index, so
            // each row gets a distinct place. E.g. Points [3,5,3] gives places [1,0,2], order
            // row1, row0, row2.
            int place = 0;
            for (int j = 0; j < instElements.Count; j++)
            {
                if (j != i)
                {
                    if (instElements[j].Points > instElements[i].Points || (instElements[j].Points == instElements[i].Points && i > j))
                    {
                        place++;
                    }
                }
            }
            sortedElements[place] = instElements[i];
        }

        // The scroll view is emptied here; rows are added back in rank order by phase 4 in Update.
        scrollView.ClearElements();

        instElements = new List<PointsScreenPlayerElement>();
        instElements.AddRange(sortedElements);

        for (int i = 0; i < instElements.Count; i++)
        {
            instElements[i].GetComponent<ElvizoAnim>().Position = positions[i];
            instElements[i].GetComponent<ElvizoAnim>().Rotation = rotations[i];
            instElements[i].GetComponent<ElvizoAnim>().Scale = scales[i];
        }
    }

    /// <summary>
    /// True while any row has IsAnimating set; false when there are no rows.
    /// </summary>
    private bool isOneStillAnimating()
    {
        bool animating = false;
        for (int i = 0; i < instElements.Count; i++)
        {
            if (instElements[i].IsAnimating)
            {
                animating = true;
                break;
            }
        }
        return animating;
    }

    #endregion

    #region Public

    /// <summary>
    /// The containers as passed to the last accepted AnimatePoints, before team aggregation; the
    /// array is new but holds the same container objects.
    /// </summary>
    public PlayerPointsContainer[] PlayerPointsUnChanged
    {
        get; protected set;
    } = new PlayerPointsContainer[0];

    /// <summary>
    /// Linear search; returns null when no row has the ID.
    /// </summary>
    public PointsScreenPlayerElement getElementByPlayerID(byte playerID)
    {
        for (int i = 0; i < instElements.Count; i++)
        {
            if(instElements[i].PlayerID == playerID)
            {
                return instElements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Ignored unless a new-round state has cleared shownAnimationForThisRound, so repeated calls
    /// within a round do nothing.
    /// </summary>
    public void AnimatePoints(PlayerPointsContainer[] playerPointsContainers)
    {
        if(!shownAnimationForThisRound)
        {
            if(!madePanelVisible)
            {
                madePanelVisible = true;
                selfAnim.Position = selfPositionVisible.position;
            }

            textMeshCurCategory.text = "";
            //Turn off all legend cubes
            for (int i = 0; i < legendCubes.Length; i++)
            {
                legendCubes[i].IsTurning = false;
            }

            Debug.Log("Recieved points: " + playerPointsContainers.Length);

            shownAnimationForThisRound = true;

            PlayerPointsUnChanged = new PlayerPointsContainer[playerPointsContainers.Length];
            for (int i = 0; i < playerPointsContainers.Length; i++)
            {
                PlayerPointsUnChanged[i] = playerPointsContainers[i];
            }

            // Team mode: one container per team, with the team index as playerID. Each member's
            // points are counted per category (values 0 to 3, matching the four-slot arrays) and
            // expanded back in ascending order; e.g. members with new points [2,0] and [0] give
            // [0,0,2]. Players the network cannot resolve are left out.
            if (ServerInfo.AmountOfTeams >= 2)
            {
                List<PlayerPointsContainer> newPlayerPoints = new List<PlayerPointsContainer>();

                for (int i = 0; i < ServerInfo.AmountOfTeams; i++)
                {
                    PlayerPointsContainer ppc = new PlayerPointsContainer();

                    ppc.playerID = (byte)i;

                    int[] teamSumOldPoints = new int[4];
                    int[] teamSumNewPoints = new int[4];

                    for (int j = 0; j < playerPointsContainers.Length; j++)
                    {
                        var player = network.GetPlayer(playerPointsContainers[j].playerID);
                        if (player != null)
                        {
                            if (player.team == ppc.playerID)
                            {
                                for (int k = 0; k < playerPointsContainers[j].oldPoints.Length; k++)
                                {
                                    teamSumOldPoints[playerPointsContainers[j].oldPoints[k]]++;
                                }
                                for (int k = 0; k < playerPointsContainers[j].newPoints.Length; k++)
                                {
                                    teamSumNewPoints[playerPointsContainers[j].newPoints[k]]++;
                                }
                            }
                        }
                    }

                    List<int> sumOldPoints = new List<int>();
                    for (int j = 0; j < teamSumOldPoints[0]; j++)
                        sumOldPoints.Add(0);
                    for (int j = 0; j < teamSumOldPoints[1]; j++)
                        sumOldPoints.Add(1);
                    for (int j = 0; j < teamSumOldPoints[2]; j++)
                        sumOldPoints.Add(2);
                    for (int j = 0; j < teamSumOldPoints[3]; j++)
                        sumOldPoints.Add(3);

                    List<int> sumNewPoints = new List<int>();
                    for (int j = 0; j < teamSumNewPoints[0]; j++)
                        sumNewPoints.Add(0);
                    for (int j = 0; j < teamSumNewPoints[1]; j++)
                        sumNewPoints.Add(1);
                    for (int j = 0; j < teamSumNewPoints[2]; j++)
                        sumNewPoints.Add(2);
                    for (int j = 0; j < teamSumNewPoints[3]; j++)
                        sumNewPoints.Add(3);

                    ppc.oldPoints = sumOldPoints.ToArray();
                    ppc.newPoints = sumNewPoints.ToArray();
                    newPlayerPoints.Add(ppc);
                }

                playerPointsContainers = newPlayerPoints.ToArray();
            }
            else
            {
                List<PlayerPointsContainer> newPlayerPoints = new List<PlayerPointsContainer>();
                //create new PlayerPointsContainer-Object so that the original is not changed
                for (int i = 0; i < playerPointsContainers.Length; i++)
                {
                    PlayerPointsContainer newPlayerPointsContainer = new PlayerPointsContainer();
                    newPlayerPointsContainer.playerID = playerPointsContainers[i].playerID;
                    newPlayerPointsContainer.oldPoints = new int[playerPointsContainers[i].oldPoints.Length];
                    newPlayerPointsContainer.newPoints = new int[playerPointsContainers[i].newPoints.Length];
                    playerPointsContainers[i].oldPoints.CopyTo(newPlayerPointsContainer.oldPoints, 0);
                    playerPointsContainers[i].newPoints.CopyTo(newPlayerPointsContainer.newPoints, 0);

                    newPlayerPoints.Add(newPlayerPointsContainer);
                }
                playerPointsContainers = newPlayerPoints.ToArray();
            }


            pointsContainers = playerPointsContainers;

            // Starts with every existing row's ID; IDs present in the new data are struck off, and
            // the rows of those that remain are destroyed below.
            List<byte> removeElementsIDs = new List<byte>();
            for (int i = 0; i < instElements.Count; i++)
            {
                removeElementsIDs.Add(instElements[i].PlayerID);
            }

            int amountMaxElements = 0;


            for (int i = 0; i < playerPointsContainers.Length; i++)
            {
                Debug.Log("Points[" + i + "]: " + (playerPointsContainers[i].oldPoints.Length + playerPointsContainers[i].newPoints.Length));

                pointsContainers[i].runningIndex = 0;

                PointsScreenPlayerElement element = null;

                if (removeElementsIDs.Contains(playerPointsContainers[i].playerID))
                {
                    removeElementsIDs.Remove(playerPointsContainers[i].playerID);
                    for (int j = 0; j < instElements.Count; j++)
                    {
                        if (instElements[j].PlayerID == playerPointsContainers[i].playerID)
                        {
                            element = instElements[j];
                            // Re-assigning the ID re-runs the setter, which refreshes the name and
                            // colour.
                            element.PlayerID = playerPointsContainers[i].playerID;
                            break;
                        }
                    }
                }
                else
                {
                    // New rows are parented to the scroll view and registered with it.
                    GameObject instElement = Instantiate(prefabPointsPlayerElement, scrollView.transform);
                    scrollView.AddElement(instElement.transform);
                    element = instElement.GetComponent<PointsScreenPlayerElement>();
                    element.PlayerID = playerPointsContainers[i].playerID;
                    instElements.Add(element);
                }

                // Largest old-plus-new total across rows, used for the shared scale.
                if (playerPointsContainers[i].oldPoints.Length + playerPointsContainers[i].newPoints.Length > amountMaxElements)
                {
                    amountMaxElements = playerPointsContainers[i].oldPoints.Length + playerPointsContainers[i].newPoints.Length;
                }
            }

            Debug.Log("Scale factor: " + Mathf.Min(1f, scaleFactor / amountMaxElements).ToString("n4"));

            // If every row is empty, the float division yields infinity and the scale becomes 1.
            leftPosGeneral.localScale = new Vector3(1f, 1f, Mathf.Min(1f, scaleFactor / amountMaxElements));

            for (int i = 0; i < markerPositions.Length; i++)
            {
                // A marker is moved 1000 units down out of view when its slot lies at or beyond
                // the right edge or within 4 units of the left start; otherwise it sits at its
                // slot.
                if(markerPositions[i].position.x >= rightPosGeneral.position.x || Vector3.Distance(markerPositions[i].position, leftPosGeneral.position) < 4f)
                {
                    markers[i].position = markerPositions[i].position + new Vector3(0, -1000, 0);
                }
                else
                {
                    markers[i].position = markerPositions[i].position;
                }
            }

            for (int i = 0; i < removeElementsIDs.Count; i++)
            {
                for (int j = 0; j < instElements.Count; j++)
                {
                    if (instElements[j].PlayerID == removeElementsIDs[i])
                    {
                        scrollView.RemoveElement(instElements[j].transform);
                        Destroy(instElements[j].gameObject);
                        // RemoveAt shifts the indices, so the inner loop stops right away.
                        instElements.RemoveAt(j);
                        break;
                    }
                }
            }

            for (int i = 0; i < playerPointsContainers.Length; i++)
            {
                // Every container has a row by now, either reused or created above.
                PointsScreenPlayerElement ele = getElementByPlayerID(playerPointsContainers[i].playerID);
                // Old points are laid out at once; only new points are animated.
                ele.SetBasicPoints(playerPointsContainers[i].oldPoints, Mathf.Min(1f, scaleFactor / amountMaxElements));
                ele.SpawnPointsSoundDelay = soundSpawnDelay;
                ele.SpawnPointsSoundPitchPerSample = soundsSpawnPitchPerSample;
            }

            // Both the transform and the animation target are set so the border snaps into place.
            borderMid.transform.localPosition = borderMidPosVisible.localPosition;
            borderMid.LocalPosition = borderMidPosVisible.localPosition;
            curCategory = 0;
            // Starts phase 1 in Update; the first category appears after one interval.
            waitTime = timeWaitBetweenCategories;
        }
    }

    /// <summary>
    /// Working containers of the current animation (one per team in team mode); their runningIndex
    /// shows progress.
    /// </summary>
    public PlayerPointsContainer[] PlayerPoints
    {
        get { return pointsContainers; }
    }

    #endregion
}

/// <summary>
/// Point lists for one player or team; each entry is a category index that selects a colour, a
/// legend cube and a category name.
/// </summary>
public class PlayerPointsContainer
{
    public byte playerID;
    public int[] oldPoints;
    public int[] newPoints;

    /// <summary>
    /// Count of newPoints already handed to a row; reset to 0 in AnimatePoints.
    /// </summary>
    public int runningIndex;
}
