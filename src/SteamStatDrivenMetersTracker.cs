/*
 * Measures how far this object travels during a round and adds it to the Steam stat
 * stat_driven_meters when the round ends. Distance is sampled about once a second as the straight
 * line between samples, so turns within a second count as shorter than driven.
 */
using Steamworks;
using UnityEngine;

public class SteamStatDrivenMetersTracker : MonoBehaviour
{
    private Network network;

    private Vector3 oldPosition = Vector3.zero;
    private float checkPosCounter;
    private float metersThisRound;

    private void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Entering GAME resets the tally and the reference point. Entering POST_GAME adds the
        // whole meters to the stat, so 12.9 adds 12.
        if (newState == GameState.GAME)
        {
            metersThisRound = 0;
            oldPosition = transform.position;
        }
        else if (newState == GameState.POST_GAME)
        {
            if (SteamManager.Initialized)
            {
                SteamUserStats.GetStat("stat_driven_meters", out int m);
                m += (int)metersThisRound;
                SteamUserStats.SetStat("stat_driven_meters", m);
            }
        }
    }

    private void Update()
    {
        if (network.State == GameState.GAME)
        {
            checkPosCounter += Time.deltaTime;
            if (checkPosCounter >= 1f)
            {
                // Resetting to 0 rather than subtracting 1 drops the leftover fraction, so samples
                // can be slightly more than a second apart.
                checkPosCounter = 0f;
                var newPos = transform.position;
                metersThisRound += Vector3.Distance(newPos, oldPosition);
                oldPosition = newPos;
            }
        }
    }
}
