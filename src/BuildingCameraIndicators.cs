/*
 * Shows where other players' building cameras are. SetCameraPositions filters the incoming
 * positions and rotations, keeps one indicator object per remaining player, and stores target
 * poses that Update eases toward each frame. In team games only teammates are kept, and players
 * sharing this machine in splitscreen are dropped. Indicators are hidden whenever the game state
 * leaves BUILDING. instIndicators, destinations and destinationsRotation are always the same
 * length and share indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingCameraIndicators : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabIndicator;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float lerpSpeed = 0.04f;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform mainCamera;

    private Network network;
    private SplitscreenManager splitscreenManager;

    private List<GameObject> instIndicators = new List<GameObject>();
    private List<Vector3> destinations = new List<Vector3>();
    private List<Vector3> destinationsRotation = new List<Vector3>();

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.BuildingCameraIndicators = this;
        network.GameStateChange += Network_GameStateChange;
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // This only toggles indicators that exist at the moment of the change. Ones spawned later
        // by SetCameraPositions start active.
        bool newActiveState = newState == GameState.BUILDING;

        for (int i = 0; i < instIndicators.Count; i++)
        {
            instIndicators[i].SetActive(newActiveState);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        for (int i = 0; i < instIndicators.Count; i++)
        {
            instIndicators[i].transform.position = Vector3.Lerp(instIndicators[i].transform.position, destinations[i], lerpSpeed);
            instIndicators[i].transform.rotation = Quaternion.Lerp(instIndicators[i].transform.rotation, Quaternion.Euler(destinationsRotation[i]), lerpSpeed);
        }
    }

    /// <summary>
    /// The three arrays are read at the same index, so they must be equally long. With one team
    /// every entry is kept. With more teams only players on the local player's team are kept, and
    /// unknown players are skipped. Nothing is kept when the team count is below one or the local
    /// player is unknown, which removes every indicator below.
    /// </summary>
    public void SetCameraPositions(byte[] playerIDs, Vector3[] cameraPositions, Vector3[] cameraRotations)
    {
        List<byte> playerIDsUsed = new List<byte>();
        List<Vector3> cameraPositionsUsed = new List<Vector3>();
        List<Vector3> cameraRotationsUsed = new List<Vector3>();

        if (ServerInfo.AmountOfTeams == 1)
        {
            playerIDsUsed.AddRange(playerIDs);
            cameraPositionsUsed.AddRange(cameraPositions);
            cameraRotationsUsed.AddRange(cameraRotations);
        }
        else if (ServerInfo.AmountOfTeams > 1)
        {
            PlayerInfo selfPI = network.GetPlayer(Network.OwnID);
            if (selfPI != null)
            {
                byte selfTeam = selfPI.team;
                for (int i = 0; i < playerIDs.Length; i++)
                {
                    PlayerInfo otherPI = network.GetPlayer(playerIDs[i]);
                    if (otherPI != null)
                    {
                        if (otherPI.team == selfTeam)
                        {
                            playerIDsUsed.Add(playerIDs[i]);
                            cameraPositionsUsed.Add(cameraPositions[i]);
                            cameraRotationsUsed.Add(cameraRotations[i]);
                        }
                    }
                }
            }
        }

        // Removes the first entry matching each splitscreen ID, so players on this screen get no
        // indicator for their own camera.
        for (int u = 0; u < splitscreenManager.SplitscreenIDs.Length; u++)
        {
            for (int i = 0; i < playerIDsUsed.Count; i++)
            {
                if (splitscreenManager.SplitscreenIDs[u] == playerIDsUsed[i]) 
                {
                    playerIDsUsed.RemoveAt(i);
                    cameraPositionsUsed.RemoveAt(i);
                    cameraRotationsUsed.RemoveAt(i);
                    break;
                }
            }
        }

        playerIDs = playerIDsUsed.ToArray();
        cameraPositions = cameraPositionsUsed.ToArray();
        cameraRotations = cameraRotationsUsed.ToArray();

        // expand indicator list if necessary
        for (int i = instIndicators.Count; i < playerIDs.Length; i++)
        {
            GameObject go = Instantiate(prefabIndicator, transform);
            go.GetComponent<BuildingCameraIndicatorElement>().MainCameraTransform = mainCamera;
            go.GetComponent<BuildingCameraIndicatorElement>().PlayerID = playerIDs[i];
            instIndicators.Add(go);
            destinations.Add(Vector3.zero);
            destinationsRotation.Add(Vector3.zero);
        }

        // shorten indicator list if necessary
        for (int i = playerIDs.Length; i < instIndicators.Count; i--, i++)
        {
            Destroy(instIndicators[i]);
            instIndicators.RemoveAt(i);
            destinations.RemoveAt(i);
            destinationsRotation.RemoveAt(i);
        }

        // update destinations
        for (int i = 0; i < instIndicators.Count; i++)
        {
            destinations[i] = cameraPositions[i];
            destinationsRotation[i] = cameraRotations[i];
            // Indicators are reused by list position, so one may switch to a different player;
            // setting PlayerID then reapplies name and skin.
            instIndicators[i].GetComponent<BuildingCameraIndicatorElement>().PlayerID = playerIDs[i];
        }
    }

}
