/*
 * Plays a radio clip in step with SyncCounter. When the network state changes to
 * TRANSITION_TO_START, a clip is chosen from a hash of the day of year, round and map, and it is
 * stopped when the state becomes NONE. If the clip is not playing, it starts inside a window early
 * in each songSyncedLen period, but only during GAME, PRE_GAME or TRANSITION_TO_START.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class ObstacleRadio : Obstacle
{
    [SerializeField] AudioClip[] radioClips;

    [Header("Settings")]
    [SerializeField] float songSyncedLen = 41f;

    [Space]
    [Header("References")]
    [SerializeField] AudioSource audioSource;

    GameState oldNetworkState = GameState.NONE;
    float oldSyncCounter = 1000f;

    protected void Start()
    {
        base.Start();
    }

    protected void Update()
    {
        base.Update();

        if (network != null)
        {
            if (network.State != oldNetworkState)
            {
                if (network.State == GameState.TRANSITION_TO_START)
                {
                    int rand = ObstacleHammer.getRand(DateTime.Now.DayOfYear + ServerInfo.CurrentRound + ServerInfo.CurrentMap);
                    // The sign is dropped so the modulo gives a valid index. Example: -7 becomes
                    // 7, and with 3 clips 7 % 3 = 1.
                    if (rand < 0)
                    {
                        rand = -rand;
                    }
                    rand = rand % radioClips.Length;
                    audioSource.clip = radioClips[rand];
               }
                else if (network.State == GameState.NONE)
                {
                    audioSource.Stop();
                }
                // Stored so clip choice and stopping happen once per state change, not every
                // frame.
                oldNetworkState = network.State;
            }

            var sncCount = SyncCounter % songSyncedLen;

            // Example with length 41: a counter of 86 gives 86 % 41 = 4, which is inside the
            // window, so a stopped clip starts. The window is 2 seconds wide, so a frame falls
            // inside it.
            if (sncCount >= 4f && sncCount <= 6f && !audioSource.isPlaying)
            {
                if (network == null || network.State == GameState.GAME || network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START)
                {
                    Debug.Log("Restart radio");
                    audioSource.Play();
                }
            }

            oldSyncCounter = sncCount;
        }
    }
}
