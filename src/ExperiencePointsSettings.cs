/*
 * Holds inspector-tuned experience values and computes the per-round award from the player count
 * of the Network found in Start.
 */
using UnityEngine;

public class ExperiencePointsSettings : MonoBehaviour
{
	public int experiencePointsPerRound = 40;
	public float experiencePointsPerPlayer = 1.25f;

	public int experiencePointsPerBuiltObstacle = 3;

    public int obstacleExpPointsPerBuild = 1;

    private Network network;

    void Start()
    {
		network = GameObject.FindObjectOfType<Network>();
    }

    void Update()
    {
        
    }

    public int GetExperiencePointsPerRound()
	{
		// The per-player part is truncated, so 4 players give 40 + (int)5.0 = 45, and 3 players
		// give 40 + (int)3.75 = 43.
		return experiencePointsPerRound + (int)(network.Players.Length * experiencePointsPerPlayer);
	}
}
