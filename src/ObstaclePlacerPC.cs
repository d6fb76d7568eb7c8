/*
 * Handles building for one split-screen player. Each frame it casts a ray from the mouse, or along
 * the camera's forward axis when a gamepad is the device, and uses it to move a collider-less
 * preview of the obstacle chosen in the selector onto snap points or surfaces; a click turns the
 * preview into a real obstacle opened for editing. When nothing is being placed or edited, the
 * same ray highlights already placed obstacles so a click opens them for editing, and while
 * editing it drives the scale arrows. It also lets the player aim and send a team ping. The
 * selector's CurrentSelectedObstacle leads: whenever it differs from currentlyPlacingID, the
 * preview is rebuilt or removed.
 */
using UnityEngine;

public class ObstaclePlacerPC : ObstaclePlacer
{
    [Space]
    [Header("PC Settings")]
    [SerializeField]
    private int stepsPer360Degrees = 16;

    /// <summary>
    /// -1 means nothing is being placed; otherwise it holds the obstacle id the preview was built
    /// for, kept in step with the selector in selectSelectedObstacle.
    /// </summary>
    private int currentlyPlacingID = -1;
    /// <summary>
    /// Degrees per rotation step; recomputed in Start from stepsPer360Degrees.
    /// </summary>
    private float scrollWheelRotateDegree = 22.5f;

    private int layerMaskSnapping = -1;
    private int layerMaskScaleArrows = -1;

    [Header("PC Mouse Pos Settings")]
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Camera camWithViewPortRect;
    public Transform debugCube;

    /// <summary>
    /// Viewport rect of camWithViewPortRect as fractions of the screen, used to map the mouse into
    /// the UI camera's space.
    /// </summary>
    private Vector2 rectOffsetUICam = Vector2.zero;
    private Vector2 rectSizeUICam = Vector2.one;

    private Obstacle currentEditedObstacle;
    private YetPlacedObstacle currentlyHoveredYPO;
    private EditableScaleArrow currentlyHoveredScaleArrow;
    private GameObject currentlyPlacingObstacle;
    private Obstacle currentlyPlacingObstacleOBS;
    /// <summary>
    /// Rotation counted in steps, kept between 0 and stepsPer360Degrees - 1 by
    /// handleScrollViewRotate.
    /// </summary>
    private int currentRotationOffset = 0;
    private ElvizoInputManager inputManager;

    private bool isCastingPing = false;
    private bool isGamepadActive = false;

    protected override void Start()
    {
        base.Start();
        // Registers with a BuildingManagerRemote when one exists in the scene.
        if (FindObjectOfType<BuildingManagerRemote>() != null)
        {
            FindObjectOfType<BuildingManagerRemote>().ObstaclePlacerPCs.Add(this);
        }

        inputManager = FindObjectOfType<ElvizoInputManager>();
        layerMaskSnapping = LayerMask.GetMask("Snapping");
        layerMaskScaleArrows = LayerMask.GetMask("ScaleArrows");

        snappingManager.IsBeingSnappedRightNow = false;

        // With the default 16 steps this gives 22.5 degrees per step.
        scrollWheelRotateDegree = 360f / (float)stepsPer360Degrees;

        // Without a viewport-rect camera, offset zero and size one leave the mouse position as it
        // is for the UI-panel test in isMouseOverUIPanel.
        if (camWithViewPortRect != null)
        {
            rectOffsetUICam = new Vector2(camWithViewPortRect.rect.x, camWithViewPortRect.rect.y);
            rectSizeUICam = new Vector2(camWithViewPortRect.rect.width, camWithViewPortRect.rect.height);
        }
    }

    protected void Update()
    {
        // The preview is posed and the selection synced before hover, ping and scale-arrow
        // handling, and the click comes last, so it acts on this frame's preview and hover state.
        checkGamepadActive();
        if (IsActive)
        {
            var mouseOverUI = isMouseOverUIPanel();

            // A gamepad aims along the camera rather than with the mouse, so the mouse-over-UI
            // result is ignored.
            if (isGamepadActive)
            {
                mouseOverUI = false;
            }

            handleScrollViewRotate(mouseOverUI);
            selectSelectedObstacle();

            if (currentlyPlacingID == -1 && currentEditedObstacle == null)
            {
                selectYetPlacedObstacle();
            }

            handlePinging();

            if (currentEditedObstacle != null)
            {
                handleScaleArrows();
            }

            if (currentlyPlacingID != -1 && inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down() && !mouseOverUI)
            {
                // A click inside a forbidden zone only plays a sound, and returning ends this
                // frame's handling.
                if (currentlyPlacingObstacleOBS.IsInForbiddenZone)
                {
                    AudioManager.Play("Obstacle_Forbidden_Zone");
                    return;
                }

                Debug.Log("Placed Obstacle");
                placeObstacle();
            }
            else if (currentlyPlacingID == -1 && inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down() && currentlyHoveredYPO != null && !mouseOverUI)
            {
                goEditObstacle();
            }
        }
    }

