/*
 * Builds the local splitscreen session in Awake. The scene's own player and camera become slot 0,
 * prefabs are instantiated for each further slot, and the cameras' viewports are split to match.
 * Four lists (players, GUIs, cameras, camera movements) are filled side by side, so one index
 * selects one player's set across all of them. Lookups by network ID search the players for a
 * matching SplitscreenID and reuse that index in the other lists. IDs arrive later through
 * SetSplitscreenPlayerID, which fills slots strictly in order, one per call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SplitscreenManager : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject playerPrefab;
    [SerializeField]
    private GameObject playerCameraPrefab;
    [Space]
    [Header("References")]
    [SerializeField]
    private Transform mapSplineFollower;
    [SerializeField]
    private Transform mapSplineFollowerLookat;
    [SerializeField]
    private PlayerMovement firstPlayer;
    [SerializeField]
    private Camera firstPlayerCamera;

    /// <summary>
    /// Index-aligned with playerGUIs, instCameras and instCameraMovements; slot i in each list
    /// belongs to the same player.
    /// </summary>
    private List<PlayerMovement> instPlayers = new List<PlayerMovement>();
    private List<GUIIngame> playerGUIs = new List<GUIIngame>();
    private List<Camera> instCameras = new List<Camera>();
    private List<CameraMovement> instCameraMovements = new List<CameraMovement>();

    private Network network;

    /// <summary>
    /// Next slot that SetSplitscreenPlayerID will assign; it starts at 0 and advances once per
    /// call.
    /// </summary>
    private int setIdIndex = 0;

    /// <summary>
    /// Static, so a value set elsewhere is still there when Awake reads it; Awake raises values
    /// below 1 to 1.
    /// </summary>
    public static int AmountOfSplitscreenPlayers
    {
        get;
        set;
    } = 1;

    /// <summary>
    /// Network ID for each slot, filled by SetSplitscreenPlayerID in slot order.
    /// </summary>
    public byte[] SplitscreenIDs
    {
        get;
        set;
    }

    private void Awake()
    {
        network = FindObjectOfType<Network>();
        // Hands the network object a reference to this manager.
        network.SplitscreenManager = this;

        if (AmountOfSplitscreenPlayers < 1) AmountOfSplitscreenPlayers = 1;

        SplitscreenIDs = new byte[AmountOfSplitscreenPlayers];

        for (int i = 0; i < AmountOfSplitscreenPlayers; i++)
        {
            GameObject instantiatedPlayer = null;
            GameObject instantiatedPlayerCamera = null;

            // Slot 0 reuses the player and camera already in the scene instead of instantiating
            // new ones.
            if (i == 0)
            {
                instPlayers.Add(firstPlayer);

                instCameras.Add(firstPlayerCamera);
                instCameraMovements.Add(firstPlayerCamera.GetComponentInChildren<CameraMovement>());
                // The camera's grandparent is treated as the rig root, and the GUI and raycaster
                // are searched for beneath it.
                instantiatedPlayerCamera = firstPlayerCamera.transform.parent.parent.gameObject;
                playerGUIs.Add(instantiatedPlayerCamera.GetComponentInChildren<GUIIngame>());

                firstPlayer.Skin = (int)FileManager.GetValue("selected-skin", 0);
                firstPlayer.Horn = (int)FileManager.GetValue("selected-horn", 0);

                // Reaching the goal notifies this player's own raycaster, not a shared one.
                firstPlayer.GetComponent<PlayerCheckpointManager>().GoalReached += instantiatedPlayerCamera.GetComponentInChildren<ElvizoMenuRaycaster>().GoalEvent;
            }
            else
            {
                instantiatedPlayer = Instantiate(playerPrefab);
                instantiatedPlayerCamera = Instantiate(playerCameraPrefab);
                // Moves the new rig to x = 150 * i, which keeps the rigs apart in the world.
                instantiatedPlayerCamera.GetComponent<SplitscreenCameraOffset>().SplitscreenOffsetIndex = i;

                PlayerMovement pm = instantiatedPlayer.GetComponent<PlayerMovement>();
                PlayerCheckpointManager pc = instantiatedPlayer.GetComponent<PlayerCheckpointManager>();

                CameraMovement cm = instantiatedPlayerCamera.GetComponentInChildren<CameraMovement>();

                // Links the camera to the player and the player to the camera; slot 0 skips this
                // step.
                cm.ReferencePlayerTransform = instantiatedPlayer.transform;
                pm.CameraMovement = cm;
                pc.GoalReached += instantiatedPlayerCamera.GetComponentInChildren<ElvizoMenuRaycaster>().GoalEvent;

                // Every slot gets the same saved skin and horn, read from the same keys with a
                // default of 0.
                pm.Skin = (int)FileManager.GetValue("selected-skin", 0);
                pm.Horn = (int)FileManager.GetValue("selected-horn", 0);

                cm.ReferenceFollowMapSpline = mapSplineFollower;
                cm.ReferenceFollowMapSplineLookat = mapSplineFollowerLookat;

                instPlayers.Add(pm);
                playerGUIs.Add(instantiatedPlayerCamera.GetComponentInChildren<GUIIngame>());

                // Only a child camera named exactly "Main Camera" is recorded. Its camera movement
                // is added in the same step so the two lists stay aligned. If no child matches,
                // neither list grows for this slot.
                var cams = instantiatedPlayerCamera.GetComponentsInChildren<Camera>();
                for (int j = 0; j < cams.Length; j++)
                {
                    if (cams[j].transform.name == "Main Camera")
                    {
                        instCameras.Add(cams[j]);
                        instCameraMovements.Add(cm);
                        break;
                    }
                }
            }

            // Runs after the lists for slot i are filled, because it reads instCameras[i] and
            // instCameraMovements[i].
            SetSplitscreenPlayerIndex(i);
        }

        // Viewport rects are normalised with the origin at the bottom left. Two players split left
        // and right. Three use the bottom-left, top-left and top-right quarters, leaving the
        // bottom right empty. Four fill all quarters. Any other count keeps the cameras' existing
        // rects.
        if (AmountOfSplitscreenPlayers == 2)
        {
            instCameras[0].rect = new Rect(0f, 0f, 0.5f, 1f);
            instCameras[1].rect = new Rect(0.5f, 0f, 0.5f, 1f);
        }
        else if (AmountOfSplitscreenPlayers == 3)
        {
            instCameras[0].rect = new Rect(0f, 0f, 0.5f, 0.5f);
            instCameras[1].rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
            instCameras[2].rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
        }
        else if (AmountOfSplitscreenPlayers == 4)
        {
            instCameras[0].rect = new Rect(0f, 0f, 0.5f, 0.5f);
            instCameras[1].rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
            instCameras[2].rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
            instCameras[3].rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns null instead of throwing for an index outside 0..PlayersCount-1.
    /// </summary>
    public PlayerMovement GetPlayerByIndex(int index)
    {
        if (index >= 0 && index < instPlayers.Count)
        {
            return instPlayers[index];
        }
        return null;
    }

    public int PlayersCount
    {
        get
        {
            return instPlayers.Count;
        }
    }

    /// <summary>
    /// Linear search by network ID; returns -1 when no local player carries it, and the getters
    /// below turn that into null.
    /// </summary>
    public int GetIndexFromID(byte playerID)
    {
        for (int i = 0; i < instPlayers.Count; i++)
        {
            if (instPlayers[i].SplitscreenID == playerID) return i;
        }
        return -1;
    }

    public PlayerMovement GetPlayer(byte playerID)
    {
        int index = GetIndexFromID(playerID);
        if (index >= 0)
        {
            return instPlayers[index];
        }
        return null;
    }

    public GUIIngame GetPlayerGUI(byte playerID)
    {
        int index = GetIndexFromID(playerID);
        if (index >= 0)
        {
            return playerGUIs[index];
        }
        return null;
    }

    public CameraMovement GetCameraMovementByIndex(int index)
    {
        if (index >= 0 && index < instCameraMovements.Count)
        {
            return instCameraMovements[index];
        }
        return null;
    }

    public CameraMovement GetCameraMovement(byte playerID)
    {
        int index = GetIndexFromID(playerID);
        if (index >= 0)
        {
            return instCameraMovements[index];
        }
        return null;
    }

    /// <summary>
    /// Climbs from the slot's camera to its topmost parent, then hands the slot index to the player
    /// and to every per-player component found beneath that root.
    /// </summary>
    private void SetSplitscreenPlayerIndex(int idx)
    {
        Transform fPCamTransform = instCameras[idx].transform;
        while (fPCamTransform.parent != null)
        {
            fPCamTransform = fPCamTransform.parent;
        }

        instPlayers[idx].SplitscreenPlayerIndex = idx;
        instPlayers[idx].GetComponent<EmoteHandler>().SplitscreenPlayerIndex = idx;

        instCameraMovements[idx].SplitscreenPlayerIndex = idx;
        fPCamTransform.GetComponentInChildren<GamepadCursor>().ControllerIndex = idx;
        fPCamTransform.GetComponentInChildren<BuildingCamera>().SplitscreenPlayerIndex = idx;
        fPCamTransform.GetComponentInChildren<GUIEscapeMenu>().SplitscreenPlayerIndex = idx;

        fPCamTransform.GetComponentInChildren<GUIIngame>().InitPlayerIndex(idx, instPlayers[idx]);
    }

    /// <summary>
    /// Assigns a network ID to the next unassigned slot: the first call sets slot 0, the second
    /// slot 1, and so on, so calls must come in slot order. The ID also selects the player info
    /// from the network and is pushed to every UI and gameplay component under that slot's camera
    /// rig.
    /// </summary>
    public void SetSplitscreenPlayerID(byte id)
    {
        Transform fPCamTransform = instCameras[setIdIndex].transform;
        while (fPCamTransform.parent != null)
        {
            fPCamTransform = fPCamTransform.parent;
        }
        instPlayers[setIdIndex].SplitscreenID = id;
        instPlayers[setIdIndex].GetComponent<PlayerBase>().PlayerID = id;
        instPlayers[setIdIndex].GetComponent<PlayerBase>().Info = network.GetPlayer(id);
        SplitscreenIDs[setIdIndex] = id;

        fPCamTransform.GetComponentInChildren<GUIPlayerlist>().OverrideSplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<BuildingCamera>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<GUIIngame>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<TeamsVote>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<RaceResult>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<RaceLeaderboard>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<CreditsManager>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<ObstaclePlacer>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<MapVoteManager>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<GUIPlayerSpeedText>().SplitscreenPlayerID = id;
        fPCamTransform.GetComponentInChildren<KillEventsManager>().SplitscreenPlayerID = id;
        setIdIndex++;
    }
}
