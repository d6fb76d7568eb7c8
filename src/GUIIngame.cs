/*
 * Drives one player's in-game HUD. It switches between free camera movement and a building mode,
 * and it opens the obstacle shop and the controls panel. It also tracks whether the local player
 * has declared ready. Button handlers send ready and disconnect messages through the network
 * object. Network game-state changes close the shop, toggle the cursor and show or hide the
 * checkpoint arrow. The ready flag, the building-allowed flag and the building mode together
 * decide which buttons are disabled. InitPlayerIndex sends the splitscreen index on to the
 * selector, placer, scoreboard and controls panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIIngame : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GUIPlayerlist playerlist;
    [SerializeField]
    private ObstacleSelector obstacleSelector;
    [SerializeField]
    private ObstaclePlacer obstaclePlacer;
    [SerializeField]
    private BuildingHintsPanel buildingHintsPanel;
    [SerializeField]
    private BuildingCamera buildingCamera;
    [SerializeField]
    private CameraMovement cameraMovement;
    [SerializeField]
    private ElvizoMenuButton buttonBuild;
    [SerializeField]
    private ElvizoMenuButton buttonReady;
    [SerializeField]
    private ElvizoMenuButton buttonControls;
    [SerializeField]
    private ElvizoMenuButton buttonSkill;
    [SerializeField]
    private Transform uiCameraTransform;
    [SerializeField]
    private ElvizoMenuRaycaster elvizoMenuRaycaster;
    [SerializeField]
    private Transform obstacleShopVisiblePos;
    [SerializeField]
    private Transform obstacleShopInvisiblePos;
    [SerializeField]
    private GUICheckpointArrow checkpointArrow;
    [SerializeField]
    private GUISkillSelection guiSkillSelection;
    [SerializeField]
    private TabScoreboard scoreboard;

    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabPlayerControls;
    [SerializeField]
    private GameObject prefabObstacleShop;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float inputSettingsPanelScale = 0.8f;

    private Network network;
    private bool isBuilding;
    private GameObject instInputSettings;
    private GameObject instObstacleShop;
    private SplitscreenManager splitscreenManager;
    private TutorialManager tutorialManager;
    private GameState oldState = GameState.NONE;
    /// <summary>
    /// Seconds left before a ready that nothing has confirmed reverts to not ready; 0 means no
    /// countdown is running.
    /// </summary>
    private float resetNotReadyElements = 0f;
    private bool isSelfReady = false;
    private bool isBuildingAllowed = false;
    private int splitscreenPlayerIndex;

    private void Awake()
    {
        network = FindObjectOfType<Network>();
        tutorialManager = FindObjectOfType<TutorialManager>();
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
    }

    private void Start()
    {
        // Adds itself to the network's list of HUDs before subscribing to state changes; the
        // network reference comes from Awake.
        network.GUIIngame.Add(this);
        network.GameStateChange += Network_GameStateChange;
        cameraMovement.IsActive = true;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // The shop is closed in ALL_READY and in every state other than PRE_GAME and GAME; GAME
        // leaves both the shop and the arrow untouched. In ALL_READY the close runs twice, and the
        // second call does nothing because the first clears instObstacleShop.
        if (newState == GameState.ALL_READY)
        {
            elvizoMenuRaycaster.CursorVisible = false;
            ButtonCloseObstacleShopClick();
        }
        else if (newState == GameState.POST_GAME)
        {
            elvizoMenuRaycaster.CursorVisible = true;
        }
        if (newState == GameState.PRE_GAME)
        {
            checkpointArrow.gameObject.SetActive(true);
            ButtonCloseObstacleShopClick();
        }
        else if (newState != GameState.GAME)
        {
            checkpointArrow.gameObject.SetActive(false);
            ButtonCloseObstacleShopClick();
        }
    }

    private void Update()
    {
        if (isBuilding && Input.GetKeyDown(KeyCode.Escape))
        {
            leaveBuilding();
        }
        if (oldState != network.State)
        {
            oldState = network.State;
        }
        // GoReady starts a one-second countdown. If no IsSelfReady assignment cancels it first,
        // the player reverts to not ready and the buttons are re-enabled. Example: a value of 1.0
        // with 0.4 s frames reaches -0.2 on the third frame and resets.
        if (resetNotReadyElements > 0f)
        {
            resetNotReadyElements -= Time.deltaTime;
            if (resetNotReadyElements <= 0f)
            {
                Debug.Log("Reset self ready to false");
                IsSelfReady = false;
            }
        }
    }

    public void ButtonExitBuildingClick()
    {
        if (isBuilding)
        {
            leaveBuilding();
        }
    }

    public void ButtonControlsClick()
    {
        // Only one controls panel exists at a time; a destroyed panel compares equal to null in
        // Unity, so it can be reopened after it closes. While it is open, build and ready are
        // refused.
        if (instInputSettings == null)
        {
            GameObject inst = Instantiate(prefabPlayerControls, uiCameraTransform);
            instInputSettings = inst;
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localScale = new Vector3(inputSettingsPanelScale, inputSettingsPanelScale, inputSettingsPanelScale);
            inst.GetComponent<ElvizoInputSettings>().OpenPlayer = splitscreenPlayerIndex;
        }
    }

    public void ButtonBuildClick()
    {
        // Building starts only during ROUNDTIME, when allowed and with no controls panel open; the
        // skill selection is hidden before entering.
        if (network.State == GameState.ROUNDTIME && isBuildingAllowed && instInputSettings == null)
        {
            guiSkillSelection.Hide();
            enterBuilding();
        }
    }

    public void Reconnect() {
        // Sends a disconnect for every local splitscreen ID, sets the static target scene, then
        // switches to the Loading scene; here the target is the game scene, while ButtonExitClick
        // targets the main menu.
        network.SendSelfDisconnect(splitscreenManager.SplitscreenIDs);
        LoadingScene.SceneToLoad = "Game";
        SceneManager.LoadScene("Loading");
    }

    public void ButtonExitClick()
    {
        network.SendSelfDisconnect(splitscreenManager.SplitscreenIDs);
        LoadingScene.SceneToLoad = "MainMenuArrangement";
        SceneManager.LoadScene("Loading");
    }

    public void ButtonUpgradeObstaclesClick()
    {
        // A ready player cannot open the shop, and a second click while a shop exists does
        // nothing.
        if (instObstacleShop == null && !IsSelfReady)
        {
            instObstacleShop = Instantiate(prefabObstacleShop);
            // The shop spawns at the hidden pose. Its ElvizoAnim target is set to the hidden
            // position first and then to the visible one, so it animates in from offscreen.
            instObstacleShop.transform.position = obstacleShopInvisiblePos.position;
            instObstacleShop.transform.rotation = obstacleShopInvisiblePos.rotation;
            instObstacleShop.GetComponent<ElvizoAnim>().Position = obstacleShopInvisiblePos.position;
            instObstacleShop.GetComponent<ElvizoAnim>().Position = obstacleShopVisiblePos.position;
            instObstacleShop.GetComponentInChildren<ObstacleShopBackButton>().GUIIngame = this;
        }
    }

    public void ButtonCloseObstacleShopClick()
    {
        if (instObstacleShop != null)
        {
            // Slides the shop back to its hidden pose and destroys it after one second. The field
            // is cleared at once, so IsInObstacleShop turns false and a new shop can open while
            // the old one is still sliding out.
            instObstacleShop.GetComponent<ElvizoAnim>().Position = obstacleShopInvisiblePos.position;
            Destroy(instObstacleShop, 1f);
            instObstacleShop = null;
        }
    }

    public bool IsInObstacleShop
    {
        get
        {
            return instObstacleShop != null;
        }
    }


    public void ButtonSkillClick()
    {
        if (guiSkillSelection.IsShown)
        {
            guiSkillSelection.Hide();
        }
        else
        {
            guiSkillSelection.Show();
        }
    }

    public void GoReady(byte playerID)
    {
        if (instInputSettings == null)
        {
            if (!IsSelfReady)
            {
                // The flag is set before the countdown because the IsSelfReady setter zeroes
                // resetNotReadyElements; swapped, the countdown would be cancelled at once.
                // Calling again while already ready resends the message without restarting the
                // countdown.
                IsSelfReady = true;
                resetNotReadyElements = 1f;
            }
            guiSkillSelection.Hide();
            network.SendSelfReady(playerID, guiSkillSelection.SelectedSkill);
        }
    }

    public bool IsSelfReady
    {
        get
        {
            return isSelfReady;
        }
        set
        {
            // Any assignment, including one confirming the ready state, stops a pending revert.
            // Ready players cannot build, open controls or change skill.
            isSelfReady = value;
            resetNotReadyElements = 0f;
            refreshBuildButtonDisabled();
            buttonControls.IsDisabled = isSelfReady;
            buttonSkill.IsDisabled = isSelfReady;
        }
    }

    public void SetIsBuildingAllowed(bool isAllowed)
    {
        // Leaves building mode before the flag changes, so the placer and cameras are restored
        // first.
        if (isBuilding && !isAllowed)
        {
            leaveBuilding();
        }
        isBuildingAllowed = isAllowed;
        refreshBuildButtonDisabled();
    }

    private void refreshBuildButtonDisabled()
    {
        // Build is enabled only for ready=false with allowed=true; every other combination
        // disables it.
        if (!IsSelfReady && isBuildingAllowed)
        {
            buttonBuild.IsDisabled = false;
        }
        else
        {
            buttonBuild.IsDisabled = true;
        }
    }

    public bool IsBuildingAllowed
    {
        get
        {
            return isBuildingAllowed;
        }
    }

    private void enterBuilding()
    {
        isBuilding = true;
        playerlist.Hide();
        obstaclePlacer.IsActive = true;
        obstacleSelector.IsVisible = true;
        buildingCamera.IsActive = true;
        // The building camera is switched on and free camera movement off; leaveBuilding reverses
        // both.
        cameraMovement.IsActive = false;
        buildingHintsPanel.EnterBuilding();
    }

    private void leaveBuilding()
    {
        isBuilding = false;
        playerlist.Show();
        // Edit and place modes are exited before the placer is deactivated.
        obstaclePlacer.ExitEditMode();
        obstaclePlacer.ExitPlaceMode();
        obstaclePlacer.IsActive = false;
        obstacleSelector.IsVisible = false;
        buildingCamera.IsActive = false;
        cameraMovement.IsActive = true;
        buildingHintsPanel.LeaveBuilding();
        // The tutorial manager is optional; Unity's bool conversion skips the call when Awake
        // found none.
        if (tutorialManager)
        {
            tutorialManager.LeaveBuilding();
        }
    }

    public bool IsInBuilding
    {
        get
        {
            return isBuilding;
        }
    }

    public void InitPlayerIndex(int splitscreenIndex, PlayerMovement player)
    {
        // Copies the splitscreen index into the per-player components and points the checkpoint
        // arrow at this player's checkpoint manager.
        splitscreenPlayerIndex = splitscreenIndex;
        obstacleSelector.SplitscreenPlayerIndex = splitscreenPlayerIndex;
        obstaclePlacer.SplitscreenPlayerIndex = splitscreenPlayerIndex;
        scoreboard.SplitscreenPlayerIndex = splitscreenPlayerIndex;
        PlayerCheckpointManager checkpointManager = player.GetComponent<PlayerCheckpointManager>();
        checkpointArrow.setPlayer(checkpointManager);
    }

    public byte SplitscreenPlayerID { get; set; }
}
