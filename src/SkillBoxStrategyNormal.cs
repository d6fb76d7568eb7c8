/*
 * A skill box strategy that always grants skill 1 and drops a single box at the current furthest
 * checkpoint when the race stalls. While in GAME and before anyone reaches the goal, Update
 * compares the seconds stuck against a threshold that shortens with each new stuck checkpoint. At
 * the same checkpoint, it repeats the drop every RedropIntervalSeconds. PRE_GAME resets the
 * counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillBoxStrategyNormal : ISkillBoxStrategy
{
    public event SkillBoxPlacement requestBoxPlacements;
    private Network network;
    private RaceInfo raceInfo;
    private int stuckTimes;
    /// <summary>
    /// Thresholds per stuck event: 6 minutes for the first, 2 minutes for the second and 90 seconds
    /// for every later one, because the last entry is reused.
    /// </summary>
    public float[] SecondsStuckForTrigger { get; set; } = new float[] { 6*60f, 2*60f, 1.5f*60f };
    public float RedropIntervalSeconds { get; set; } = 0.5f*60f;

    private Checkpoint stuckCP;
    private float secondsSinceLastDrop;

    public SkillBoxStrategyNormal()
    {
        network = UnityEngine.Object.FindObjectOfType<Network>();
        network.GameStateChange += gameStateChange;
        raceInfo = UnityEngine.Object.FindObjectOfType<RaceInfo>();
    }
    public byte chooseSkill(PlayerMovement playerMovement, SkillBox box)
    {
        return 1;
    }

    private void gameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME)
        {
            stuckTimes = 0;
            stuckCP = null;
            secondsSinceLastDrop = 0;
        }
    }

    public void Update()
    {
        if (network.State == GameState.GAME && raceInfo.GetPlayersReachedGoal() == 0)
        {
            if (stuckTimes > 0)
                secondsSinceLastDrop += Time.deltaTime;
            float stuckTimeThreshold;
            if (stuckTimes < SecondsStuckForTrigger.Length)
                stuckTimeThreshold = SecondsStuckForTrigger[stuckTimes];
            else
                stuckTimeThreshold = SecondsStuckForTrigger[SecondsStuckForTrigger.Length - 1];
            if (raceInfo.GetSecondsStuckOnCheckpoint() > stuckTimeThreshold)
            {
                // A new stuck checkpoint counts as a fresh event and drops a box at once; staying
                // stuck on the same checkpoint only drops again after 30 seconds.
                if (stuckCP == null || stuckCP != raceInfo.GetCurrentMaxCheckpoint())
                {
                    stuckCP = raceInfo.GetCurrentMaxCheckpoint();
                    stuckTimes++;
                    request();
                }
                else
                {
                    if (secondsSinceLastDrop > RedropIntervalSeconds)
                        request();
                }
            }
                
        }
    }

    private void request()
    {
        List<Vector3> positions = new List<Vector3>();
        Checkpoint cp = raceInfo.GetCurrentMaxCheckpoint();
        positions.Add(cp.GetSkillBoxSpawnPos(0,1));
        requestBoxPlacements?.Invoke(positions);
        secondsSinceLastDrop = 0;
    }
}
