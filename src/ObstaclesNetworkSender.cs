/*
 * Publishes this player's built obstacles and requests the full obstacle list. While the state is
 * ALL_READY, every sendRate seconds it sends BuildingManager's obstacles under the own ID and an
 * empty array under each other splitscreen ID. After a change away from NONE, it repeats a request
 * for all obstacles once per second until ObstaclesNetworkReceiver reports having them. Entering
 * ALL_READY also adds experience and, if Steam is initialized, raises a placed-obstacles stat by
 * the built count.
 */
using UnityEngine;

public class ObstaclesNetworkSender : MonoBehaviour
{

    [Space]
    [Header("References")]
    [SerializeField] private BuildingManager buildingManager;
    [SerializeField] private ObstaclesNetworkReceiver obstaclesNetworkReceiver;


    [Header("Settings")]
    [SerializeField] private float sendRate = 0.3f;

    [Space]
    [Header("Debug Settings")]
    [SerializeField] private int multipleObstacles = 1;

    SplitscreenManager splitscreenManager;

    float sendCounter = 0;

    Network network;

    bool requestingAllObstacles = false;
    float requestingAllObstaclesCounter = 0f;

    GameState oldState = GameState.NONE;

    ExperiencePointsSettings experiencePointsSettings;

    void Start()
    {
        experiencePointsSettings = FindObjectOfType<ExperiencePointsSettings>();

        splitscreenManager = FindObjectOfType<SplitscreenManager>();

        network = FindObjectOfType<Network>();

        network.GameStateChange += Network_GameStateChange;
    }

    void Update()
    {
        if (oldState != network.State)
        {
            oldState = network.State;
        }

        if (network.State == GameState.ALL_READY)
        {
            sendCounter += Time.deltaTime;

            if (sendCounter >= sendRate)
            {
                sendCounter = 0f;

                for (int i = 0; i < splitscreenManager.SplitscreenIDs.Length; i++)
                {
                    // Only the own ID carries real obstacles; every other splitscreen ID is sent
                    // an empty array.
                    if (splitscreenManager.SplitscreenIDs[i] == Network.OwnID)
                    {
                        network.SendBuiltObstacles(Network.OwnID, buildingManager.BuiltObstacles);
                    }
                    else
                    {
                        network.SendBuiltObstacles(splitscreenManager.SplitscreenIDs[i], new Obstacle[0]);
                    }
                }

                ElvizoConsole.Write("Sending own obstacles. Amount: " + buildingManager.BuiltObstacles.Length.ToString() + ", SplitScreenIDs: " + splitscreenManager.SplitscreenIDs.Length.ToString());
                Debug.Log("Sending own obstacles");
            }
        }

        if (network.State != GameState.NONE)
        {
            if (requestingAllObstacles)
            {
                requestingAllObstaclesCounter += Time.deltaTime;

                // Checks once per second. The request repeats while the receiver lacks the full
                // list and stops at the first check after it has it.
                if (requestingAllObstaclesCounter >= 1f && !obstaclesNetworkReceiver.HasReceivedAllObstacles)
                {
                    requestingAllObstaclesCounter = 0f;
                    network.SendRequestAllObstacles(Network.OwnID);
                }else if(requestingAllObstaclesCounter >= 1f && obstaclesNetworkReceiver.HasReceivedAllObstacles)
                {
                    requestingAllObstacles = false;
                    requestingAllObstaclesCounter = 0f;
                }
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Leaving NONE starts the request loop in Update.
        if(oldState == GameState.NONE && newState != GameState.NONE)
        {
            requestingAllObstacles = true;
        }
        if(newState == GameState.ALL_READY)
        {
            // Example: 4 built obstacles at 10 points each add 40 experience.
            Inventory.Experience += buildingManager.BuiltObstacles.Length * experiencePointsSettings.experiencePointsPerBuiltObstacle;

            if (SteamManager.Initialized)
            {
                int currentObstacles;
                // Reading the Steam stat, adding to it and writing it back accumulates the total
                // across rounds.
                Steamworks.SteamUserStats.GetStat("stat_placed_obstacles", out currentObstacles);

                currentObstacles += buildingManager.BuiltObstacles.Length;

                Steamworks.SteamUserStats.SetStat("stat_placed_obstacles", currentObstacles);
            }
        }
    }
}
