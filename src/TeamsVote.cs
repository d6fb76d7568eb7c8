/*
 * Handles the team-mode vote during the building phase. The vote state arrives through
 * StateReceived, which updates counts, countdown and visibility. During a vote, Update highlights
 * the floor half the followed player stands on and repeatedly sends that side as the vote. Each
 * instance follows the splitscreen player chosen by SplitscreenPlayerID.
 */
using UnityEngine;
using TMPro;

public class TeamsVote : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float sendOwnVoteInterval = 0.3f;
    [SerializeField]
    private float leftRightBorderWorldX = 500f;

    [Space]
    [Header("References")]
    [SerializeField]
    private GameObject teamsVoteObject;
    [SerializeField]
    private TextMeshPro textVotesLeft;
    [SerializeField]
    private TextMeshPro textVotesRight;
    [SerializeField]
    private MeshRenderer floorPanelLeft;
    [SerializeField]
    private MeshRenderer floorPanelRight;
    [SerializeField]
    private TextMeshPro textSecondsLeft;
    [SerializeField]
    private Material floorVotingMaterial;

    private Network network;
    private SplitscreenManager splitscreenManager;
    private PlayerMovement selfPlayerMovement;
    private Material normalFloorMaterial;

    private TeamVoteState curState;
    private float sendCounter;

    public bool IsVotingOngoing { get; protected set; }

    /// <summary>
    /// This starts true so the hide call in Start actually runs, since showTeamsVoteObjects acts
    /// only when the value changes.
    /// </summary>
    private bool isTeamsVoteShown = true;

    private byte splitscreenPlayerID;
    public byte SplitscreenPlayerID 
    {
        get => splitscreenPlayerID;
        set
        {
            splitscreenPlayerID = value;
            // The lookup uses splitscreenManager, which is found in Start, so this property must
            // be assigned after Start has run.
            selfPlayerMovement = splitscreenManager.GetPlayer(splitscreenPlayerID);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.TeamsVotes.Add(this);
        network.GameStateChange += Network_GameStateChange;
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        // A copy of the floor's starting material is kept for restoring the side that is not
        // chosen.
        normalFloorMaterial = new Material(floorPanelLeft.sharedMaterial);
        showTeamsVoteObjects(false);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState != GameState.BUILDING)
            showTeamsVoteObjects(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Both checks are needed, because curState can still be VOTING_TEAM_MODE after the game
        // leaves BUILDING; the state-change handler only hides the objects.
        if (curState == TeamVoteState.VOTING_TEAM_MODE && network.State == GameState.BUILDING) 
        {
            if (selfPlayerMovement != null)
            {
                bool playerOnLeftSide = selfPlayerMovement.transform.position.x < leftRightBorderWorldX;
                floorPanelLeft.sharedMaterial = playerOnLeftSide ? floorVotingMaterial : normalFloorMaterial;
                floorPanelRight.sharedMaterial = !playerOnLeftSide ? floorVotingMaterial : normalFloorMaterial;

                sendCounter += Time.deltaTime;
                if (sendCounter >= sendOwnVoteInterval)
                {
                    // The vote is resent every sendOwnVoteInterval seconds, with 0 meaning left
                    // and 1 meaning right.
                    sendCounter = 0f;
                    network.SendTeamsModeOwnVote(playerOnLeftSide ? (byte)0 : (byte)1);
                }
            }
        }
    }

    public void StateReceived(TeamVoteState state, int secondsLeft, int amountLeft, int amountRight) 
    {
        curState = state;
        textVotesLeft.text = amountLeft.ToString();
        textVotesRight.text = amountRight.ToString();
        // Single digits are padded, so 7 becomes 0:07 and 42 becomes 0:42.
        string s = "0:";
        if (secondsLeft >= 10)
            s += secondsLeft.ToString();
        else
            s += ("0" + secondsLeft.ToString());

        textSecondsLeft.text = s;

        // Any other state leaves the visibility as it is.
        if (state == TeamVoteState.NONE) 
        {
            showTeamsVoteObjects(false);
        }
        else if (state == TeamVoteState.VOTING_TEAM_MODE)
        {
            showTeamsVoteObjects(true);
        }
    }

    private void showTeamsVoteObjects(bool shown) 
    {
        if (shown != isTeamsVoteShown) 
        {
            isTeamsVoteShown = shown;
            teamsVoteObject.SetActive(shown);
            IsVotingOngoing = shown;
        }
    }
}
