/*
 * Each time the game enters PODEST, hides the current map's goal, spawns the podium prefab at the
 * map's podest spawn position and rotation, and puts every CameraMovement into podium mode. Start
 * subscribes to the state changes and finds the map manager.
 */
using UnityEngine;

public class PodestSpawner : MonoBehaviour
{
    #region Inspector Fields
    [Header("Prefabs")]
    [SerializeField]
    private GameObject podestPrefab;
    #endregion

    private Network network;
    private MapsManager mapsManager;

    private void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
        mapsManager = FindObjectOfType<MapsManager>();
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if(newState == GameState.PODEST)
        {
            // Cameras are collected before the podium is spawned, so any camera inside the new
            // podium prefab is not switched.
            CameraMovement[] cams = FindObjectsOfType<CameraMovement>();
            Debug.Log("Showing podest");
            mapsManager.Map.IsGoalVisible = false;
            GameObject newPodest = Instantiate(podestPrefab);
            newPodest.transform.position = mapsManager.Map.PodestSpawn.position;
            newPodest.transform.rotation = mapsManager.Map.PodestSpawn.rotation;

            for(int i = 0; i < cams.Length; i++)
            {
                cams[i].Mode = CameraMode.PODEST;
            }
        }
    }

    private void Update()
    {
        
    }
}
