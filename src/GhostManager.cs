using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the player transform every frame during GAME when record is set, and replays earlier
/// recordings as ghosts. Each entry to GAME resets the clock, spawns any missing ghost objects and
/// rewinds playback. When recording, it then appends a new recording, and Update writes only to
/// that last one.
/// </summary>
public class GhostManager : MonoBehaviour
{
    [SerializeField] private bool record;
    [SerializeField] private Transform player;
    [SerializeField] private GameObject ghostPrefab;
    private Network network;

    private float time;
    private List<RecordedPlayer> recordedPlayers = new List<RecordedPlayer>();

    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.GAME)
        {
            // Ghosts are created before the new recording is added, so the recording in progress
            // gets its ghost only at the next GAME.
            time = 0;
            for (int i = 0; i < recordedPlayers.Count; i++)
            {
                if (recordedPlayers[i].instGhost == null)
                {
                    GameObject newGhost = Instantiate(ghostPrefab);
                    recordedPlayers[i].instGhost = newGhost.transform;
                }
                recordedPlayers[i].index = 0;
            }
        }

        if (newState == GameState.GAME && record)
        {
            RecordedPlayer newRecordedPlayer = new RecordedPlayer();
            recordedPlayers.Add(newRecordedPlayer);
        }
    }

    void Update()
    {
        // The clock advances in every state, not only during GAME.
        time += Time.deltaTime;

        if (record && network.State == GameState.GAME)
        {
            // One sample per frame, so the sample rate follows the frame rate.
            recordedPlayers[recordedPlayers.Count - 1].times.Add(time);
            recordedPlayers[recordedPlayers.Count - 1].positions.Add(player.position);
            recordedPlayers[recordedPlayers.Count - 1].rotations.Add(player.rotation);
        }

        for (int i = 0; i < recordedPlayers.Count; i++)
        {
            if (recordedPlayers[i].instGhost != null)
            {
                // Scans forward from the last cursor to the first sample at or after the current
                // time; if none is found, the cursor stays put and the ghost holds its last pose.
                for (int j = recordedPlayers[i].index; j < recordedPlayers[i].times.Count; j++)
                {
                    if (recordedPlayers[i].times[j] >= time)
                    {
                        recordedPlayers[i].index = j;
                        break;
                    }
                }

                // The ghost snaps to the chosen sample with no interpolation.
                recordedPlayers[i].instGhost.position = recordedPlayers[i].positions[recordedPlayers[i].index];
                recordedPlayers[i].instGhost.rotation = recordedPlayers[i].rotations[recordedPlayers[i].index];
            }
        }
    }
}

/// <summary>
/// One recording: times, positions and rotations are parallel lists sharing an index, index is the
/// playback cursor, and instGhost is the spawned ghost.
/// </summary>
public class RecordedPlayer
{
    public int index;
    public List<float> times = new List<float>();
    public Transform instGhost;
    public List<Vector3> positions = new List<Vector3>();
    public List<Quaternion> rotations = new List<Quaternion>();
}
