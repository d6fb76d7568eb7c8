/*
 * Builds and maintains the in-game player list. Once a second it keeps one row for each entry in
 * network.Players, removes rows for players who left, orders rows by points and updates the host
 * panels. It slides in or out with the game state and tells GUIPlayerCubePreviews whether the
 * lobby is visible. Ready clicks are forwarded to GUIIngame. In round 1 it shows the upgrade
 * panel, and after ALL_READY with two or more teams it spawns a preview of the local player's
 * team. Points and ready states arrive through SetPlayerRacePoints and SetPlayerReady.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIPlayerlist : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject playerElement;

    [SerializeField]
    private GameObject[] selectedTeamsPrefabs;

    [Space]
    [Header("References")]
    [SerializeField]
    private ElvizoMenuScrollview scrollView;
    [SerializeField]
    private Transform positionVisible;
    [SerializeField]
    private Transform positionInvisible;
    [SerializeField]
    private Transform positionLeftVisible;
    [SerializeField]
    private Transform positionLeftInvisible;
    [SerializeField]
    private ElvizoAnim selfAnim;
    [SerializeField]
    private ElvizoAnim selfAnimLeftSide;
    [SerializeField]
    private GUIIngame guiIngame;
    [SerializeField]
    private TextMeshPro textMeshTitleCurrentRound;
    [SerializeField]
    private Transform playerSpawnBox;
    [SerializeField]
    private ElvizoAnim upgradeObstaclesPanel;
    [SerializeField]
    private Transform ownTeamSelectionSpawn;
    [SerializeField]
    private Transform[] toMakeInvisibleInTutorial;
    [SerializeField]
    private GameObject obstacleShopUpgradeAvailable;
    [SerializeField]
    private GameObject isHostPanel;
    [SerializeField]
    private GameObject isNotHostPanel;
    [SerializeField]
    private ElvizoAnim hostPanelAnim;
    [SerializeField]
    private Transform hostPanelPosVis;
    [SerializeField]
    private Transform hostPanelPosInvis;
    [SerializeField]
    private HostSettings hostSettings;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float elementsYSpacing;

    /// <summary>
    /// One row per displayed player, matched to network.Players by PlayerID in refreshPlayerlist.
    /// </summary>
    private List<GUIPlayerlistElement> instElements = new List<GUIPlayerlistElement>();
    private float sendSelfInfoCounter;
    private float checkCounter;
    private GameState oldState;
    private Network network;
    private int oldAmountOfTeams = -1;
    /// <summary>
    /// Set on entering ALL_READY in round 1 with at least two teams; Update spawns the team preview
    /// when the one-second counter runs out.
    /// </summary>
    private bool waitingForTeamDistribution = false;
    private float waitingForTeamDistributionCounter;
    /// <summary>
    /// Set by MakeEverythingInvisibleTutorial so that rows created later are hidden too.
    /// </summary>
    private bool everythingInvisible = false;

    private void Start()
    {
        isHostPanel.SetActive(true);
        isNotHostPanel.SetActive(false);
        // Resets the static team count, so the team preview cannot trigger until it is set to 2 or
        // more.
        ServerInfo.AmountOfTeams = 0;
        obstacleShopUpgradeAvailable.SetActive(false);

        network = FindObjectOfType<Network>();
        network.GUIPlayerlist.Add(this);


        hostPanelAnim.transform.localPosition = hostPanelPosInvis.localPosition;
        hostPanelAnim.LocalPosition = hostPanelPosInvis.localPosition;
        // Each list panel snaps to its hidden pose and then gets the visible pose as its animation
        // target, so it slides in at scene start; the host panel only snaps to hidden.
        selfAnim.transform.position = positionInvisible.position;
        selfAnim.Position = positionInvisible.position;
        selfAnim.Position = positionVisible.position;
        selfAnimLeftSide.transform.position = positionLeftInvisible.position;
        selfAnimLeftSide.Position = positionLeftInvisible.position;
        selfAnimLeftSide.Position = positionLeftVisible.position;
        // May still be null here, because GUIPlayerCubePreviews assigns this property in its own
        // Start.
        if (GUIPlayerCubePreviews)
        {
            GUIPlayerCubePreviews.IsLobbyVisible = true;
        }

        upgradeObstaclesPanel.LocalRotation = new Vector3(0, 175f, 0);
    }

    private void Update()
    {
        sendSelfInfoCounter += Time.deltaTime;
        checkCounter += Time.deltaTime;
        // Own info is sent every 3 s and the list is refreshed every 1 s. Resetting to zero drops
        // the overshoot, so with 0.4 s frames a refresh happens at 1.2 s, 2.4 s and so on.
        if (sendSelfInfoCounter >= 3f)
        {
            sendSelfInfoCounter = 0f;
            network.SendSelfInfo();
        }
        if (checkCounter >= 1f)
        {
            checkCounter = 0f;
            refreshPlayerlist();
            textMeshTitleCurrentRound.text = GenLanguage.Translate("Round ") + ServerInfo.CurrentRound.ToString() + "/" + ServerInfo.AmountRounds.ToString();
            // The upgrade panel faces the player only in round 1 while the player is not ready;
            // otherwise it is turned 175 degrees away. The badge shows whether any obstacle has a
            // new upgrade.
            if (ServerInfo.CurrentRound == 1 && !guiIngame.IsSelfReady)
            {
                upgradeObstaclesPanel.LocalRotation = new Vector3(0, 0, 0);
                obstacleShopUpgradeAvailable.SetActive(Inventory.HasAnyObstacleNewUpgradeAvailable);
            }
            else
            {
                upgradeObstaclesPanel.LocalRotation = new Vector3(0, 175f, 0);
            }
            int teams = ServerInfo.AmountOfTeams;
        }
        if (oldState != network.State)
        {
            // Only ROUNDTIME and ALL_READY keep the list on screen; every other state slides it
            // out and takes the cube previews off the UI layer.
            if (network.State != GameState.ROUNDTIME && network.State != GameState.ALL_READY)
            {
                if (GUIPlayerCubePreviews)
                {
                    GUIPlayerCubePreviews.IsLobbyVisible = false;
                }
                selfAnim.Position = positionInvisible.position;
                selfAnimLeftSide.Position = positionLeftInvisible.position;
            }
            else
            {
                if (GUIPlayerCubePreviews)
                {
                    GUIPlayerCubePreviews.IsLobbyVisible = true;
                }
                selfAnim.Position = positionVisible.position;
                selfAnimLeftSide.Position = positionLeftVisible.position;
                // Going from the points screen to a new round reopens building mode when allowed;
                // ButtonBuildClick still checks its own conditions.
                if (oldState == GameState.POINTS_SCREEN && network.State == GameState.ROUNDTIME)
                {
                    if (guiIngame.IsBuildingAllowed)
                    {
                        guiIngame.ButtonBuildClick();
                    }
                }
            }
            if (network.State == GameState.ALL_READY && ServerInfo.AmountOfTeams >= 2)
            {
                if (ServerInfo.CurrentRound == 1)
                {
                    waitingForTeamDistribution = true;
                    waitingForTeamDistributionCounter = 1f;
                }
            }
            oldState = network.State;
        }
        if (waitingForTeamDistribution)
        {
            waitingForTeamDistributionCounter -= Time.deltaTime;
            if (waitingForTeamDistributionCounter <= 0f)
            {
                waitingForTeamDistribution = false;
                // An override of -1 means none, so the network's own ID is used.
                byte ownPlayerID = OverrideSplitscreenPlayerID != -1 ? (byte)OverrideSplitscreenPlayerID : Network.OwnID;
                byte id = network.GetPlayer(ownPlayerID).team;
                // The team byte indexes selectedTeamsPrefabs directly, so there must be one prefab
                // for each team ID; every player on that team, the local one included, is added to
                // the preview.
                GameObject instTeamSelected = GameObject.Instantiate(selectedTeamsPrefabs[id], selfAnim.transform);
                instTeamSelected.transform.position = ownTeamSelectionSpawn.position;
                TeamSelectedPreview teamSelectedPreview = instTeamSelected.GetComponent<TeamSelectedPreview>();
                for (int i = 0; i < network.Players.Length; i++)
                {
                    if (network.Players[i].team == id)
                    {
                        teamSelectedPreview.AddPlayer(network.Players[i]);
                    }
                }
            }
        }
    }

    private void refreshPlayerlist() {
        // Starts with every displayed ID and removes each ID still in network.Players, so the IDs
        // left belong to players who left. Example: rows 1,2,3 and players 1,3 leave {2}.
        List<byte> toRemove = new List<byte>();
        for (int i = 0; i < instElements.Count; i++)
        {
            toRemove.Add(instElements[i].PlayerID);
        }
        for (int i = 0; i < network.Players.Length; i++)
        {
            toRemove.Remove(network.Players[i].id);
            bool exists = false;
            for (int j = 0; j < instElements.Count; j++)
            {
                if (instElements[j].PlayerID == network.Players[i].id)
                {
                    // Existing rows only get level, Elo and host updated; the name is set once at
                    // creation.
                    instElements[j].PlayerLevel = network.Players[i].playerLevel;
                    instElements[j].EloPoints = network.Players[i].eloPoints;
                    instElements[j].IsHost = network.Players[i].IsHost;
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                GameObject inst = GameObject.Instantiate(playerElement, scrollView.transform);
                scrollView.AddElement(inst.transform);
                GUIPlayerlistElement element = inst.GetComponent<GUIPlayerlistElement>();
                element.Playername = network.Players[i].playername;
                element.IsHost = network.Players[i].IsHost;
                element.PlayerID = network.Players[i].id;
                element.PlayerLevel = network.Players[i].playerLevel;
                element.EloPoints = network.Players[i].eloPoints;
                instElements.Add(element);
                if (!Network.IsTutorial)
                {
                    AudioManager.Play("Player joined", false, -1f, 0.25f);
                }

                // Rows created after the tutorial hid the list are hidden as well.
                if (everythingInvisible)
                {
                    MeshRenderer[] meshes = inst.GetComponentsInChildren<MeshRenderer>();
                    TextMeshPro[] texts = inst.GetComponentsInChildren<TextMeshPro>();
                    for (int j = 0; j < meshes.Length; j++)
                    {
                        meshes[j].enabled = false;
                    }
                    for (int j = 0; j < texts.Length; j++)
                    {
                        texts[j].enabled = false;
                    }
                }
            }
        }
        for (int i = 0; i < toRemove.Count; i++)
        {
            for (int j = 0; j < instElements.Count; j++)
            {
                if (toRemove[i] == instElements[j].PlayerID)
                {
                    // If the local player's own row would be removed, the client reconnects and
                    // returns at once, skipping the remaining removals and the sort.
                    if (instElements[j].PlayerID == Network.OwnID) {
                        Debug.Log("Self disconnect bug. Reconnecting...");
                        guiIngame.Reconnect();
                        return;
                    }
                    scrollView.RemoveElement(instElements[j].transform);
                    Destroy(instElements[j].gameObject);
                    instElements.RemoveAt(j);
                    // Steps back after RemoveAt so the row that shifted into slot j is checked
                    // too.
                    j--;
                    AudioManager.Play("Player left");
                }
            }
        }

        //Sorting
        List<GUIPlayerlistElement> sorted = new List<GUIPlayerlistElement>();
        List<GUIPlayerlistElement> toProcess = new List<GUIPlayerlistElement>();
        toProcess.AddRange(instElements);
        // Selection sort by Points, highest first, assigning a 1-based Position. Only a strictly
        // larger value replaces the pick, so ties keep list order. Because biggestNr starts at 0,
        // the first remaining row is taken when all remaining points are 0 or below. Example:
        // points 5,0,7 give the order 7,5,0 with positions 1,2,3.
        for (int j = 0; j < instElements.Count; j++)
        {
            int biggestNr = 0;
            int biggestNrIndex = 0;
            for (int i = 0; i < toProcess.Count; i++)
            {
                if (toProcess[i].Points > biggestNr)
                {
                    biggestNrIndex = i;
                    biggestNr = toProcess[i].Points;
                }
            }
            sorted.Add(toProcess[biggestNrIndex]);
            toProcess[biggestNrIndex].Position = j + 1;
            toProcess.RemoveAt(biggestNrIndex);
        }
        // The scroll view is rebuilt in sorted order on every refresh.
        scrollView.ClearElements();
        for (int i = 0; i < sorted.Count; i++)
        {
            scrollView.AddElement(sorted[i].transform);
        }
        // The host and non-host panels follow the current host flag, so they swap if hosting
        // changes.
        isHostPanel.SetActive(Network.IsSelfHost);
        isNotHostPanel.SetActive(!Network.IsSelfHost);
    }

    public void ButtonHostSettingsClick()
    {
        // Only the host can open the settings panel; HideHostSettings works for anyone.
        if (Network.IsSelfHost)
        {
            hostPanelAnim.LocalPosition = hostPanelPosVis.localPosition;
            hostSettings.ShowPanel();
        }
    }

    public void HideHostSettings()
    {
        hostPanelAnim.LocalPosition = hostPanelPosInvis.localPosition;
    }

    public void Show()
    {
        // This condition passes for every state except ALL_READY, so during ALL_READY the list
        // stays where Update placed it; Hide uses the same test.
        if (network.State == GameState.ROUNDTIME || network.State != GameState.ALL_READY)
        {
            if (GUIPlayerCubePreviews)
            {
                GUIPlayerCubePreviews.IsLobbyVisible = true;
            }
            selfAnim.Position = positionVisible.position;
            selfAnimLeftSide.Position = positionLeftVisible.position;
        }
    }

    public void Hide()
    {
        if (network.State == GameState.ROUNDTIME || network.State != GameState.ALL_READY)
        {
            if (GUIPlayerCubePreviews)
            {
                GUIPlayerCubePreviews.IsLobbyVisible = false;
            }
            selfAnim.Position = positionInvisible.position;
            selfAnimLeftSide.Position = positionLeftInvisible.position;
        }
    }

    private GUIPlayerlistElement getElementByID(byte id) {
        for (int i = 0; i < instElements.Count; i++)
        {
            if (instElements[i].PlayerID == id)
            {
                return instElements[i];
            }
        }
        return null;
    }

    public Transform PlayerSpawnPos
    {
        get {
            return playerSpawnBox;
        }
    }

    public GUIPlayerCubePreviews GUIPlayerCubePreviews { get; set; }

    public void SetPlayerRacePoints(byte playerID, int points)
    {
        GUIPlayerlistElement element = getElementByID(playerID);
        // Unknown IDs are ignored, for example before refreshPlayerlist has created the row; the
        // stored points are used by the next sort.
        if (element != null)
        {
            element.Points = points;
        }
    }

    public GUIPlayerlistElement GetPlayerlistElement(byte playerID) {
        return getElementByID(playerID);
    }

    public void SetPlayerReady(byte id, byte readyByte)
    {
        GUIPlayerlistElement element = getElementByID(id);
        if (element != null)
        {
            // readyByte 1 means ready, 2 upgrading and 3 building; 0 or any other value clears all
            // three.
            element.IsReady = readyByte == 1;
            element.IsUpgrading = readyByte == 2;
            element.IsBuilding = readyByte == 3;
        }
    }

    public void ButtonReadyClick()
    {
        // A list with an override readies that splitscreen ID instead of the network's own ID.
        if (OverrideSplitscreenPlayerID != -1)
        {
            guiIngame.GoReady((byte)OverrideSplitscreenPlayerID);
            return;
        }
        guiIngame.GoReady(Network.OwnID);
    }

    public int OverrideSplitscreenPlayerID {get; set;} = -1;

    public void MakeEverythingInvisibleTutorial()
    {
        // The flag is set first so that later rows follow it; only mesh renderers and texts are
        // disabled, so the objects themselves stay active.
        everythingInvisible = true;
        for (int i = 0; i < toMakeInvisibleInTutorial.Length; i++)
        {
            MeshRenderer[] meshes = toMakeInvisibleInTutorial[i].GetComponentsInChildren<MeshRenderer>();
            TextMeshPro[] texts = toMakeInvisibleInTutorial[i].GetComponentsInChildren<TextMeshPro>();
            for (int j = 0; j < meshes.Length; j++)
            {
                meshes[j].enabled = false;
            }
            for (int j = 0; j < texts.Length; j++)
            {
                texts[j].enabled = false;
            }
        }
    }
}
