/*
 * Tracks one player's progress through a map's ordered checkpoints: resetLevel puts the player on
 * the first checkpoint, setCheckpointReached advances only when the expected next checkpoint is
 * hit, and running out of checkpoints calls ReachGoal. ReachGoal fires GoalReached, creates a
 * GoalMessage that Update polls until it reports done, and freezes the Rigidbody. Network state
 * changes drive the round: PRE_GAME loads the map, POST_GAME finishes anyone not at the goal as a
 * surrender, and LOBBY resets. A ReachGoal call made before any map is set is queued and replayed
 * by resetLevel.
 */
using UnityEngine;

public class PlayerCheckpointManager : MonoBehaviour
{
    public delegate void GoalReachedEvent(byte PlayerID);
    public event GoalReachedEvent GoalReached;

    private Map map;
    private Checkpoint currentCheckpoint;
    private Checkpoint nextCheckpoint;

    [SerializeField]
    private Checkpoint firstCheckpoint;

    /// <summary>
    /// Assigning a non-null map resets progress to its first checkpoint; assigning null leaves the
    /// old checkpoints in place.
    /// </summary>
    public Map Map
    {
        get
        {
            return map;
        }
        set
        {
            map = value;
            resetLevel();
        }
    }

    public Checkpoint getCurrentCheckpoint()
    {
        return currentCheckpoint;
    }

    public Checkpoint getNextCheckpoint()
    {
        return nextCheckpoint;
    }

    public bool IsNextCPGoal
    {
        get
        {
            // True when no checkpoint comes after the next one, so the next one reached
            // finishes the race.
            if (map == null)
            {
                return false;
            }
            Checkpoint next = map.getNextCheckpoint(currentCheckpoint);
            return next != null && map.getNextCheckpoint(next) == null;
        }
    }

    public Checkpoint getFirstCheckpoint()
    {
        return firstCheckpoint;
    }

    /// <summary>
    /// At the goal only when the current checkpoint is the map's last one, which ReachGoal also
    /// sets on a surrender.
    /// </summary>
    public bool inGoal()
    {
        if (map == null)
        {
            return false;
        }

        Checkpoint curCP = getCurrentCheckpoint();

        if (curCP == null)
        {
            return false;
        }
        else
        {
            return curCP == map.getLastCheckpoint();
        }
    }

    public void setCheckpointReached(Checkpoint reached)
    {
        // Only the expected next checkpoint counts, so touching an earlier one again or skipping
        // ahead changes nothing.
        if (nextCheckpoint != null && reached == nextCheckpoint)
        {
            currentCheckpoint = reached;
            nextCheckpoint = map.getNextCheckpoint(currentCheckpoint);

            raceInfo.CheckpointReached(reached, this);
            
            // The sound plays only for the object tagged Player, and not for the start or the
            // final checkpoint.
            if (reached != firstCheckpoint && nextCheckpoint != null && transform.tag == "Player")
            {
                AudioManager.Play("Checkpoint_Reached");
            }

            if (nextCheckpoint == null)
            {
                ReachGoal(false);
            }
        }
    }

    public bool Surrendered { get; private set; } = false;

    /// <summary>
    /// Without a PlayerMovement on this object nothing happens beyond setting Surrendered. With no
    /// map yet the call is queued, and resetLevel replays it as a surrender.
    /// </summary>
    public void ReachGoal(bool surrender)
    {
        if (surrender)
        {
            Surrendered = true;
        }
        if (player != null)
        {
            if(map == null)
            {
                queuedToSurrender = true;
                return;
            }

            currentCheckpoint = map.getLastCheckpoint();

            nextCheckpoint = null;

            GoalReached?.Invoke(player.SplitscreenID);

            goalMessage = new GoalMessage(player.SplitscreenID, surrender, network, statsCollector);

            Rigidbody rig = GetComponent<Rigidbody>();
            if (rig)
            {
                // Freezes every position and rotation axis so the finished player stays where it
                // finished.
                rig.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
    }

    public void resetLevel()
    {
        if (map != null)
        {
            Surrendered = false;
            firstCheckpoint = map.getFirstCheckpoint();
            currentCheckpoint = firstCheckpoint;
            nextCheckpoint = map.getNextCheckpoint(currentCheckpoint);

            if (queuedToSurrender)
            {
                queuedToSurrender = false;
                ReachGoal(true);
            }
        }
    }

    private Network network;
    private PlayerStatsCollector statsCollector;
    private RaceInfo raceInfo;
    private PlayerMovement player;
    private GoalMessage goalMessage;
    private bool queuedToSurrender = false;

    private void Start()
    {
        // The map is taken from MapsManager only if none was assigned before Start.
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        player = GetComponent<PlayerMovement>();
        statsCollector = FindObjectOfType<PlayerStatsCollector>();
        raceInfo = FindObjectOfType<RaceInfo>();

        if (map == null)
        {
            MapsManager mapsManager = FindObjectOfType<MapsManager>();
            if (mapsManager != null)
            {
                Map = mapsManager.Map;
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Anyone not at the goal when the game ends is finished as a surrender.
        if(newState == GameState.POST_GAME && !inGoal())
        {
            ReachGoal(true);
        }

        if(newState == GameState.LOBBY)
        {
            resetLevel();
            goalMessage = null;
        }

        if (newState == GameState.PRE_GAME)
        {
            MapsManager mapsManager = FindObjectOfType<MapsManager>();
            Map = mapsManager.Map;
        }
    }

    private void Update()
    {
        if(goalMessage != null)
        {
            // GoalMessage.Update returning true means the message is done, and it is dropped.
            if(goalMessage.Update())
            {
                goalMessage = null;
            }
        }
    }

    /// <summary>
    /// Sets only the current checkpoint; nextCheckpoint keeps its old value, so
    /// setCheckpointReached still waits for that checkpoint.
    /// </summary>
    public void HardSetCurrentCheckpoint(Checkpoint checkpoint)
    {
        currentCheckpoint = checkpoint;
    }
}
