/*
 * Runs the tutorial as a per-frame state machine in Update, with almost every step gated on
 * Network.IsTutorial. When the tutorial becomes active, it hides the listed renderers and renames
 * the surrender button "Build". While STARTING, it auto-readies the player, finds scene triggers
 * and blinker objects by name, and hooks their triggerEnter events. ShowText and
 * ShowCamModeDecider spawn panels under guiCamera and freeze the player; Update closes those
 * panels on input or decision and restores movement. During building, Update checks the obstacle
 * count every 0.3 s to restrict the selector to the scripted obstacles. After the round ends, it
 * grants tutorial lootboxes once and loads the main menu through the Loading scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private int baseObstacleIDBuild_0;
    [SerializeField]
    private int baseObstacleIDBuild_1;
    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject textPanelPrefab;
    [SerializeField]
    private GameObject hintStaticPanelPrefab;
    [SerializeField]
    private GameObject camModeDeciderPrefab;
    [SerializeField]
    private GameObject buttonPulserExit;
    [Space]
    [Header("References")]
    [SerializeField]
    private GUIIngame guiIngame;
    [SerializeField]
    private GUIEscapeMenu guiEscapeMenu;
    [SerializeField]
    private GUIPlayerlist guiPlayerlist;
    /// <summary>
    /// Disabled once when the tutorial becomes active.
    /// </summary>
    [SerializeField]
    private MeshRenderer[] toDisableMeshRenderers;
    [SerializeField]
    private Transform guiCamera;
    [SerializeField]
    private PlayerMovement playerMovement;
    [SerializeField]
    private GameEndRewards gameEndRewards;
    [SerializeField]
    private ObstaclePlacerPC obstaclePlacerPC;
    [SerializeField]
    private BuildingHintsPanel buildingHintsPanel;
    [SerializeField]
    private ObstacleSelectorPC obstacleSelectorPC;
    [SerializeField]
    private ObstacleEditUI obstacleEditUI;

    private BuildingManager buildingManager;

    private CanonBoostTrigger buildingZoneTrigger;

    private CanonBoostTrigger holdAmpelTrigger;

    /// <summary>
    /// Found by name in searchObstacleBlinkerGameobjcts. Each blinks while its matching obstacle is
    /// being placed.
    /// </summary>
    private PlaceObstacleBlinker placeObstacleBlinker0;
    private PlaceObstacleBlinker placeObstacleBlinker1;

    private float searchObstacleBlinkerCounter;

    private GameObject instTextPanel;
    private TutorialTextPanel instTutorialTextPanel;

    private TutorialCamModeDecider instCamDeciderPanel;

    /// <summary>
    /// Last seen value of Network.IsTutorial, so the setup in Update runs on a change rather than
    /// every frame.
    /// </summary>
    private bool wasTutorial;
    private bool shownBuildMenuOnce;
    /// <summary>
    /// Stays false until the state first leaves STARTING after the auto-ready. LeaveBuilding clears
    /// it, which re-enables the auto-ready during STARTING.
    /// </summary>
    private bool wentReady;

    private float counter;

    /// <summary>
    /// Throttles the obstacle checks to one pass every 0.3 s.
    /// </summary>
    private float obstaclesBuiltCheckCounter;

    /// <summary>
    /// Makes the leave-building hint and the exit button pulser appear only once.
    /// </summary>
    private bool shownLeaveBuildingHint;

    private bool isTextPanelShown;
    private bool isCamDeciderPanelShown;

    private Network network;

    private float finishTutorialIn = 0f;
    /// <summary>
    /// Set when the round ends and consumed at the top of the next Update to finish the round.
    /// </summary>
    private bool finishTutorialWaiting;

    private bool waitForPlayerToReachFinish;

    /// <summary>
    /// Counts down 7 s after finishing before the main menu may load.
    /// </summary>
    private bool waitingForGameEndRewards;
    private float waitingForGameEndRewardsCounter;

    private TutorialStaticHintPanel instStaticHintPanel;

    ElvizoInputManager elvizoInputManager;

    /// <summary>
    /// Set by the building zone trigger; the next text panel dismissal then opens the build menu
    /// once.
    /// </summary>
    private bool drivenThroughBuildTrigger;

    ServerProgram serverProgram;

    // Start is called before the first frame update
    void Start()
    {
        elvizoInputManager = FindObjectOfType<ElvizoInputManager>();

        buildingManager = FindObjectOfType<BuildingManager>();

        serverProgram = FindObjectOfType<ServerProgram>();

        network = FindObjectOfType<Network>();

        // Clearing PreInfoIsTutorial makes this setup run once; it also turns off automatic camera
        // turning in the saved options.
        if (ServerInfo.PreInfoIsTutorial)
        {
            FileManager.SetValue("options-gameplay-autocamturn", false);
            ServerInfo.PreInfoIsTutorial = false;
            guiPlayerlist.MakeEverythingInvisibleTutorial();
            guiEscapeMenu.DisableVotingButton();
        }
    }

    /// <summary>
    /// The static hint and key sprite queued by ShowText. They are shown as a lasting panel after
    /// the text panel closes, and an empty string means no hint.
    /// </summary>
    private string staticHintToShow = "";
    private KeyHintSprite keyHintSpriteToShow = KeyHintSprite.NONE;

    /// <summary>
    /// The hold stays on until the next text panel dismissal releases it.
    /// </summary>
    private void HoldAmpelTriggerEnter(Collider c)
    {
        serverProgram.SetHoldAmpel(true);
    }

    /// <summary>
    /// Lets only the first scripted obstacle be picked, with no category clickable, and arms the
    /// one-time build menu opening.
    /// </summary>
    private void BuildingZoneTrigger_triggerEnter(Collider c)
    {
        drivenThroughBuildTrigger = true;
        buildingHintsPanel.HintsGlowing = true;
        obstacleSelectorPC.MakeClickableOnly(ObstacleCategories.Inst.GetEvolvableByBaseID(baseObstacleIDBuild_0));
        obstacleSelectorPC.MakeClickableCategoryNone();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the false-to-true change hides the renderers and renames the button; nothing here
        // restores them when the tutorial ends.
        if(wasTutorial != Network.IsTutorial)
        {
            wasTutorial = Network.IsTutorial;
            if(Network.IsTutorial)
            {
                guiEscapeMenu.ChangeSurrenderButtonText("Build");
                guiEscapeMenu.IsSurrenderButtonAlwaysInvis = true; 
                for(int i = 0; i < toDisableMeshRenderers.Length; i++)
                {
                    toDisableMeshRenderers[i].enabled = false;
                }
            }
        }

        //wait a little time and go ready, to let players have an overview over the scene
        if(Network.IsTutorial && !wentReady && network.State == GameState.STARTING)
        {
            counter += Time.deltaTime;
            // Retries every 0.4 s while still STARTING, and calls GoReady only if the player is
            // not ready yet.
            if(counter >= 0.4f)
            {
                counter = 0f;
                Debug.Log("Going ready instantly");
                if(!guiIngame.IsSelfReady)
                    guiIngame.GoReady(0);
            }
        }
        else if(Network.IsTutorial && network.State != GameState.STARTING && !wentReady)
        {
            // Set only once the state has left STARTING, so a later return to STARTING counts as
            // the building phase below.
            wentReady = true;
        }

        if(Network.IsTutorial && network.State == GameState.STARTING && wentReady)
        {
            // From here, reaching POST_GAME or POINTS_SCREEN finishes the tutorial.
            waitForPlayerToReachFinish = true;
        }

        if (buildingZoneTrigger == null && Network.IsTutorial)
        {
            // Looked up by exact name every frame until found; GameObject.Find sees only active
            // objects.
            GameObject tmp = GameObject.Find("Building Menu Trigger IDF001");
            if(tmp != null)
            {
                Debug.Log("Found building menu zone trigger");
                buildingZoneTrigger = tmp.GetComponent<CanonBoostTrigger>();
                buildingZoneTrigger.triggerEnter += BuildingZoneTrigger_triggerEnter;
            }
        }

        if (holdAmpelTrigger == null && Network.IsTutorial)
        {
            GameObject tmp = GameObject.Find("HoldAmpel Trigger IDF002");
            if (tmp != null)
            {
                Debug.Log("Found hold ampel trigger");
                holdAmpelTrigger = tmp.GetComponent<CanonBoostTrigger>();
                holdAmpelTrigger.triggerEnter += HoldAmpelTriggerEnter;
            }
        }

        // Two cases close the panel. The first is Return or a click once the text is fully shown.
        // The second, during STARTING only, is Escape or a click even while the text is still
        // appearing.
        if(Network.IsTutorial && isTextPanelShown && ((Input.GetKeyDown(KeyCode.Return) || elvizoInputManager.PlayerInputs[0].GetMouseButton0Down()) && instTutorialTextPanel.IsTextFullyShown) || (Network.IsTutorial && isTextPanelShown && network.State == GameState.STARTING && (Input.GetKeyDown(KeyCode.Escape) || elvizoInputManager.PlayerInputs[0].GetMouseButton0Down())))
        {

            instTutorialTextPanel.HidePanel();
            // Clearing the reference means the isTextPanelShown check above keeps it from being
            // read again.
            instTutorialTextPanel = null;
            instTextPanel = null;
            isTextPanelShown = false;

            // Opens the escape menu, blinks and presses the renamed "Build" button, and sends
            // admin settings -3.
            if (drivenThroughBuildTrigger && !shownBuildMenuOnce)
            {
                guiEscapeMenu.SetIsShown(true);
                guiEscapeMenu.SetSurrenderButtonBlinking(true);
                guiEscapeMenu.ButtonSurrenderClick();
                shownBuildMenuOnce = true;
                network.SendAdminSettings(-3, 0, false, 0);
            }

            // Shows the hint queued by the ShowText call that opened this panel.
            if (staticHintToShow.Length > 0)
            {
                GameObject hintPanel = Instantiate(hintStaticPanelPrefab, guiCamera);
                hintPanel.transform.localPosition = Vector3.zero;
                hintPanel.transform.localRotation = Quaternion.identity;
                instStaticHintPanel = hintPanel.GetComponent<TutorialStaticHintPanel>();
                instStaticHintPanel.DisplayText = staticHintToShow;
                instStaticHintPanel.DisplayedKeySpriteHint = keyHintSpriteToShow;
            }

            if(serverProgram.IsAmpelHold())
            {
                serverProgram.SetHoldAmpel(false);
            }

            // Undoes the freeze strategy set when the panel was shown.
            playerMovement.resetStrategy();
        }

        // The camera mode panel closes only after the player decides; it also occupies
        // instTextPanel.
        if (Network.IsTutorial && isCamDeciderPanelShown && instCamDeciderPanel.IsDecided)
        {
            instCamDeciderPanel.HidePanel();
            instCamDeciderPanel = null;
            instTextPanel = null;
            isCamDeciderPanelShown = false;

            playerMovement.resetStrategy();
        }

        if(Network.IsTutorial && finishTutorialWaiting)
        {
            // Runs once: it ends the round, reports reaching the goal with empty lists, and starts
            // the 7 s rewards wait.
            finishTutorialWaiting = false;
            serverProgram.FinishRoundAndNoTutorial();
            network.SendSelfInGoal(new List<byte>(), new List<int>(), new List<int>());
            waitingForGameEndRewardsCounter = 7f;
            waitingForGameEndRewards = true;
        }

        if(Network.IsTutorial && network.State == GameState.STARTING)
        {
            obstaclesBuiltCheckCounter += Time.deltaTime;
            if(obstaclesBuiltCheckCounter >= 0.3f)
            {
                obstaclesBuiltCheckCounter = 0f;

                

                // Blinker 0 guides the first placement when none is built, and blinker 1 the
                // second when one is built. While either blinks, nothing in the selector is
                // clickable.
                if(buildingManager.BuiltObstacles.Length == 0 && obstaclePlacerPC.IsPlacingObstacle && placeObstacleBlinker0 != null)
                {
                    Debug.Log("Start blinking obstacle 1");
                    placeObstacleBlinker0.IsBlinking = true;
                    obstacleSelectorPC.MakeClickableNone();
                }
                else if(placeObstacleBlinker0 != null)
                {
                    placeObstacleBlinker0.IsBlinking = false;
                }

                if (buildingManager.BuiltObstacles.Length == 1 && obstaclePlacerPC.IsPlacingObstacle && placeObstacleBlinker1 != null)
                {
                    Debug.Log("Start blinking obstacle 2");
                    placeObstacleBlinker1.IsBlinking = true;
                    obstacleSelectorPC.MakeClickableNone();
                }
                else if (placeObstacleBlinker1 != null)
                {
                    placeObstacleBlinker1.IsBlinking = false;
                }


                // When not placing or editing, the rules go by built count. With 1 built, only the
                // second scripted obstacle is clickable. With 2 built, MakeClickableAll(true) is
                // called, and above 2, MakeClickableAll(false). Placing with 2 built disables
                // everything.
                if (buildingManager.BuiltObstacles.Length == 2 && obstaclePlacerPC.IsPlacingObstacle)
                {
                    obstacleSelectorPC.MakeClickableNone();
                }
                else if (buildingManager.BuiltObstacles.Length == 2 && !obstaclePlacerPC.IsPlacingObstacle && obstaclePlacerPC.CurrentEditedObstacle == null)
                {
                    obstacleSelectorPC.MakeClickableAll(true);
                }
                else if(buildingManager.BuiltObstacles.Length == 1 && !obstaclePlacerPC.IsPlacingObstacle && obstaclePlacerPC.CurrentEditedObstacle == null)
                {
                    Debug.Log("Made second obstacle clickable only");
                    obstacleSelectorPC.MakeClickableOnly(ObstacleCategories.Inst.GetEvolvableByBaseID(baseObstacleIDBuild_1));
                    obstacleSelectorPC.MakeClickableCategoryNone();
                }
                else if(buildingManager.BuiltObstacles.Length > 2 && !obstaclePlacerPC.IsPlacingObstacle && obstaclePlacerPC.CurrentEditedObstacle == null)
                {
                    Debug.Log("Made everything clickable again");
                    obstacleSelectorPC.MakeClickableAll(false);
                }

                //blink confirmation button
                if(obstaclePlacerPC.CurrentEditedObstacle != null)
                {
                    obstacleEditUI.IsConfirmBlinking = true;
                }
                else
                {
                    obstacleEditUI.IsConfirmBlinking = false;
                }

                // The hint appears at three built obstacles. It appears already at two if one is
                // open in the edit UI, for example when the second was just placed and is still
                // being edited.
                if(buildingManager.BuiltObstacles.Length >= 3 && !shownLeaveBuildingHint)
                {
                    shownLeaveBuildingHint = true;
                    waitForPlayerToReachFinish = true;
                    // ShowText also freezes the player until the panel is dismissed.
                    ShowText("Great! Now press ESCAPE or the X-Button to return driving and test your obstacles", "Press ESCAPE to resume driving and finish the map");
                    obstacleSelectorPC.MakeClickableCategoryNone();
                    obstacleSelectorPC.MakeClickableNone();

                    InstantiateExitButtonPulser();
                }
                else if(obstaclePlacerPC.CurrentEditedObstacle != null && buildingManager.BuiltObstacles.Length >= 2 && !shownLeaveBuildingHint)
                {
                    shownLeaveBuildingHint = true;
                    waitForPlayerToReachFinish = true;
                    ShowText("Great! Now press ESCAPE or the X-Button to return driving and test your obstacles", "Press ESCAPE to resume driving and finish the map");
                    obstacleSelectorPC.MakeClickableCategoryNone();
                    obstacleSelectorPC.MakeClickableNone();

                    InstantiateExitButtonPulser();
                }
            }
        }

        if(Network.IsTutorial && waitForPlayerToReachFinish)
        {
            // Either end-of-round state hands over to finishTutorialWaiting, which is checked
            // earlier in Update and so runs on the next frame.
            if(network.State == GameState.POST_GAME || network.State == GameState.POINTS_SCREEN)
            {
                waitForPlayerToReachFinish = false;
                finishTutorialWaiting = true;
            }
        }

        if(Network.IsTutorial && waitingForGameEndRewards)
        {
            waitingForGameEndRewardsCounter -= Time.deltaTime;
            // Loads only once the countdown has ended and the rewards screen is closed.
            if(waitingForGameEndRewardsCounter <= 0f && !gameEndRewards.IsVisible)
            {
                // The flag in Inventory makes the 5 lootboxes a one-time grant.
                if (!Inventory.ReceivedTutorialLootboxes)
                {
                    Inventory.ReceivedTutorialLootboxes = true;
                    Inventory.Lootboxes += 5;
                }

                LoadingScene.SceneToLoad = "MainMenuArrangement";
                SceneManager.LoadScene("Loading");
            }
        }

        if(Network.IsTutorial)
            searchObstacleBlinkerGameobjcts();
    }

    private void InstantiateExitButtonPulser()
    {
        // Copies the exit button's parent, local position and rotation so the pulser sits over the
        // button.
        GameObject inst = Instantiate(buttonPulserExit, obstacleSelectorPC.ExitButtonTransform.parent);
        inst.transform.localPosition = obstacleSelectorPC.ExitButtonTransform.localPosition;
        inst.transform.localRotation = obstacleSelectorPC.ExitButtonTransform.localRotation;
        inst.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void searchObstacleBlinkerGameobjcts()
    {
        // Searches at most once per second until blinker 0 is set. Both blinkers are assigned only
        // when both objects are found.
        if (placeObstacleBlinker0 == null)
        {
            searchObstacleBlinkerCounter += Time.deltaTime;
            if(searchObstacleBlinkerCounter >= 1f)
            {
                searchObstacleBlinkerCounter = 0f;

                GameObject obst0 = GameObject.Find("Place Obstacle Blinker IDF003");
                GameObject obst1 = GameObject.Find("Place Obstacle Blinker IDF004");

                if (obst0 != null && obst1 != null)
                {
                    placeObstacleBlinker0 = obst0.GetComponent<PlaceObstacleBlinker>();
                    placeObstacleBlinker1 = obst1.GetComponent<PlaceObstacleBlinker>();
                }
            }
        }
    }

    /// <summary>
    /// Spawns a text panel under guiCamera, freezes the player and hides any current static hint.
    /// It also queues staticHint to appear when Update dismisses the panel.
    /// </summary>
    public void ShowText(string text, string staticHint, KeyHintSprite keyHintSprite = KeyHintSprite.NONE)
    {
        staticHintToShow = staticHint;
        keyHintSpriteToShow = keyHintSprite;

        GameObject tmp = Instantiate(textPanelPrefab, guiCamera);
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localRotation = Quaternion.identity;
        instTutorialTextPanel = tmp.GetComponent<TutorialTextPanel>();
        instTutorialTextPanel.DisplayText = text;
        isTextPanelShown = true;
        instTextPanel = tmp;

        playerMovement.setStrategy(new PlayerMovementTutorialFreeze());


        if (instStaticHintPanel != null)
        {
            instStaticHintPanel.HidePanel();
            instStaticHintPanel = null;
        }
    }

    /// <summary>
    /// Like ShowText, but spawns the camera mode choice panel, hands it playerMovement and queues
    /// no static hint; Update closes it once IsDecided is true.
    /// </summary>
    public void ShowCamModeDecider()
    {
        GameObject tmp = Instantiate(camModeDeciderPrefab, guiCamera);
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localRotation = Quaternion.identity;
        instCamDeciderPanel = tmp.GetComponent<TutorialCamModeDecider>();
        instCamDeciderPanel.PlayerMovement = playerMovement;
        isCamDeciderPanelShown = true;
        instTextPanel = tmp;

        playerMovement.setStrategy(new PlayerMovementTutorialFreeze());


        if (instStaticHintPanel != null)
        {
            instStaticHintPanel.HidePanel();
            instStaticHintPanel = null;
        }
    }

    /// <summary>
    /// Clearing wentReady makes Update auto-ready again in STARTING and set wentReady anew once
    /// STARTING ends.
    /// </summary>
    public void LeaveBuilding()
    {
        wentReady = false;
    }
}
