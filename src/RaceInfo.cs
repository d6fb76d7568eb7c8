using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the furthest checkpoint reached by any non-surrendered racer, how long it has been held,
/// and how many racers reached the last checkpoint. The values are reset at PRE_GAME.
/// </summary>
public class RaceInfo : MonoBehaviour
{
    Network network;
    MapsManager mapsManager;
    PlayersManager playersManager;

    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += gameStateChange;

        mapsManager = FindObjectOfType<MapsManager>();

        playersManager = FindObjectOfType<PlayersManager>();
    }

    Checkpoint currentMaxCheckpoint;
    int currentMaxCheckpointIndex;
    float secondsOnCheckpoint;

    HashSet<PlayerCheckpointManager> racersInGoal = new HashSet<PlayerCheckpointManager>();
    void gameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME)
        {
            secondsOnCheckpoint = 0.0f;
            // The map must have at least one checkpoint when the game enters PRE_GAME.
            currentMaxCheckpoint = mapsManager.Map.Checkpoints[0];
            currentMaxCheckpointIndex = 0;
            racersInGoal.Clear();
        }
    }

    public void CheckpointReached(Checkpoint cp, PlayerCheckpointManager pcm)
    {
        // A repeat of the current furthest checkpoint, or a surrendered racer, moves no maximum.
        // The search starts after the current index, so checkpoints behind it are ignored.
        if(cp != currentMaxCheckpoint && !pcm.Surrendered)
        {
            for (int i = currentMaxCheckpointIndex + 1; i < mapsManager.Map.Checkpoints.Length; i++)
            {
                if(mapsManager.Map.Checkpoints[i] == cp)
                {
                    currentMaxCheckpointIndex = i;
                    currentMaxCheckpoint = cp;
                    secondsOnCheckpoint = 0.0f;
                }
            }
        }
        // Each racer at the last checkpoint counts once, whether it moved the maximum there or
        // reached it after another racer did.
        if(cp == currentMaxCheckpoint && !pcm.Surrendered
            && currentMaxCheckpointIndex == mapsManager.Map.Checkpoints.Length - 1)
        {
            racersInGoal.Add(pcm);
        }
    }
    void Update()
    {
        secondsOnCheckpoint += Time.deltaTime;
    }

    public Checkpoint GetCurrentMaxCheckpoint()
    {
        return currentMaxCheckpoint;
    }
    public float GetSecondsStuckOnCheckpoint()
    {
        return secondsOnCheckpoint;
    }

    public int GetPlayersReachedGoal()
    {
        return racersInGoal.Count;
    }
}
