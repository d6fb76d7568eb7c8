/*
 * Plays back a recorded round as a highlight clip: ShowReplay spawns one replay avatar per
 * recorded player, and Update then moves a timeline forward and poses every avatar from its
 * recorded stamps. ShowReplay first clears any running clip, then disables the obstacles that were
 * not active in that round, points every splitscreen camera at the players of interest, rewinds
 * decals to the start time, and opens an info panel with theme music. Each frame, Update advances
 * the timeline by frame time multiplied by an eased playback speed, and moves each player's stamp
 * cursor forward with scanToNextIndex. It applies that stamp's pose and syncs obstacles and decals
 * to the same point. When the timeline reaches its end, endHighlight re-enables the obstacles and
 * destroys the avatars. ShowReplay relies on Start having already looked up the splitscreen and
 * network objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighlightsReplayShower : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabReplayPlayer;
    [SerializeField] private GameObject prefabHighlightsInfopanel;

    [Space]
    [Header("References")]
    [SerializeField] private ObstaclesNetworkReceiver obstaclesNetworkReceiver;
    [SerializeField] private DecalsManager decalsManager;

    private SplitscreenManager splitscreenManager;

    private Network network;

    /// <summary>
    /// These two lists run in parallel: index i in both refers to the same spawned avatar, which
    /// plays replay player i.
    /// </summary>
    private List<Transform> instReplayPlayers = new List<Transform>();
    private List<HighlightsPlayer> instHighlightsPlayers = new List<HighlightsPlayer>();

    private RoundReplay roundReplay;
    /// <summary>
    /// Holds one stamp cursor per replay player. Cursors only move forward, so each frame's search
    /// starts where the previous frame's search stopped.
    /// </summary>
    private List<int> playerStampIndices;
    private bool runningReplay = false;
    /// <summary>
    /// The timeline uses the same units as the stamps' timeStamp. It starts at timeStart and stops
    /// at timeStart + length.
    /// </summary>
    private float s = 0; //Timeline value
    private float maxS = 0;
    /// <summary>
    /// This is the speed actually applied. Each frame it eases toward the target that playbackSpeed
    /// returns for the current timeline value.
    /// </summary>
    private float currentPlaybackSpeed = 1;
    private HighlightPlaybackSpeed playbackSpeed = new HighlightPlaybackSpeed();

    /// <summary>
    /// Holds a snapshot of the spawned avatars. It is replaced by an empty array whenever a clip
    /// ends.
    /// </summary>
    public HighlightsPlayer[] HighlightsPlayers { get; protected set; } = new HighlightsPlayer[0];

    // Start is called before the first frame update
    void Start()
    {
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network = FindObjectOfType<Network>();
    }

    // Update is called once per frame
    void Update()
    {
        if(runningReplay)
        {
            s += Time.deltaTime * currentPlaybackSpeed;
            // The speed may change by at most 1.5 per second of real time. For example, going from
            // a speed of 1 to 0.25 takes 0.5 seconds, which avoids sudden jumps in slow motion.
            currentPlaybackSpeed = Mathf.MoveTowards(currentPlaybackSpeed, playbackSpeed.GetPlaybackSpeed(s), Time.deltaTime * 1.5f);
            Debug.Log("Playback speed: "+currentPlaybackSpeed.ToString("n2"));
            
            for (int i = 0; i < roundReplay.PlayersAmount; i++)
            {
                // Finds this player's first stamp at or after the timeline value, searching from
                // last frame's cursor. The result is stored so the next frame continues from it.
                int targetStampIndex = scanToNextIndex(roundReplay.GetPlayer(i), playerStampIndices[i], s);
                playerStampIndices[i] = targetStampIndex;
                instHighlightsPlayers[i].ApplyPose(roundReplay.GetPlayer(i).Stamps[targetStampIndex]);
                // The obstacle sync counter is read from the round's SyncCounters at the same
                // index as the player's stamp.
                obstaclesNetworkReceiver.SetSyncCounterHighlights(roundReplay.SyncCounters[targetStampIndex]);
            }

            // Rounds are numbered from 1 here, and the decal manager takes a zero-based round
            // index.
            decalsManager.IncrementlySetTo(roundReplay.RoundNumber - 1, s);

            // The timeline is clamped to its end before the clip is torn down. Because
            // endHighlight clears runningReplay, later frames skip all of this.
            if(s >= maxS)
            {
                s = maxS;
                endHighlight();
            }
        }
    }

    /// <summary>
    /// Tears down the current clip. It can be called when nothing is playing: the loop then has no
    /// avatars to destroy, and it only re-enables obstacles and clears the fields.
    /// </summary>
    private void endHighlight()
    {
        Debug.Log("Ending replay");

        obstaclesNetworkReceiver.EnableAllObstacles();

        runningReplay = false;
        roundReplay = null;
        // Destroys each spawned avatar's GameObject. The lists are then replaced with new ones, so
        // no stale references survive into the next clip.
        for (int i = 0; i < instHighlightsPlayers.Count; i++)
        {
            if (instReplayPlayers[i] != null)
                Destroy(instReplayPlayers[i].gameObject);
        }
        instReplayPlayers = new List<Transform>();
        instHighlightsPlayers = new List<HighlightsPlayer>();
        HighlightsPlayers = new HighlightsPlayer[0];
    }

    /// <summary>
    /// Scans forward from curIndex and returns the first stamp whose timeStamp is at or after
    /// destinationTime. If none is found, it returns the last stamp so the avatar holds its final
    /// pose. Example: stamps at 0.0, 0.1 and 0.2, with curIndex 0 and destinationTime 0.15, give 2.
    /// The forward-only scan relies on stamps being stored in ascending time order.
    /// </summary>
    private int scanToNextIndex(PlayerRoundReplay playerRoundReplay, int curIndex, float destinationTime)
    {
        for(int i = curIndex; i < playerRoundReplay.StampsAmount; i++)
        {
            if (playerRoundReplay.Stamps[i].timeStamp >= destinationTime)
                return i;
        }
        return playerRoundReplay.StampsAmount - 1;
    }

    /// <summary>
    /// players lists the IDs of the players the clip is about. highlightType picks the info panel's
    /// title and the theme music track.
    /// </summary>
    public void ShowReplay(RoundReplay roundReplay, float timeStart, float length, byte[] players, byte highlightType, HighlightPlaybackSpeed playbackSpeed)
    {
        // Clears any clip that is still playing, so avatars and obstacle state from an earlier
        // clip don't pile up.
        endHighlight();

        Debug.Log("Starting replay...");

        runningReplay = true;
        this.roundReplay = roundReplay;
        s = timeStart;
        maxS = timeStart + length;
        this.playbackSpeed = playbackSpeed;
        // Sets the starting speed directly, so the easing in Update begins from the curve's first
        // value.
        currentPlaybackSpeed = playbackSpeed.GetPlaybackSpeed(0);

        playerStampIndices = new List<int>();
        List<HighlightsPlayer> highlightInterestPlayers = new List<HighlightsPlayer>();
        for (int i = 0; i < roundReplay.PlayersAmount; i++)
        {
            playerStampIndices.Add(0);

            GameObject instAsGo = Instantiate(prefabReplayPlayer, transform);
            instReplayPlayers.Add(instAsGo.transform);
            HighlightsPlayer highlightsPlayer = instAsGo.GetComponent<HighlightsPlayer>();
            highlightsPlayer.Skin = roundReplay.GetPlayer(i).SkinIndex;
            highlightsPlayer.SkinMaterial = roundReplay.GetPlayer(i).SkinMaterial;
            highlightsPlayer.MainColor = roundReplay.GetPlayer(i).MainColor;
            highlightsPlayer.PlayerName = roundReplay.GetPlayer(i).PlayerName;
            Debug.Log("Round player name ["+i+"]: "+highlightsPlayer.PlayerName);
            instHighlightsPlayers.Add(highlightsPlayer);
            // An avatar counts as a player of interest when its PlayerID appears in players. The
            // break adds it only once, even if the ID is listed twice.
            for (int j = 0; j < players.Length; j++)
            {
                if(players[j] == roundReplay.GetPlayer(i).PlayerID)
                {
                    highlightInterestPlayers.Add(highlightsPlayer);
                    break;
                }
            }
        }
        HighlightsPlayers = instHighlightsPlayers.ToArray();

        // Only the obstacles that were active in the recorded round stay enabled during playback.
        obstaclesNetworkReceiver.DisableAllObstaclesBut(roundReplay.ActiveObstacles);

        // Every local splitscreen camera switches to highlights mode and follows the same players
        // of interest.
        for (int i = 0; i < splitscreenManager.PlayersCount; i++)
        {
            splitscreenManager.GetCameraMovementByIndex(i).Mode = CameraMode.HIGHLIGHTS;
            splitscreenManager.GetCameraMovementByIndex(i).HighlightsPlayersToFollow = highlightInterestPlayers.ToArray();
        }

        // Decals are set exactly to the start time once here. After that, Update only moves them
        // forward step by step.
        decalsManager.SetDecalsExactlyTo(roundReplay.RoundNumber - 1, timeStart);

        GameObject highlightsInfopanelGo = Instantiate(prefabHighlightsInfopanel);

        List<string> playernames = new List<string>();
        // Names come from the live network player list. IDs for which the network returns no
        // player are left out of the panel.
        for (int i = 0; i < players.Length; i++)
        {
            PlayerInfo playerInfo = network.GetPlayer(players[i]);
            if (playerInfo != null)
                playernames.Add(playerInfo.playername);
        }

        HighlightsInfoPanel highlightsInfoPanel = highlightsInfopanelGo.GetComponent<HighlightsInfoPanel>();
        highlightsInfoPanel.Playernames = playernames.ToArray();
        highlightsInfoPanel.Round = roundReplay.RoundNumber;
        // The theme music clip name is built from the numeric type, so type 2 plays
        // "Highlights_Theme_2". Its volume is read from the music volume option, which defaults to
        // 1.
        highlightsInfoPanel.HighlightType = HighlightsInfoPanel.HighlightName(highlightType);

        //audio
        AudioManager.Play("Highlights_Theme_"+highlightType, false, (float)FileManager.GetValue("options-sound-volumemusic", 1f));
    }
}
