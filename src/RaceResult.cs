/*
 * Keeps the in-race finish list for one splitscreen player. ReceiveRaceResult takes finished
 * players with their times, sorts them fastest first and fills a pool of row elements that only
 * grows within a round; the first time this view's own player appears, it slides the list in and
 * spawns the own-position display. Network state changes tear the rows down on loading and on the
 * points screen, where a round win is also counted in a Steam stat. An expand toggle switches
 * panel and collider to the expanded width; a state change collapses it, and it is restored when
 * the own player next finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceResult : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject selfGoalPositionPrefab;
    [SerializeField]
    private GameObject raceResultPlayerElementPrefab;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform raceResultOwnPosInvisible;
    [SerializeField]
    private Transform raceResultOwnPosVisible;
    [SerializeField]
    private ElvizoMenuScrollview scrollViewResultList;
    [SerializeField]
    private Transform raceResultListPosVisible;
    [SerializeField]
    private Transform raceResultListPosInvisible;
    [SerializeField]
    private ElvizoAnim resultPanelAnim;
    [SerializeField]
    private ElvizoAnim backPanelCubeAnim;
    [SerializeField]
    private ElvizoAnim backPanelYPivot;
    [SerializeField]
    private BoxCollider scrollViewBoxCollider;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float expandedWidth = 10;
    [SerializeField]
    private float expandedWidthScrollBoxCollider = 10;
    [SerializeField]
    private float expandMoveOffset = 2;
    [SerializeField]
    private float yScalePanelFactor = 1f;
    [SerializeField]
    private float yScalePanelOffset = 1f;

    /// <summary>
    /// Row pool; after ReceiveRaceResult, row i shows the player at finishing place i + 1.
    /// </summary>
    private List<RaceResultPlayerElement> instRaceResultPlayerElements = new List<RaceResultPlayerElement>();
    
    private Network network;

    private bool shownSelfInGoal;

    private List<byte> playersInGoal = new List<byte>();
    public List<byte> PlayerIDsInGoal
    {
        get { return playersInGoal; }
    }
    private List<float> playerRaceTimes = new List<float>();

    public byte SplitscreenPlayerID { get; set; }
    /// <summary>
    /// 1-based place of SplitscreenPlayerID, or -1 until that player appears in a result.
    /// </summary>
    private int selfPosition = -1;

    private float normalScrollBoxCollSize;
    private float normalCubeScaleX;

    private Vector3 backCubeNormalPos = Vector3.zero;
    /// <summary>
    /// Set when a state change collapses an expanded panel, so the expansion can be reapplied once
    /// the own player finishes again.
    /// </summary>
    private bool wasPanelExpanded;
    private bool isExpanded = false;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        // Network must exist in the scene when Start runs, since it is dereferenced right away.
        network.GameStateChange += Network_GameStateChange;
        network.RaceResult.Add(this);

        resultPanelAnim.transform.position = raceResultListPosInvisible.position;
        resultPanelAnim.Position = raceResultListPosInvisible.position;

        backCubeNormalPos = backPanelCubeAnim.transform.localPosition;
        backPanelCubeAnim.LocalPosition = backCubeNormalPos;

        // These are the collapsed sizes that ExpandPanel restores, so ExpandPanel must not run
        // before Start.
        normalScrollBoxCollSize = scrollViewBoxCollider.size.x;
        normalCubeScaleX = backPanelCubeAnim.Scale.x;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Consumes its arguments: entries are removed from both lists until playerIDs is empty, so the
    /// caller's lists end up empty. raceTimes needs at least as many entries as playerIDs, and each
    /// time must be below float.MaxValue, or no minimum is found and RemoveAt(-1) throws.
    /// </summary>
    public void ReceiveRaceResult(List<byte> playerIDs, List<float> raceTimes)
    {
        int instPlayerListLengthOld = instRaceResultPlayerElements.Count;

        playersInGoal = new List<byte>();
        playerRaceTimes = new List<float>();

        while (instRaceResultPlayerElements.Count < playerIDs.Count)
        {
            GameObject instObj = Instantiate(raceResultPlayerElementPrefab, scrollViewResultList.transform);
            RaceResultPlayerElement rrpe = instObj.GetComponent<RaceResultPlayerElement>();
            // New rows start collapsed until the own panel has been shown, and after that they
            // follow the current toggle.
            rrpe.IsExpanded = (shownSelfInGoal ? isExpanded : false);
            instRaceResultPlayerElements.Add(rrpe);
            scrollViewResultList.AddElement(instObj.transform);
        }

        // Selection sort by repeated minimum: times 12.5, 10.1 and 11.0 for IDs 4, 7 and 2 give
        // the order 7, 4, 2. The strict < keeps the earlier entry when times are equal.
        while(playerIDs.Count > 0)
        {
            float min = float.MaxValue;
            byte fastestID = 255;
            int index = -1;
            for (int e = 0; e < playerIDs.Count; e++)
            {
                if (raceTimes[e] < min)
                {
                    min = raceTimes[e];
                    fastestID = playerIDs[e];
                    index = e;
                }
            }
            playerIDs.RemoveAt(index);
            raceTimes.RemoveAt(index);
            playersInGoal.Add(fastestID);
            playerRaceTimes.Add(min);

            //Own Position
            if (fastestID == SplitscreenPlayerID)
            {
                // Read after the Add, so it is 1-based: in the example above, ID 4 gets 2.
                selfPosition = playersInGoal.Count;
                if (!shownSelfInGoal)
                {
                    shownSelfInGoal = true;
                    resultPanelAnim.Position = raceResultListPosVisible.position;

                    GameObject inst = Instantiate(selfGoalPositionPrefab);
                    inst.GetComponent<RaceResultOwnPosition>().OwnPositionInGoal = selfPosition;
                    inst.transform.position = raceResultOwnPosInvisible.position;
                    inst.GetComponent<ElvizoAnim>().Position = raceResultOwnPosInvisible.position;
                    inst.GetComponent<ElvizoAnim>().Position = raceResultOwnPosVisible.position;

                    //Expand, if necessary
                    for(int e = 0; e < instRaceResultPlayerElements.Count; e++)
                    {
                        instRaceResultPlayerElements[e].IsExpanded = isExpanded;
                    }
                    if (wasPanelExpanded)
                    {
                        ExpandPanel();
                    }
                }
            }
        }


        for (int i = 0; i < playersInGoal.Count; i++)
        {
            instRaceResultPlayerElements[i].Playername = network.GetPlayer(playersInGoal[i]).playername;
            instRaceResultPlayerElements[i].RaceTime = playerRaceTimes[i];
            // Gap to the leader: times 10.1 and 11.0 give 0.9 for the second row.
            instRaceResultPlayerElements[i].DeltaTime = playerRaceTimes[i] - playerRaceTimes[0];
            instRaceResultPlayerElements[i].GoalPosition = i + 1;
            // -1 when fewer than two teams exist; otherwise the player's team byte.
            instRaceResultPlayerElements[i].Team = (ServerInfo.AmountOfTeams < 2) ? -1 : network.GetPlayer(playersInGoal[i]).team;
            //Achievement CloseFinish
            if (i > 0)
            {
                // Neighbouring places within 0.2 seconds, for example 10.10 and 10.25, drop the
                // achievement when Network.OwnID is either of the two players.
                if (Mathf.Abs(playerRaceTimes[i] - playerRaceTimes[i - 1]) <= 0.2f)
                {
                    if (playersInGoal[i - 1] == Network.OwnID || playersInGoal[i] == Network.OwnID)
                    {
                        SteamAchievementHandler.DropAchievement("close_finish");
                    }
                }
            }
        }

        // Panel height depends only on row count, so the panel is rescaled only when the pool
        // grew.
        if (instPlayerListLengthOld != instRaceResultPlayerElements.Count)
        {
            refreshYScale();
        }
    }

    /// <summary>
    /// PRE_GAME lets the next result show the own panel again. LOADING and POINTS_SCREEN collapse
    /// an expanded panel, destroy all rows and hide the list; POINTS_SCREEN runs checkSelfWon
    /// first, while the round's times are still stored, and LOADING also clears those times.
    /// </summary>
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME)
        {
            shownSelfInGoal = false;
        }
        else if (newState == GameState.LOADING)
        {
            if (isExpanded)
            {
                wasPanelExpanded = true;
                ExpandPanel();
            }
            for (int i = 0; i < instRaceResultPlayerElements.Count; i++)
            {
                Destroy(instRaceResultPlayerElements[i].gameObject);
            }
            playersInGoal = new List<byte>();
            playerRaceTimes = new List<float>();
            scrollViewResultList.ClearElements();
            resultPanelAnim.Position = raceResultListPosInvisible.position;
            instRaceResultPlayerElements = new List<RaceResultPlayerElement>();
        }
        else if (newState == GameState.POINTS_SCREEN)
        {
            checkSelfWon();
            if (isExpanded)
            {
                wasPanelExpanded = true;
                ExpandPanel();
            }
            resultPanelAnim.Position = raceResultListPosInvisible.position;
            for (int i = 0; i < instRaceResultPlayerElements.Count; i++)
            {
                Destroy(instRaceResultPlayerElements[i].gameObject);
            }
            scrollViewResultList.ClearElements();
            instRaceResultPlayerElements = new List<RaceResultPlayerElement>();
        }

        // Runs for every state; after a teardown the row count is 0, so the height falls back to
        // yScalePanelOffset.
        refreshYScale();
    }

    /// <summary>
    /// Counts a win when the own player's time equals the smallest stored time, so a tie for first
    /// also counts. The Steam stat is read, raised by one and written back only when Steam is
    /// initialised.
    /// </summary>
    private void checkSelfWon()
    {
        //Does Self has won the round?
        float min = float.MaxValue;
        for (int e = 0; e < playerRaceTimes.Count; e++)
        {
            if (playerRaceTimes[e] < min)
            {
                min = playerRaceTimes[e];
            }
        }
        for (int e = 0; e < playersInGoal.Count; e++)
        {
            if(playersInGoal[e] == SplitscreenPlayerID)
            {
                if(playerRaceTimes[e] <= min)
                {
                    //Has won
                    Debug.Log("Self has won the race");

                    if (SteamManager.Initialized)
                    {
                        int wonRounds;
                        Steamworks.SteamUserStats.GetStat("stat_won_rounds", out wonRounds);
                        Steamworks.SteamUserStats.SetStat("stat_won_rounds", wonRounds + 1);
                    }

                }
            }
        }
    }

    private void refreshYScale()
    {
        // Height grows linearly with rows: 3 rows, factor 1 and offset 1 give a y scale of 4.
        backPanelYPivot.Scale = new Vector3(1, instRaceResultPlayerElements.Count * yScalePanelFactor + yScalePanelOffset, 1);
    }

    public void ButtonExpandPanelClick()
    {
        // Clicks outside GAME and POST_GAME are ignored.
        if(network.State == GameState.GAME || network.State == GameState.POST_GAME)
            ExpandPanel();
    }

    /// <summary>
    /// Toggles rather than sets, so each call flips the state; collapsing restores the width,
    /// position and collider size captured in Start.
    /// </summary>
    public void ExpandPanel()
    {
        isExpanded = !isExpanded;

        for (int i = 0; i < instRaceResultPlayerElements.Count; i++)
        {
            instRaceResultPlayerElements[i].IsExpanded = isExpanded;
        }
        if (isExpanded)
        {
            backPanelCubeAnim.Scale = new Vector3(expandedWidth, backPanelCubeAnim.Scale.y, backPanelCubeAnim.Scale.z);
            backPanelCubeAnim.LocalPosition = backCubeNormalPos + new Vector3(expandMoveOffset, 0, 0);
            scrollViewBoxCollider.size = new Vector3(expandedWidthScrollBoxCollider, scrollViewBoxCollider.size.y, scrollViewBoxCollider.size.z);
        }
        else
        {
            backPanelCubeAnim.Scale = new Vector3(normalCubeScaleX, backPanelCubeAnim.Scale.y, backPanelCubeAnim.Scale.z);
            backPanelCubeAnim.LocalPosition = backCubeNormalPos;
            scrollViewBoxCollider.size = new Vector3(normalScrollBoxCollSize, scrollViewBoxCollider.size.y, scrollViewBoxCollider.size.z);
        }
    }
}