    private void checkGamepadActive()
    {
        // Device -1 takes the mouse path, matching the ray setup elsewhere; any other value counts
        // as a gamepad.
        if (isGamepadActive != (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device == -1 ? false : true))
        {
            isGamepadActive = inputManager.PlayerInputs[SplitscreenPlayerIndex].Device == -1 ? false : true;
        }
    }

    private void handleScrollViewRotate(bool isMouseOverUI)
    {
        if (!isMouseOverUI)
        {
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetBuildTurnObstacleLeftDown())
            {
                // Turn-left raises and turn-right lowers the step count; if both are pressed in
                // the same frame, left wins.
                currentRotationOffset++;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetBuildTurnObstacleRightDown())
            {
                currentRotationOffset--;
            }

            // Wraps into range: with 16 steps, turning right from 0 gives -1, which becomes 15,
            // i.e. 337.5 degrees.
            if (currentRotationOffset < 0)
            {
                currentRotationOffset += stepsPer360Degrees;
            }
            else if (currentRotationOffset >= stepsPer360Degrees)
            {
                currentRotationOffset -= stepsPer360Degrees;
            }
        }
    }

    private bool isMouseOverUIPanel()
    {
        // Maps the screen mouse position into the viewport-rect camera's pixels: with rect x 0.5,
        // width 0.5 and a 1920-wide screen, mouse x 1440 becomes (1440 - 960) / 0.5 = 960.
        var newX = ((Input.mousePosition.x - (rectOffsetUICam.x * Screen.width)) / rectSizeUICam.x);
        var newY = ((Input.mousePosition.y - (rectOffsetUICam.y * Screen.height)) / rectSizeUICam.y);
        var mousePos = new Vector3(newX, newY, 0.0f);

        // A hit on the UI Panel layer within 1000 units counts as over a panel, which blocks
        // rotating, placing and opening obstacles for editing.
        if (Physics.Raycast(uiCamera.ScreenPointToRay(mousePos), out RaycastHit hitUI, 1000f, LayerMask.GetMask("UI Panel")))
        {
            return true;
        }

        return false;
    }

    private void goEditObstacle()
    {
        // Opens the hovered placed obstacle for editing, wires the returned editor to this
        // player's index, credits manager, gamepad highlight and camera, and then clears the
        // hover.
        obstacles3DPreview.IsEditWindowVisible = true;

        currentEditedObstacle = currentlyHoveredYPO.Obstacle;
        var eO = currentlyHoveredYPO.Obstacle.SetBeingEdited(true, false, creditsManager, obstacleEditUI, currentlyHoveredYPO.Obstacle.ParentObstacle);
        eO.SplitscreenPlayerIndex = SplitscreenPlayerIndex;
        eO.CreditsManager = creditsManager;
        eO.GamepadButtonSelector = obstacleSelector.GamepadButtonSelector;
        obstacleEditUI.GamepadButtonSelector = obstacleSelector.GamepadButtonSelector;
        
        if(eO != null)
        {
            eO.Camera = cam;
        }

        if (currentlyHoveredYPO != null)
        {
            currentlyHoveredYPO.IsHovered = false;
            currentlyHoveredYPO = null;
        }
    }

    private void placeObstacle()
    {
        obstacles3DPreview.IsEditWindowVisible = true;

        if (currentlyPlacingObstacle != null)
        {
            // Pose and id are read before deselecting, because deselecting sets the selector to
            // -1; the next selectSelectedObstacle then destroys this preview and sets
            // currentlyPlacingID back to -1.
            var pos = currentlyPlacingObstacle.transform.position;
            var rot = currentlyPlacingObstacle.transform.rotation;
            int id = currentlyPlacingID;

            obstacleSelector.DeSelectCurrentObstacle();

            // The placed obstacle is a fresh prefab instance rather than the preview, whose
            // colliders were disabled.
            var instObj = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(id).prefab);
            instObj.transform.position = pos;
            instObj.transform.rotation = rot;
            currentEditedObstacle = instObj.GetComponent<Obstacle>();
            currentEditedObstacle.ObstacleID = id;
            currentEditedObstacle.IsSpecialBuiltObstacle = currentlyPlacingObstacleOBS.IsSpecialBuiltObstacle;
            currentEditedObstacle.ForbiddenZoneMaterial = forbiddenZoneMaterial;
            currentEditedObstacle.PlayerOwner = SplitscreenPlayerID;
            currentEditedObstacle.SetObstaclePlayerColor();
            // While snapped, the snapping parent goes in as the last argument and false as the
            // second; otherwise null and true.
            var eO = currentEditedObstacle.SetBeingEdited(true, !snappingManager.IsBeingSnappedRightNow, creditsManager, obstacleEditUI, snappingManager.IsBeingSnappedRightNow ? snappingManager.ParentSnappingObstacle : null);
            eO.SplitscreenPlayerIndex = SplitscreenPlayerIndex;
            eO.CreditsManager = creditsManager;
            eO.GamepadButtonSelector = obstacleSelector.GamepadButtonSelector;
            obstacleEditUI.GamepadButtonSelector = obstacleSelector.GamepadButtonSelector;
            
            if(eO)
            {
                eO.Camera = cam;
            }

            if (currentlyHoveredYPO != null)
            {
                currentlyHoveredYPO.IsHovered = false;
                currentlyHoveredYPO = null;
            }

            AudioManager.Play("Building_Place_Obstacle");
        }
        else
        {
            // Without a preview, for example when the prefab lookup returned null, the click only
            // clears the selection.
            obstacleSelector.DeSelectCurrentObstacle();
        }
    }

    private void handleScaleArrows()
    {
        var inputMapping = inputManager.PlayerInputs[SplitscreenPlayerIndex];

        Ray ray = new Ray();
        if(inputMapping.Device == -1)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            ray = new Ray(cam.transform.position, cam.transform.forward);
        }

        // Only the ScaleArrows layer is tested, and the arrow component is read from the parent of
        // the hit collider.
        if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMaskScaleArrows))
        {
            var editableScaleArrow = hit.transform.parent.GetComponent<EditableScaleArrow>();

            // Moving straight from one arrow to another unhovers the old one first, so only one
            // arrow stays hovered.
            if (currentlyHoveredScaleArrow != null && currentlyHoveredScaleArrow != editableScaleArrow)
            {
                currentlyHoveredScaleArrow.UnHover();
            }

            editableScaleArrow.Hover();
            currentlyHoveredScaleArrow = editableScaleArrow;

            // A press on the hovered arrow starts its drag with this player's input mapping.
            if (inputMapping.GetMouseButton0Down())
            {
                editableScaleArrow.StartDrag(inputMapping);
            }
        }
        else
        {
            if(currentlyHoveredScaleArrow != null)
            {
                currentlyHoveredScaleArrow.UnHover();
                currentlyHoveredScaleArrow = null;
            }
        }
    }

    private void selectSelectedObstacle()
    {
        Ray ray = new Ray();
        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device == -1)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            ray = new Ray(cam.transform.position, cam.transform.forward);
        }

        // Starts from -1, which has every layer bit set, and subtracts each layer's bit, so the
        // surface ray skips placed obstacles, forbidden zones and Ignore Raycast.
        var layerMaskHit = -1;
        layerMaskHit -= LayerMask.GetMask("Yet Placed Obstacle");
        layerMaskHit -= LayerMask.GetMask("ForbiddenZone");
        layerMaskHit -= LayerMask.GetMask("Ignore Raycast");

        var isHittingSnapping = false;
        var viaSnapping = false;
        // Snap points are tested first. A hit tagged Snapping while a preview exists lets the
        // snapping manager pose the preview and skips the surface placement below.
        if (Physics.Raycast(ray, out RaycastHit hitSnapping, 1000f, layerMaskSnapping))
        {
            debugCube.position = hitSnapping.point;

            if(currentlyPlacingObstacle != null && hitSnapping.transform.tag == "Snapping")
            {
                snappingManager.SnapObstacle(currentlyPlacingObstacleOBS, hitSnapping.transform);
                snappingManager.IsBeingSnappedRightNow = true;
                isHittingSnapping = true;

                // Obstacles that do not cycle snap colliders get the player's rotation offset
                // added on top of the snapped pose further down.
                if(!currentlyPlacingObstacleOBS.CylceSnapColliders)
                {
                    viaSnapping = true;
                }
            }
        }

        // Only the current snapping parent glows, and its glow is switched off on any frame
        // without a snap hit.
        if(isHittingSnapping)
        {
            snappingManager.ParentSnappingObstacle.IsGlowing = true;
        }
        else if(snappingManager.ParentSnappingObstacle != null)
        {
            snappingManager.ParentSnappingObstacle.IsGlowing = false;
        }

        if (!isHittingSnapping)
        {
            if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMaskHit))
            {
                debugCube.position = hit.point;

                if (currentlyPlacingObstacle != null)
                {
                    // Aligns the preview's up with the surface normal, then turns it about its own
                    // up axis by the step count times the step angle.
                    currentlyPlacingObstacle.transform.up = hit.normal;
                    currentlyPlacingObstacle.transform.rotation = currentlyPlacingObstacle.transform.rotation * Quaternion.Euler(0, currentRotationOffset * scrollWheelRotateDegree, 0);
                    // The ternary covers the whole sum. With the grid on, the position is
                    // snapGrid(hit.point) with no RaycastPlaceOffset; otherwise it is the hit
                    // point raised along up by that offset.
                    currentlyPlacingObstacle.transform.position = obstacleEditUI.IsGridCurrentlyOn ? snapGrid(hit.point) : hit.point + currentlyPlacingObstacle.transform.up * currentlyPlacingObstacleOBS.RaycastPlaceOffset;

                    snappingManager.IsBeingSnappedRightNow = false;
                }
            }
        }

        if (viaSnapping)
        {
            currentlyPlacingObstacle.transform.rotation = currentlyPlacingObstacle.transform.rotation * Quaternion.Euler(0, currentRotationOffset * scrollWheelRotateDegree, 0);
        }

        // On a selection change: drop the old preview, reset the snap index, build a preview for
        // the new id unless it is -1, and leave any edit in progress.
        if (obstacleSelector.CurrentSelectedObstacle != currentlyPlacingID)
        {
            if (currentlyPlacingObstacle != null)
            {
                snappingManager.IsBeingSnappedRightNow = false;
                Destroy(currentlyPlacingObstacle);
            }

            snappingManager.ResetSnapIndex();

            if (obstacleSelector.CurrentSelectedObstacle != -1)
            {
                var obstacle = ObstaclesContainer.Inst.GetObstacleByID(obstacleSelector.CurrentSelectedObstacle);

                if (obstacle != null)
                {
                    currentlyPlacingObstacle = Instantiate(obstacle.prefab);
                    currentlyPlacingObstacleOBS = currentlyPlacingObstacle.GetComponent<Obstacle>();
                    currentlyPlacingObstacleOBS.ObstacleID = obstacleSelector.CurrentSelectedObstacle;
                    currentlyPlacingObstacleOBS.IsSpecialBuiltObstacle = obstacleSelector.IsSpecialObstacleSelected;
                    currentlyPlacingObstacleOBS.ForbiddenZoneMaterial = forbiddenZoneMaterial;
                    currentlyPlacingObstacleOBS.PlayerOwner = SplitscreenPlayerID;
                    currentlyPlacingObstacleOBS.SetObstaclePlayerColor();
                    // Disabled colliders are not hit by the raycasts above, so the preview cannot
                    // catch its own placement ray.
                    removeCollidersRec(currentlyPlacingObstacle.transform);
                }

                ExitEditMode();
            }

            // Recorded even when the lookup gave null, so the rebuild runs once per change rather
            // than every frame.
            currentlyPlacingID = obstacleSelector.CurrentSelectedObstacle;
        }
    }

    public bool IsPlacingObstacle
    {
        get { return currentlyPlacingID != -1; }
    }

    public override void ExitEditMode()
    {
        // Hides the edit window; the obstacle is released and the selector notified only if the
        // obstacle still reports being edited.
        obstacles3DPreview.IsEditWindowVisible = false;

        if (currentEditedObstacle != null)
        {
            if (currentEditedObstacle.IsBeingEdited)
            {
                currentEditedObstacle.SetBeingEdited(false, false, creditsManager, obstacleEditUI, null);
                currentEditedObstacle = null;

                obstacleSelector.EditModeExited();
            }
        }
    }

    public Obstacle CurrentEditedObstacle
    {
        get { return currentEditedObstacle; }
    }

    public override void ExitPlaceMode()
    {
        obstacles3DPreview.IsEditWindowVisible = false;

        if (currentlyPlacingObstacle != null)
        {
            snappingManager.IsBeingSnappedRightNow = false;

            Destroy(currentlyPlacingObstacle);
            currentlyPlacingObstacle = null;
        }
    }

    /// <summary>
    /// Setting this also shows or hides the pingCasting marker, so the flag and the marker stay in
    /// step.
    /// </summary>
    private bool IsCastingPing
    {
        get { return isCastingPing; }
        set { isCastingPing = value; pingCasting.SetActive(isCastingPing);  }
    }

    private void handlePinging()
    {
        // Pinging exists only when the server reports teams; otherwise any active ping is
        // cancelled.
        if (ServerInfo.AmountOfTeams != 0)
        {
            // The ping button toggles casting only while neither placing nor editing, and starting
            // either one cancels it.
            if (currentlyPlacingID == -1 && currentEditedObstacle == null)
            {
                if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetBuildingPingButtonDown())
                {
                    IsCastingPing = !IsCastingPing;
                }
            }
            else if (IsCastingPing)
            {
                IsCastingPing = false;
            }

            if (IsCastingPing)
            {
                // Same layer exclusions as the placement ray.
                var layerMaskHit = -1;
                layerMaskHit -= LayerMask.GetMask("Yet Placed Obstacle");
                layerMaskHit -= LayerMask.GetMask("ForbiddenZone");
                layerMaskHit -= LayerMask.GetMask("Ignore Raycast");

                Ray ray = new Ray();
                if(inputManager.PlayerInputs[SplitscreenPlayerIndex].Device == -1)
                {
                    ray = cam.ScreenPointToRay(Input.mousePosition);
                }
                else
                {
                    ray = new Ray(cam.transform.position, cam.transform.forward);
                }

                if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMaskHit))
                {
                    // The marker keeps its last position when the ray misses.
                    pingCasting.transform.position = hit.point;
                }

                // Spins the marker at 110 degrees per second about world up.
                pingCasting.transform.Rotate(0, Time.deltaTime * 110f, 0f, Space.World);

                // A click sends the marker's position through the network and ends casting.
                if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down())
                {
                    Debug.Log("Pinging");
                    IsCastingPing = false;
                    network.SendBuildingPing(pingCasting.transform.position);
                }
            }
        }
        else
        {
            if (IsCastingPing)
            {
                IsCastingPing = false;
            }
        }

    }

    private void selectYetPlacedObstacle()
    {
        Ray ray = new Ray();
        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device == -1)
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            ray = new Ray(cam.transform.position, cam.transform.forward);
        }

        var layerMaskHit = LayerMask.GetMask("Yet Placed Obstacle");

        if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMaskHit))
        {
            // Instance ids of the hit and hovered transforms are compared, so hover flags change
            // only when the ray moves to a different obstacle.
            if (currentlyHoveredYPO == null || hit.transform.GetInstanceID() != currentlyHoveredYPO.transform.GetInstanceID())
            {
                if (currentlyHoveredYPO != null)
                {
                    currentlyHoveredYPO.IsHovered = false;
                }

                // The YetPlacedObstacle component is read from the transform that owns the hit
                // collider.
                currentlyHoveredYPO = hit.transform.GetComponent<YetPlacedObstacle>();
                currentlyHoveredYPO.IsHovered = true;
            }
        }
        else
        {
            if (currentlyHoveredYPO != null)
            {
                currentlyHoveredYPO.IsHovered = false;
                currentlyHoveredYPO = null;
            }
        }
    }

    /// <summary>
    /// Disables, rather than removes, each box, sphere and mesh collider on the transform and the
    /// descendants GetComponentsInChildren returns; inactive children are skipped by default, and
    /// other collider types are left as they are.
    /// </summary>
    public static void removeCollidersRec(Transform trans)
    {
        var boxColliders = trans.GetComponentsInChildren<BoxCollider>();
        var meshColliders = trans.GetComponentsInChildren<MeshCollider>();
        var sphereColliders = trans.GetComponentsInChildren<SphereCollider>();

        for (int i = 0; i < boxColliders.Length; i++)
        {
            boxColliders[i].enabled = false;
        }

        for (int i = 0; i < sphereColliders.Length; i++)
        {
            sphereColliders[i].enabled = false;
        }

        for (int i = 0; i < meshColliders.Length; i++)
        {
            meshColliders[i].enabled = false;
        }
    }
}
