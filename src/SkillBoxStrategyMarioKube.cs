/*
 * A skill box strategy that grants a random skill from 0 to 2 and, while a map is loaded, requests
 * boxes at every inner checkpoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBoxStrategyMarioKube : ISkillBoxStrategy
{
    public event SkillBoxPlacement requestBoxPlacements;
    private MapsManager mapsManager;

    /// <summary>
    /// The first request comes 2 seconds after a map is present and later ones every 10 seconds;
    /// the manager skips positions that already hold a box.
    /// </summary>
    private float updateCounter = 2;
    public const float updateInterval = 10;
    public const int boxesPerCP = 4;

    public SkillBoxStrategyMarioKube()
    {
        mapsManager = GameObject.FindObjectOfType<MapsManager>();
    }
    public byte chooseSkill(PlayerMovement playerMovement, SkillBox box)
    {
        return (byte)UnityEngine.Random.Range(0, 3);
    }

    public void Update()
    {
        if (mapsManager != null && mapsManager.Map != null)
        {
            updateCounter -= Time.deltaTime;
            if (updateCounter <= 0)
            {
                updateCounter = updateInterval;
                request();
            }
        }
    }

    private void request()
    {
        List<Vector3> positions = new List<Vector3>();
        Checkpoint[] checkpoints = mapsManager.Map.Checkpoints;
        // Starting at 1 and stopping before the last index skips the first and last checkpoints;
        // with 6 checkpoints, 4 of them get 4 boxes each, giving 16 positions.
        for (int i = 1; i < checkpoints.Length - 1; i++)
        {
            for (int j = 0; j < boxesPerCP; j++)
                positions.Add(checkpoints[i].GetSkillBoxSpawnPos(j, boxesPerCP));
        }
        requestBoxPlacements?.Invoke(positions);
    }
}
