/*
 * Draws a race-progress bar from downPos to upPos, with one marker per checkpoint and one sliding
 * element per racer. Network's GameStateChange drives its lifetime: PRE_GAME builds the elements
 * (local splitscreen players first, then remote ones) and the markers, and POINTS_SCREEN destroys
 * them. Each frame, Update turns each racer's current checkpoint and distance to the next into a
 * fractional progress value. It moves the element toward that value, stores it in
 * PlayersRelativePositions, refreshes the own-rank label and periodically sends the local racer's
 * checkpoint index. SplitscreenPlayerID picks which racer counts as self.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceLeaderboard : MonoBehaviour
{
    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabLeaderboardPlayerElement;
    [SerializeField] private GameObject prefabCheckpointMarker;

    [Space]
    [Header("References")]
    [SerializeField] private ElvizoAnim leaderboardUIAnim;
    [SerializeField] private Transform playerElementsParent;
    /// <summary>
    /// These are the two ends of the bar: the first checkpoint marker goes at downPos, the last at
    /// upPos, and the rest are spread evenly between them.
    /// </summary>
    [SerializeField] private Transform downPos;
    [SerializeField] private Transform upPos;
    [SerializeField] private TMPro.TextMeshPro textMeshOwnPosition;
    [SerializeField] private Transform posVisible;
    [SerializeField] private Transform posInvisible;
    [SerializeField] private CameraMovement cameraMovement;
    [SerializeField] private GameObject teamLabel;
    [SerializeField] private TMPro.TextMeshPro teamLabelText;
    [SerializeField] private CheckpointMissedHandler checkpointMissed;


    /// <summary>
    /// This speed is multiplied by Time.deltaTime to give the lerp factor. At 30 and 60 fps the
    /// factor is 0.5, so an element closes half its remaining gap each frame.
    /// </summary>
    [Header("Settings")]
    [SerializeField] private float playerElementsLerpSpeed = 30.0f;

    [Space]
    [Header("References Others")]
    [SerializeField] private RaceResult raceResult;

    //instance prefabs and references
    Transform[] instCheckpointMarkers = new Transform[0];
    List<LeaderboardPlayerElement> instPlayerElements = new List<LeaderboardPlayerElement>();
    //end instance prefabs and references

    SplitscreenManager splitscreenManager;
    Network network;
    PlayersManager playersManager;
    MapsManager mapsManager;
    

    /// <summary>
    /// Seconds since the last checkpoint broadcast. It is reset to zero rather than reduced by 3,
    /// so leftover time is dropped.
    /// </summary>
    float sendCounter;

    CameraAutoTurning cameraAutoTurning;

    void Start()
    {
        network = FindObjectOfType<Network>();
        // Registers with Network's list of leaderboards. The state handler subscribed below builds
        // and clears the board.
        network.RaceLeaderboards.Add(this);

        splitscreenManager = FindObjectOfType<SplitscreenManager>();

        playersManager = FindObjectOfType<PlayersManager>();
        network.GameStateChange += Network_GameStateChange;

        mapsManager = FindObjectOfType<MapsManager>();
        // Both the transform and the anim's Position are set to the hidden spot, so they agree
        // before the first PRE_GAME.
        leaderboardUIAnim.transform.position = posInvisible.position;
        leaderboardUIAnim.Position = posInvisible.position;

        cameraAutoTurning = new CameraAutoTurning(network, mapsManager);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Tears down the race view: every element and marker is destroyed, and both collections
        // are replaced with empty ones ready for the next PRE_GAME rebuild.
        if (newState == GameState.POINTS_SCREEN)
        {
            leaderboardUIAnim.Position = posInvisible.position;

            for (int i = 0; i < instPlayerElements.Count; i++)
            {
                Destroy(instPlayerElements[i].gameObject);
            }

            for (int i = 0; i < instCheckpointMarkers.Length; i++)
            {
                Destroy(instCheckpointMarkers[i].gameObject);
            }
            instCheckpointMarkers = new Transform[0];

            instPlayerElements = new List<LeaderboardPlayerElement>();
        }
        if (newState == GameState.PRE_GAME)
        {
            leaderboardUIAnim.Position = posVisible.position;

            // The team label shows only with two or more teams. If the local player's info is
            // missing, the label is shown but keeps its previous text and color.
            if(ServerInfo.AmountOfTeams <= 1)
            {
                teamLabel.SetActive(false);
            }
            else
            {
                teamLabel.SetActive(true);
                PlayerInfo playerInfo = network.GetPlayer(SplitscreenPlayerID);
                if(playerInfo != null)
                {
                    teamLabelText.text = GenLanguage.Translate(TeamColors.Inst.teamNames[playerInfo.team]);
                    teamLabelText.color = TeamColors.Inst.teamMaterials[playerInfo.team].color;
                }
            }

            //fill leaderboard with splitscreenPlayers
            for (int i = 0; i < SplitscreenManager.AmountOfSplitscreenPlayers; i++)
            {
                PlayerMovement pm = splitscreenManager.GetPlayerByIndex(i);
                GameObject go = Instantiate(prefabLeaderboardPlayerElement, playerElementsParent);

                go.GetComponent<LeaderboardPlayerElement>().Playername = network.GetPlayer(splitscreenManager.SplitscreenIDs[i]).playername;
                // A skin index of zero or more picks a preset from Skins.Inst. A negative index
                // means CustomSkins builds the material from the player info.
                if(network.GetPlayer(splitscreenManager.SplitscreenIDs[i]).skin >= 0)
                {
                    go.GetComponent<LeaderboardPlayerElement>().PlayerSkin = Skins.Inst.skins[network.GetPlayer(splitscreenManager.SplitscreenIDs[i]).skin].skinMaterial;
                }
                else
                {
                    go.GetComponent<LeaderboardPlayerElement>().PlayerSkin = CustomSkins.CustomSkin(network.GetPlayer(splitscreenManager.SplitscreenIDs[i]));
                }
                go.GetComponent<LeaderboardPlayerElement>().PlayerID = splitscreenManager.SplitscreenIDs[i];
                go.GetComponent<LeaderboardPlayerElement>().RaceLeaderboard = this;
                go.GetComponent<LeaderboardPlayerElement>().ActualPlayerTransform = pm.transform;
                go.GetComponent<LeaderboardPlayerElement>().PlayerCPManager = pm.GetComponent<PlayerCheckpointManager>();
                // -1 is below any real checkpoint index, so the first Update sees a rise. It then
                // calls Slide(false) and, for the local racer, Show(0.0f).
                go.GetComponent<LeaderboardPlayerElement>().OldCPIndex = -1;
                instPlayerElements.Add(go.GetComponent<LeaderboardPlayerElement>());

                // Camera auto-turning follows the splitscreen body whose ID matches this board's
                // SplitscreenPlayerID.
                if (splitscreenManager.SplitscreenIDs[i] == SplitscreenPlayerID)
                {
                    cameraAutoTurning.PlayerMovement = pm;
                }
            }

            //fill leaderboard with normal players
            for (int i = 0; i < playersManager.OtherPlayers.Length; i++)
            {
                // Remote players get the same setup, but their names and transforms come from
                // PlayersManager.
                GameObject go = Instantiate(prefabLeaderboardPlayerElement, playerElementsParent);

                go.GetComponent<LeaderboardPlayerElement>().Playername = playersManager.OtherPlayers[i].Playername;
                if (network.GetPlayer(playersManager.OtherPlayers[i].PlayerID).skin >= 0)
                {
                    go.GetComponent<LeaderboardPlayerElement>().PlayerSkin = Skins.Inst.skins[network.GetPlayer(playersManager.OtherPlayers[i].PlayerID).skin].skinMaterial;
                }
                else
                {
                    go.GetComponent<LeaderboardPlayerElement>().PlayerSkin = CustomSkins.CustomSkin(network.GetPlayer(playersManager.OtherPlayers[i].PlayerID));
                }
                go.GetComponent<LeaderboardPlayerElement>().PlayerID = playersManager.OtherPlayers[i].PlayerID;
                go.GetComponent<LeaderboardPlayerElement>().RaceLeaderboard = this;
                go.GetComponent<LeaderboardPlayerElement>().ActualPlayerTransform = playersManager.OtherPlayers[i].transform;
                go.GetComponent<LeaderboardPlayerElement>().PlayerCPManager = playersManager.OtherPlayers[i].GetComponent<PlayerCheckpointManager>();
                go.GetComponent<LeaderboardPlayerElement>().OldCPIndex = -1;
                instPlayerElements.Add(go.GetComponent<LeaderboardPlayerElement>());
            }

            //move players to start position
            for (int i = 0; i < instPlayerElements.Count; i++)
            {
                instPlayerElements[i].transform.position = downPos.position;
            }

            instCheckpointMarkers = new Transform[mapsManager.Map.Checkpoints.Length];
            for (int i = 0; i < mapsManager.Map.Checkpoints.Length; i++)
            {
                // Factor i / (n - 1) spreads the markers evenly: with 5 checkpoints the factors
                // are 0, 0.25, 0.5, 0.75 and 1.
                float interpolator = (float)i / (float)(instCheckpointMarkers.Length - 1);
                instCheckpointMarkers[i] = Instantiate(prefabCheckpointMarker, playerElementsParent).transform;
                instCheckpointMarkers[i].position = Vector3.Lerp(downPos.position, upPos.position, interpolator);
            }

            for (int i = 0; i < PlayersRelativePositions.Length; i++)
            {
                // Marks all 256 slots, one per byte player ID, as having no position yet; Update
                // fills in the slots of listed players.
                PlayersRelativePositions[i] = -1.0f;
            }
        }
    }

    void Update()
    {
        // Stays -1 when no element belongs to SplitscreenPlayerID, which skips the rank label
        // below.
        int ownLeaderboardIndex = -1;

        for (int i = 0; i < instPlayerElements.Count; i++)
        {
            bool isSelf = false;
            if(instPlayerElements[i].PlayerID == SplitscreenPlayerID)
            {
                isSelf = true;
                ownLeaderboardIndex = i;
            }

            // The player's object was destroyed, so its element is removed; i-- makes the next
            // pass check the element that shifted into this slot.
            if (instPlayerElements[i].ActualPlayerTransform == null)
            {
                Destroy(instPlayerElements[i].gameObject);
                instPlayerElements.RemoveAt(i);
                i--;
                continue;
            }

            Vector3 playerPos = instPlayerElements[i].ActualPlayerTransform.position;
            //get index of last cp
            int cpIndex = 0;
            // Takes the first map index equal to the player's current checkpoint; if none matches,
            // cpIndex stays 0.
            for (int j = 0; j < mapsManager.Map.Checkpoints.Length; j++)
            {
                if (instPlayerElements[i].PlayerCPManager.getCurrentCheckpoint() == mapsManager.Map.Checkpoints[j])
                {
                    cpIndex = j;

                    break;
                }
            }

            if(instPlayerElements[i].PlayerID == SplitscreenPlayerID)
            {
                ownCPIndex = cpIndex;
            }

            // Racing branch: a next checkpoint exists to measure toward and the player is not
            // listed in goal. Otherwise the element is pinned to the top marker.
            if(cpIndex + 1 < instCheckpointMarkers.Length && !raceResult.PlayerIDsInGoal.Contains(instPlayerElements[i].PlayerID))
            {
                // Only a rise in index triggers the slide and Show(0.0f); a drop just records the
                // new index.
                if (instPlayerElements[i].OldCPIndex != cpIndex)
                {
                    if (instPlayerElements[i].OldCPIndex < cpIndex)
                    {
                        if (isSelf == true)
                        {
                            checkpointMissed.Show(0.0f);

                        }
                        instPlayerElements[i].Slide(false);
                    }
                    instPlayerElements[i].OldCPIndex = cpIndex;
                }

                //calculate distances and inbetween factor
                float distVal = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex].transform.position, mapsManager.Map.Checkpoints[cpIndex + 1].transform.position);
                // Both distances are in units of the segment length. With checkpoints 10 apart, a
                // player 4 from the current one and 6 from the next gets 0.4 and 0.6.
                float dist1 = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex].transform.position, playerPos) / distVal;
                float dist2 = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex + 1].transform.position, playerPos) / distVal;
                bool isBetween = isBetweenNextTwoCheckpoints(cpIndex, dist1, dist2, playerPos);

                // Clamping keeps a player who is behind the checkpoint or past the next one inside
                // the 0 to 1 segment.
                dist1 = Mathf.Clamp(dist1, 0.0f, 1.0f);
                dist2 = Mathf.Clamp(dist2, 0.0f, 1.0f);
                // Inverting turns distance to the next checkpoint into progress, and averaging
                // smooths out sideways offset. In the example, 0.4 and 1 - 0.6 average to 0.4,
                // while a player 8 from each end gives 0.8 and 0.2, averaging to 0.5.
                dist2 = 1.0f - dist2;

                //interpolate between dist1 and dist2
                float interpolator = (dist1 + dist2) / 2.0f;

                // The warning shows only for the local racer when it seems to be heading past the
                // next checkpoint. Checkpoints flagged in CheckpointsWithoutMissedHint are exempt,
                // and indexes beyond that array always warn.
                if(isBetween && isSelf)
                {
                    //indicator on screen - you missed a checkpoint
                    if(cpIndex >= mapsManager.Map.CheckpointsWithoutMissedHint.Length || !mapsManager.Map.CheckpointsWithoutMissedHint[cpIndex])
                    {
                        checkpointMissed.Show(5.0f);
                    }
                }

                // The local racer's progress, for example 2.4 when it is 40% past checkpoint 2, is
                // exposed and passed to camera auto-turning.
                if (isSelf)
                {
                    //set value for other scripts
                    RelativeSelfCPPos = interpolator + cpIndex;
                    cameraAutoTurning.CurrentSelfRelativePosition(RelativeSelfCPPos);
                }

                PlayersRelativePositions[instPlayerElements[i].PlayerID] = interpolator + cpIndex;

                // Lerps the element toward the point that lies interpolator of the way from marker
                // cpIndex to marker cpIndex + 1, so it trails the true value smoothly.
                instPlayerElements[i].transform.position = Vector3.Lerp(instPlayerElements[i].transform.position, Vector3.Lerp(instCheckpointMarkers[cpIndex].position, instCheckpointMarkers[cpIndex + 1].position, interpolator), Time.deltaTime * playerElementsLerpSpeed);
            }
            else
            {
                if (instPlayerElements[i].OldCPIndex != cpIndex)
                {
                    if (instPlayerElements[i].OldCPIndex < cpIndex)
                    {
                        if (isSelf == true)
                        {
                            checkpointMissed.Show(0.0f);

                        }
                        // When a rise in index lands in this branch, Slide(true) is called instead
                        // of Slide(false).
                        instPlayerElements[i].Slide(true);
                    }
                    instPlayerElements[i].OldCPIndex = cpIndex;
                }

                //move to final position
                instPlayerElements[i].transform.position = Vector3.Lerp(instPlayerElements[i].transform.position, instCheckpointMarkers[instCheckpointMarkers.Length-1].position, Time.deltaTime * playerElementsLerpSpeed);
            }

        }

        //update own race position label
        if(ownLeaderboardIndex != -1 && ownLeaderboardIndex < instPlayerElements.Count)
        {
            // Rank counts the elements drawn higher on the bar, so it follows the smoothed
            // positions: with two of six above, the label reads 3/6. Equal heights don't push the
            // player down.
            int position = 0;
            float ownHeight = instPlayerElements[ownLeaderboardIndex].transform.position.y;
            for (int i = 0; i < instPlayerElements.Count; i++)
            {
                if(i != ownLeaderboardIndex)
                {
                    if (instPlayerElements[i].transform.position.y > ownHeight)
                    {
                        position++;
                    }
                }
            }
            textMeshOwnPosition.text = (position+1).ToString() + "/"+ instPlayerElements.Count.ToString();
        }

        sendOwnCPIndex();
    }
    /// <summary>
    /// Written only while the local racer is in the racing branch; it keeps its last value
    /// afterwards.
    /// </summary>
    public float RelativeSelfCPPos { get; protected set; }
    public int OwnRacePosition { get; protected set; }
    public float[] PlayersRelativePositions { get; protected set; } = new float[256];

    /// <summary>
    /// Plays the skill animation on the first element with this ID; an unknown ID does nothing.
    /// </summary>
    public void PlayerUsesSkill(byte playerID, Sprite skillIcon)
    {
        for (int i = 0; i < instPlayerElements.Count; i++)
        {
            if(instPlayerElements[i].PlayerID == playerID)
            {
                instPlayerElements[i].SkillUseAnimation(skillIcon);
                break;
            }
        }
    }

    /// <summary>
    /// Tests whether the player is already close to the checkpoint after next and lies more along
    /// that stretch than the current one. Returns false unless cpIndex + 2 exists.
    /// </summary>
    bool isBetweenNextTwoCheckpoints(int cpIndex, float sAwayUnclamped, float sCloseUnclamped, Vector3 playerPos)
    {
        if (cpIndex + 2 < instCheckpointMarkers.Length)
        {
            float distVal = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex + 1].transform.position, mapsManager.Map.Checkpoints[cpIndex + 2].transform.position);
            float dist1 = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex + 1].transform.position, playerPos) / distVal;
            // dist2 is the distance to checkpoint cpIndex + 2, in units of the following segment's
            // length; 0.7 or less means the player is within 70% of that length.
            float dist2 = Vector3.Distance(mapsManager.Map.Checkpoints[cpIndex + 2].transform.position, playerPos) / distVal;

            // An angle near 180 means the player sits on the line between those two checkpoints.
            // So angle2 > angle1 says it lies more between cpIndex + 1 and cpIndex + 2 than
            // between cpIndex and cpIndex + 1.
            float angle1 = Vector3.Angle(mapsManager.Map.Checkpoints[cpIndex].transform.position - playerPos, mapsManager.Map.Checkpoints[cpIndex + 1].transform.position - playerPos);
            float angle2 = Vector3.Angle(mapsManager.Map.Checkpoints[cpIndex + 1].transform.position - playerPos, mapsManager.Map.Checkpoints[cpIndex + 2].transform.position - playerPos);

            if (dist2 <= 0.7f && angle2 > angle1)
            {
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    void sendOwnCPIndex()
    {
        // Sends the local racer's checkpoint index every 3 seconds during PRE_GAME,
        // TRANSITION_TO_START and GAME; the counter only advances in those states. The byte cast
        // wraps indexes above 255.
        if (network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START || network.State == GameState.GAME)
        {
            sendCounter += Time.deltaTime;
            if (sendCounter >= 3.0f)
            {
                sendCounter = 0.0f;
                network.SendOwnCurrentCheckpoint(SplitscreenPlayerID, (byte)ownCPIndex);
            }
        }
    }

    public void PlayerNameClicked(byte playerID)
    {
        cameraMovement.SpectateSpecificPlayer(playerID);
    }


    /// <summary>
    /// Last checkpoint index Update found for the local racer; it keeps its old value while that
    /// racer has no element.
    /// </summary>
    int ownCPIndex = 0;

    /// <summary>
    /// The player this board treats as its own; it is 0 until set.
    /// </summary>
    byte splitscreenPlayerID = 0;
    public byte SplitscreenPlayerID { get { return splitscreenPlayerID; } set { splitscreenPlayerID = value; } }
}
