/*
 * Holds the runtime state of one placeable obstacle: its edit lifecycle, build credits, placement
 * validity, rendering flags, a pausable sync clock and a byte format for network transfer. Awake
 * gathers child renderers, scale arrows, bounding-box meshes and solid colliders; Start wires up
 * deadly triggers, the Network game-state event and, for map obstacles, the
 * ObstaclesNetworkReceiver. SetBeingEdited drives editing: entering spawns an EditableObstacle and
 * books credits with the CreditsManager, while leaving either registers the obstacle with the
 * BuildingManager or destroys it, depending on CanPlace. Snap and forbidden-zone colliders are
 * switched on when the game enters WAITING and off when it enters GAME. Serialize and DeSerialize
 * share one byte layout, which includes each scale arrow's data in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : MonoBehaviour, IObstacleArrowManager
{
    [Header("Map Obstacle")]
    [SerializeField]
    private int mapObstacleInstanceID;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float raycastOffset;
    /// <summary>
    /// Exposed read-only through CylceSnapColliders; being protected, subclasses can change the
    /// default.
    /// </summary>
    protected bool cylceSnapColliders = true;

    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject editablePrefab;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform boundingBox;

    [SerializeField]
    private Transform parentingTransform;

    [Tooltip("Calculate BB from bounds")]
    [SerializeField]
    private bool autoBB = false;

    /// <summary>
    /// Each entry's whole GameObject is activated or deactivated by enableDisableSnapColliders; the
    /// array itself may be null.
    /// </summary>
    [SerializeField]
    private Transform[] snappColliders;

    /// <summary>
    /// Stays -1 until assigned; map obstacles take their negative mapObstacleInstanceID in Start.
    /// </summary>
    public int InstanceID { get; set; } = -1;

    public int ObstacleID { get; set; } = -1;

    private ObstacleRendering obstacleRendering = new ObstacleRendering();

    public virtual void Apply(IObstacleVisitor visitor)
    {
        visitor.Visit(this);
    }

    [SerializeField]
    private MeshRenderer[] meshesToColor;
    /// <summary>
    /// The EditableObstacle spawned when edit mode is entered; it is destroyed again when edit mode
    /// is left.
    /// </summary>
    private EditableObstacle editable;

    protected Network network;
    private BuildingManager buildingManager;

    /// <summary>
    /// Time since SyncCounter was last set, advanced by Update at 0.68 per second; once it reaches
    /// 1, Update drives syncCounter from it instead of keeping the last set value.
    /// </summary>
    private float syncNotSetFor;

    private DeadlyTrigger[] deadlyTriggers;

    public Transform BoundingBox { get { return boundingBox; } }
    public Transform ParentingTransform { get { return parentingTransform; } }

    public float RaycastPlaceOffset
    {
        get 
        {
            return raycastOffset;
        }
    }

    public void SetMapInstanceID(int mapInstID)
    {
        mapObstacleInstanceID = mapInstID;
    }

    private void Awake()
    {
        // Remove null meshes from meshesToColor list.

        List<MeshRenderer> enumerable = new List<MeshRenderer>();

        // Null entries are dropped and logged, so the renderer list handed to obstacleRendering
        // holds only assigned meshes.
        for (int x = 0; x < meshesToColor.Length; x++)
        {
            if (meshesToColor[x] != null)
            {
                enumerable.Add(meshesToColor[x]);
            }
            else
            {
                Debug.LogError("One meshesToColor was null. " + gameObject.name);
            }
        }

        meshesToColor = enumerable.ToArray();
        // This is the first access to AllMeshRenderers, which caches the result, so renderers
        // added as children later are not included.
        obstacleRendering.SetAllMeshes(AllMeshRenderers);
        obstacleRendering.SetMeshesToColor(meshesToColor);

        // Without an assigned parenting transform, the obstacle's own transform is used, and
        // hadParentingTransform records which case applied for
        // hasObstacleSomewhereNonemptyTransform.
        if (parentingTransform == null)
        {
            hadParentingTransform = false;
            parentingTransform = transform;
        }
        else
        {
            hadParentingTransform = true;
        }

        EditableScaleArrow[] arrows = GetComponentsInChildren<EditableScaleArrow>();

        if (arrows != null)
        {
            // scaleArrows must be set before setupBBMeshTransforms, which iterates it; credits and
            // serialization also rely on it later.
            scaleArrows = arrows;

            // Arrows are told their obstacle only when the bounding box is computed automatically.
            if (autoBB)
            {
                foreach (EditableScaleArrow arrow in arrows)
                {
                    arrow.Obstacle = this;
                }
            }
        }

        setupBBMeshTransforms();
        // Collects colliders from the children present at Awake, after arrows and meshes are
        // known.
        fetchSolidColliders();
    }

    private bool hadParentingTransform;

    // Start is called before the first frame update
    protected void Start()
    {
        // The PlayerOwner setter also fetches these lazily if it runs while the array is still
        // null.
        deadlyTriggers = GetComponentsInChildren<DeadlyTrigger>();

        if (deadlyTriggers == null)
        {
            deadlyTriggers = new DeadlyTrigger[] { };
        }

        for (int x = 0; x < deadlyTriggers.Length; x++)
        {
            deadlyTriggers[x].ParentObstacle = this;
        }

        network = FindObjectOfType<Network>();

        // The subscription keeps snap and forbidden-zone colliders in step with later state
        // changes; OnDestroy removes the handler.
        if (network)
        {
            network.GameStateChange += Network_GameStateChange;
        }

        buildingManager = FindObjectOfType<BuildingManager>();

        // Obstacles that start while the game is WAITING get snap and forbidden-zone colliders; in
        // any other state, scale arrows are hidden and colliders are left as authored.
        if (network != null && network.State == GameState.WAITING)
        {
            enableDisableSnapColliders(true);
            enableDisableForbiddenZoneColliders(true);
        }
        else
        {
            enableDisableScaleArrows(false);
        }

        // Map obstacles receive the owner 255 before registering, and the PlayerOwner setter
        // passes that owner on to every deadly trigger.
        if (mapObstacleInstanceID < 0)
        {
            InstanceID = mapObstacleInstanceID;
            PlayerOwner = 255;

            ObstaclesNetworkReceiver receiver = FindObjectOfType<ObstaclesNetworkReceiver>();

            if (receiver != null)
            {
                receiver.AddMapObstacle(this);
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.WAITING)
        {
            enableDisableSnapColliders(true);
            enableDisableForbiddenZoneColliders(true);
        }
        else if (newState == GameState.GAME)
        {
            // Entering GAME resets the pause offset, turns off glow and removes the building-only
            // colliders.
            syncCounterOffset = 0;
            IsGlowing = false;
            enableDisableSnapColliders(false);
            enableDisableForbiddenZoneColliders(false);
        }
    }

    protected void OnDestroy()
    {
        // Unsubscribing stops the Network event from calling into a destroyed obstacle.
        if (network)
        {
            network.GameStateChange -= Network_GameStateChange;
        }
    }

    /// <summary>
    /// syncCounterOffset is subtracted after unpausing so that the value read resumes where it
    /// stopped; syncCounterPaused is the value frozen at pause time; syncCounter is the raw clock.
    /// </summary>
    private float syncCounterOffset;
    private float syncCounterPaused;
    private float syncCounter;

    public void IncreaseSyncNotSet()
    {
        // Setting this to 1 makes the next Update restart syncCounter from about 0 and run it
        // locally at 0.68 per second.
        syncNotSetFor = 1f;
    }

    // Update is called once per frame
    protected void Update()
    {
        // Example: right after SyncCounter is set, syncNotSetFor is 0 and reaches 1 after about
        // 1.47 s; if no new value arrives by then, syncCounter becomes syncNotSetFor - 1 each
        // frame, so the set value is replaced by a clock starting near 0.
        syncNotSetFor += Time.deltaTime * 0.68f;

        if (syncNotSetFor >= 1)
        {
            // Have to put sync at least 1 sec into the past to interpolate it.
            syncCounter = syncNotSetFor - 1f;
        }

        // This makes sure that the syncCounter just stays the same and doesn't run as long as IsSyncPaused is true
        if (IsSyncPaused)
        {
            syncCounterOffset += Time.deltaTime;
        }
    }

    public float SyncCounter
    {
        get
        {
            // While paused, the frozen value is returned, so the result does not move even though
            // Update keeps changing the fields.
            if (isSyncPaused)
            {
                return syncCounterPaused;
            }

            // Example: paused when syncCounter was 3 and unpaused when it was 7, the offset
            // becomes 4, so this returns 3 and then follows syncCounter's further changes from
            // there.
            return syncCounter - syncCounterOffset;
        }
        set
        {
            syncCounter = value;
            // Resetting the timer keeps Update from overwriting the value just set for about 1.47
            // seconds.
            syncNotSetFor = 0;
        }
    }

    private byte playerOwner;

    public byte PlayerOwner
    {
        get
        {
            return playerOwner;
        }
        set
        {
            playerOwner = value;

            // The setter can run while the triggers have not been fetched yet, so they are looked
            // up here when the array is still null.
            if (deadlyTriggers == null)
            {
                deadlyTriggers = GetComponentsInChildren<DeadlyTrigger>();

                if (deadlyTriggers == null)
                {
                    deadlyTriggers = new DeadlyTrigger[] { };
                }
            }

            for (int x = 0; x < deadlyTriggers.Length; x++)
            {
                // Every deadly trigger is given the new owner whenever this setter runs.
                deadlyTriggers[x].PlayerObstacleOwner = playerOwner;
            }
        }
    }

    public bool IsSpecialBuiltObstacle { get; set; }

    /// <summary>
    /// Enables/Disables the collider on all snapping points that this obstacle has.
    /// </summary>
    /// <param name="enabled">True to enable the colliders, false to disable the colliders.</param>
    private void enableDisableSnapColliders(bool enabled)
    {
        if (snappColliders != null)
        {
            for (int x = 0; x < snappColliders.Length; x++)
            {
                // Toggling the GameObject switches every collider on that snap point, not just one
                // component.
                snappColliders[x].gameObject.SetActive(enabled);
            }
        }
    }

    private GameObject instForbZoneCollider;

    private void enableDisableForbiddenZoneColliders(bool enabled)
    {
        // At most one forbidden-zone child exists at a time; it takes the bounding box's world
        // position and rotation and its local scale, and updateBoundingBox keeps it aligned later.
        if (enabled && instForbZoneCollider == null)
        {
            // Create a child which is a collider which represents the forbidden zone of this colliders bounding box
            instForbZoneCollider = new GameObject("Forbidden Zone");
            instForbZoneCollider.transform.parent = this.transform;
            instForbZoneCollider.transform.position = boundingBox.position;
            instForbZoneCollider.transform.rotation = boundingBox.rotation;
            instForbZoneCollider.transform.localScale = boundingBox.localScale;

            instForbZoneCollider.AddComponent<BoxCollider>();
            instForbZoneCollider.layer = LayerMask.NameToLayer("ForbiddenZone");
        }
        else if (!enabled && instForbZoneCollider != null)
        {
            // Destroy it to as we dont need it anymore.
            Destroy(instForbZoneCollider);
        }
    }

    private void enableDisableScaleArrows(bool enabled)
    {
        // Iterates the arrows collected in Awake.
        foreach (EditableScaleArrow arrows in scaleArrows)
        {
            if (enabled)
            {
                arrows.Enable();
            }
            else
            {
                arrows.Disable();
            }
        }
    }

    public Transform[] SnappColliders { get { return snappColliders; } }
    public Obstacle ParentObstacle { get; set; }

    private bool isSyncPaused;

    public bool IsSyncPaused
    {
        get
        {
            return isSyncPaused;
        }
        set
        {
            bool oldValue = isSyncPaused;
            isSyncPaused = value;

            // Only transitions change the counters; assigning the current value again leaves them
            // untouched.
            if (oldValue == false && isSyncPaused)
            {
                // Pausing now, set syncCounterPaused to current sync counter.
                syncCounterPaused = syncCounter;
            }
            else if (oldValue == true && isSyncPaused == false)
            {
                // Unpausing now, set the offset so that we will continue where we paused.
                syncCounterOffset = syncCounter - syncCounterPaused;
            }

            // Only a real change is passed up, so each parent in a chain is paused or resumed
            // once, and the cascade stops at the first parent already in that state.
            if (ParentObstacle != null && oldValue != isSyncPaused)
            {
                // Cascade

                ParentObstacle.IsSyncPaused = isSyncPaused;
            }
        }
    }

    private bool hasObstacleSomewhereNonemptyTransform(Obstacle obs)
    {
        // Walks up the ParentObstacle chain and succeeds if any obstacle on it had a parenting
        // transform assigned, rather than falling back to its own transform in Awake.
        if (obs.hadParentingTransform)
        {
            return true;
        }

        if (obs.ParentObstacle != null)
        {
            return obs.ParentObstacle.hasObstacleSomewhereNonemptyTransform(obs.ParentObstacle);
        }

        return false;
    }

    public virtual EditableObstacle SetBeingEdited(bool isBeingEdited, bool enterQuickMode, CreditsManager creditsManager, ObstacleEditUI obstacleEditUI, Obstacle parentObstacle)
    {
        // Stored for later updateCost calls.
        this.creditsManager = creditsManager;

        bool oldValue = this.isBeingEdited;
        this.isBeingEdited = isBeingEdited;

        if (isBeingEdited)
        {
            // A parent is kept only if some obstacle in its chain has an assigned parenting
            // transform; otherwise this obstacle is edited without a parent.
            if (parentObstacle != null && hasObstacleSomewhereNonemptyTransform(parentObstacle))
            {
                ParentObstacle = parentObstacle;
                Debug.Log("Is really parenting now");

                // Entering edit pauses the parent's sync clock; leaving edit resumes it further
                // below.
                if (!oldValue & isBeingEdited && ParentObstacle != null)
                {
                    ParentObstacle.IsSyncPaused = true;
                }
            }
            else
            {
                ParentObstacle = null;
            }
        }

        // Arrows are shown while editing and hidden otherwise; this runs on every call, not only
        // on transitions.
        enableDisableScaleArrows(isBeingEdited);

        // Credit manager stuff
        if (isBeingEdited)
        {
            // The BuildingManager may not have been found yet, so it is looked up on demand.
            if (buildingManager == null)
            {
                buildingManager = FindObjectOfType<BuildingManager>();
            }

            // An obstacle that is already built is refunded its full cost, base plus arrow
            // credits; its base cost is then booked as in building and its arrow surcharge
            // restored, so editing it again does not charge twice.
            if (buildingManager.ExistsObstacle(this))
            {
                creditsManager.RefundObstacleCredits(cost());
            }

            creditsManager.AddCreditsObstacleInBuilding(baseCost());
            creditsManager.CreditsAdditionalArrowScaling = AdditionalArrowCredits;
        }

        // Spawn editable.
        if (!oldValue & isBeingEdited)
        {
            // Entering edit detaches the obstacle from any parent transform; a successful leave
            // reattaches it to the parent's parentingTransform.
            transform.parent = null;
            // The spawned editor's properties are set before its Start runs. This false-to-true
            // transition is the only path that returns a non-null editor.
            GameObject spawned = Instantiate(editablePrefab);
            editable = spawned.GetComponent<EditableObstacle>();
            editable.ObstacleEditUI = obstacleEditUI;
            editable.Obstacle = this;
            editable.EnterQuickMode = enterQuickMode;

            return editable;
        }
        else if (oldValue && !isBeingEdited)
        {
            // Destroy editable.
            if (buildingManager == null)
            {
                buildingManager = FindObjectOfType<BuildingManager>();
            }

            // Leaving edit releases the in-building credits and destroys the editor, whose
            // OnDestroy hides the edit UI.
            creditsManager.ClearCreditsObstacleInBuilding();

            Destroy(editable.gameObject);

            if (ParentObstacle != null)
            {
                ParentObstacle.IsSyncPaused = false;
            }

            // Placement is decided here: a placeable obstacle is reparented and registered with
            // the BuildingManager, while an unplaceable one is unregistered and destroyed along
            // with its nested obstacles.
            if (CanPlace())
            {
                transform.parent = ParentObstacle == null ? null : ParentObstacle.parentingTransform;
                buildingManager.AddBuiltObstacle(this);
            }
            else
            {
                if (IsInForbiddenZone)
                {
                    Debug.Log("Didnt add obstacle due to in forbidden zone");
                }
                else if (HasValidConfig == false)
                {
                    Debug.Log("Didnt add obstacle due to invalid configuration");
                }

                DestroyObstacle();
            }
        }

        // Returned for every call that is not a false-to-true transition.
        return null;
    }

    public bool CylceSnapColliders
    {
        get
        {
            return cylceSnapColliders;
        }
    }

    bool isBeingEdited;

    public bool IsBeingEdited { get { return isBeingEdited; } }

    bool isArrowDragging;
    bool isArrowHovering;

    public void updateArrowIsDragging(bool active)
    {
        isArrowDragging = active;
    }

    public void updateArrowIsHovering(bool active)
    {
        isArrowHovering = active;
    }

    private CreditsManager creditsManager;

    /// <summary>
    /// Recomputes the arrow scaling surcharge and commits it only if the build budget stays
    /// non-negative; otherwise it restores the old surcharge and returns false. With no
    /// CreditsManager set, it returns true and changes nothing.
    /// </summary>
    public bool updateCost()
    {
        bool eventCostReduction = false;

        // During the pipes event, obstacles 121 and 122 pay 20% of their arrow costs.
        if (SpecialEvent.CurrentEvent.eventType == SpecialEventType.PIPES_EVENT)
        {
            if (ObstacleID == 121 || ObstacleID == 122)
            {
                eventCostReduction = true;
            }
        }

        if (creditsManager != null)
        {
            int oldCredits = AdditionalArrowCredits;
            double credits = 0;

            foreach (EditableScaleArrow arrows in scaleArrows)
            {
                credits += arrows.Cost() * ((eventCostReduction) ? 0.2f : 1.0f);
            }

            // Example: arrow costs of 10 and 7 under the event give 3.4, which rounds to 3;
            // Math.Round rounds halves to even, so 2.5 becomes 2.
            int newCredits = (int)System.Math.Round(credits);

            creditsManager.CreditsAdditionalArrowScaling = newCredits;

            // The new surcharge is set first so that CreditsLeftToBuild reflects it before the
            // decision.
            if (creditsManager.CreditsLeftToBuild < 0)
            {
                creditsManager.CreditsAdditionalArrowScaling = oldCredits;
                return false;
            }
            else
            {
                AdditionalArrowCredits = newCredits;
                return true;
            }
        }

        return true;
    }

    public int baseCost()
    {
        // Looks up the catalogue entry for ObstacleID, so ObstacleID must name a valid entry
        // before any cost is queried.
        return ObstaclesContainer.Inst.GetObstacleByID(ObstacleID).creditsCost;
    }

    public int cost()
    {
        // The full price used for refunds: base cost plus the surcharge last committed by
        // updateCost.
        return baseCost() + AdditionalArrowCredits;
    }

    public int AdditionalArrowCredits { get; protected set; }

    public bool IsArrowDragging { get { return isArrowDragging; } }
    public bool IsArrowHovering { get { return isArrowHovering; } }

    private EditableScaleArrow[] scaleArrows;

    /// <summary>
    /// Fetches all the solid colliders, i.e. all child colliders that are not on the snapping layer.
    /// </summary>
    private void fetchSolidColliders()
    {
        Collider[] allColliders = GetComponentsInChildren<Collider>();
        List<Collider> solidColliders = new List<Collider>();

        for (int x = 0; x < allColliders.Length; x++)
        {
            // Colliders on the Snapping layer are left out, so only the other colliders count as
            // solid.
            if (allColliders[x].gameObject.layer != LayerMask.NameToLayer("Snapping"))
            { 
                solidColliders.Add(allColliders[x]);
            }
        }

        AllChildColliders = solidColliders.ToArray();
    }

    public Collider[] AllChildColliders { get; protected set; } = new Collider[] { };

    private MeshFilter[] bbMeshes;

    /// <summary>
    /// This setups a variable which specifies which mesh are actually used for computing the bounding box.
    /// It uses all of them except the ones which are controlled by scaling arrows.
    /// </summary>
    private void setupBBMeshTransforms()
    {
        // bbMeshes stays unset unless autoBB is on, and updateBoundingBox reads it only in that
        // case.
        if (autoBB)
        {
            List<MeshFilter> fullList = new List<MeshFilter>(GetComponentsInChildren<MeshFilter>());

            foreach (EditableScaleArrow arrow in scaleArrows)
            {
                MeshFilter fil = arrow.GetComponentInChildren<MeshFilter>();

                if (fil != null)
                {
                    // The first MeshFilter found under each arrow is taken out of the list.
                    fullList.Remove(fil);
                }
            }

            bbMeshes = fullList.ToArray();
        }
    }

    /// <summary>
    /// Updates the boundings box according the what meshes have been specified to be taken into account (See setupBBMeshTransforms)
    /// </summary>
    public void updateBoundingBox()
    {
        if (autoBB)
        {
            if (bbMeshes.Length == 0)
            {
                return;
            }

            // Starting from a zero-size box at the origin means the obstacle's local origin is
            // always inside the result.
            Bounds b = new Bounds(Vector3.zero, Vector3.zero);

            foreach (MeshFilter rend in bbMeshes)
            {
                Transform t = rend.transform;

                foreach (Vector3 v in rend.mesh.vertices)
                {
                    // Each vertex goes from its mesh's local space to world space and back into
                    // this obstacle's local space, so the box is measured in the obstacle's own
                    // space.
                    b.Encapsulate(transform.InverseTransformPoint(t.TransformPoint(v)));
                }
            }

            boundingBox.localPosition = b.center;
            // Example: vertices spanning x from 0.5 to 2 give bounds from 0 to 2, because the
            // origin is included, so center x is 1 and scale x is 2 plus 0.1 padding, which is
            // 2.1.
            boundingBox.localScale = b.size + new Vector3(0.1f, 0.1f, 0.1f);


            // Keeps the forbidden-zone collider matching the recomputed box.
            if (instForbZoneCollider != null)
            {
                instForbZoneCollider.transform.position = boundingBox.position;
                instForbZoneCollider.transform.rotation = boundingBox.rotation;
                instForbZoneCollider.transform.localScale = boundingBox.localScale;
            }
        }
    }

    /// <summary>
    /// Removes obstacle and destroys gameobject this is attached to.
    /// So make sure to call it on destructable objects only.
    /// </summary>
    public void DestroyObstacle()
    {
        // GetComponentsInChildren also returns this obstacle, so the loop skips it by comparing
        // transform IDs, and it is removed after the nested obstacles.
        Obstacle[] obstacles = GetComponentsInChildren<Obstacle>();

        for (int x = 0; x < obstacles.Length; x++)
        {
            if (obstacles[x].transform.GetInstanceID() != transform.GetInstanceID())
            {
                buildingManager.RemoveBuiltObstacle(obstacles[x]);
            }
        }

        buildingManager.RemoveBuiltObstacle(this);

        // Destroying the GameObject also destroys the nested obstacles that were just
        // unregistered.
        Destroy(this.gameObject);
    }

    public void ResetPose(ObstacleEditUI obstacleEditUI, CreditsManager creditsManager)
    {
        // The first call runs the full leave-edit path, which places or destroys the obstacle and
        // settles its credits; the pose is then reset, and edit mode is re-entered if it was
        // active before.
        bool wasBeingEdited = IsBeingEdited;

        SetBeingEdited(false, false, creditsManager, obstacleEditUI, ParentObstacle);

        // Reset Position
        transform.rotation = Quaternion.identity;

        // Reset Scale
        transform.localScale = new Vector3(1, 1, 1);

        SetBeingEdited(wasBeingEdited, false, creditsManager, obstacleEditUI, ParentObstacle);
    }

    /// <summary>
    /// Layout: byte 0 is the owner; bytes 1 to 36 hold local position, local Euler rotation and
    /// local scale as nine floats; byte 37 is the parent flag; if it is 1, bytes 38 to 61 hold the
    /// parent's local position and rotation and bytes 62 to 65 its ObstacleID in big-endian order;
    /// each scale arrow's bytes follow in array order. Floats use BitConverter's platform byte
    /// order.
    /// </summary>
    public virtual byte[] Serialize()
    {
        List<byte> byteList = new List<byte>();

        byteList.Add(PlayerOwner);

        byteList.AddRange(BitConverter.GetBytes(transform.localPosition.x));
        byteList.AddRange(BitConverter.GetBytes(transform.localPosition.y));
        byteList.AddRange(BitConverter.GetBytes(transform.localPosition.z));

        byteList.AddRange(BitConverter.GetBytes(transform.localRotation.eulerAngles.x));
        byteList.AddRange(BitConverter.GetBytes(transform.localRotation.eulerAngles.y));
        byteList.AddRange(BitConverter.GetBytes(transform.localRotation.eulerAngles.z));

        byteList.AddRange(BitConverter.GetBytes(transform.localScale.x));
        byteList.AddRange(BitConverter.GetBytes(transform.localScale.y));
        byteList.AddRange(BitConverter.GetBytes(transform.localScale.z));

        // The flag tells DeSerialize whether the 28 parent bytes follow.
        byteList.Add((ParentObstacle == null) ? (byte)0 : (byte)1);

        if (ParentObstacle != null)
        {
            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localPosition.x));
            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localPosition.y));
            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localPosition.z));

            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localRotation.eulerAngles.x));
            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localRotation.eulerAngles.y));
            byteList.AddRange(BitConverter.GetBytes(ParentObstacle.transform.localRotation.eulerAngles.z));

            byteList.Add((byte)((ParentObstacle.ObstacleID >> 24) & 0xFF));
            byteList.Add((byte)((ParentObstacle.ObstacleID >> 16) & 0xFF));
            byteList.Add((byte)((ParentObstacle.ObstacleID >> 8) & 0xFF));
            byteList.Add((byte)(ParentObstacle.ObstacleID & 0xFF));
        }

        foreach (EditableScaleArrow arrows in scaleArrows)
        {
            byteList.AddRange(arrows.Serialize());
        }

        return byteList.ToArray();
    }

    public virtual int DeSerialize(byte[] bytes)
    {
        // 38 bytes are the minimum without a parent and 66 with one; shorter data is rejected by
        // returning 0 bytes consumed.
        if (bytes == null || bytes.Length < 38 || (bytes[37] == 1 && bytes.Length < 66))
        {
            Debug.LogWarning("Obstacle data too short to deserialize. " + gameObject.name);
            return 0;
        }

        PlayerOwner = bytes[0];
        // The owner is applied first so that the color lookup uses the received player.
        SetObstaclePlayerColor();

        Vector3 posBefore = new Vector3(BitConverter.ToSingle(bytes, 1), BitConverter.ToSingle(bytes, 5), BitConverter.ToSingle(bytes, 9));
        Vector3 rotBefore = new Vector3(BitConverter.ToSingle(bytes, 13), BitConverter.ToSingle(bytes, 17), BitConverter.ToSingle(bytes, 21));
        Vector3 scaleBefore = new Vector3(BitConverter.ToSingle(bytes, 25), BitConverter.ToSingle(bytes, 29), BitConverter.ToSingle(bytes, 33));

        transform.position = posBefore;
        transform.rotation = Quaternion.Euler(rotBefore);
        transform.localScale = scaleBefore;

        int count = 0;

        if (bytes[37] == 1)
        {
            // Has Parent Obstacle

            count += 28;

            // Parenting is not resolved here; a separate ObstacleParentFinder object is given the
            // parent's pose and ID, together with this obstacle's pose and a reference to it.
            GameObject parentFinder = new GameObject("Obstacle Parent Finder");
            ObstacleParentFinder finder = parentFinder.AddComponent<ObstacleParentFinder>();

            Vector3 posParent = new Vector3(BitConverter.ToSingle(bytes, 38), BitConverter.ToSingle(bytes, 42), BitConverter.ToSingle(bytes, 46));
            Vector3 rotParent = new Vector3(BitConverter.ToSingle(bytes, 50), BitConverter.ToSingle(bytes, 54), BitConverter.ToSingle(bytes, 58));
            // Reassembles the big-endian ID written by Serialize.
            int obstacleId = (bytes[62] << 24) | (bytes[63] << 16) | (bytes[64] << 8) | (bytes[65]);

            finder.ParentPosition = posParent;
            finder.ParentRotation = rotParent;
            finder.ParentObstacleID = obstacleId;

            finder.ChildPosition = posBefore;
            finder.ChildRotation = rotBefore;
            finder.ChildScale = scaleBefore;

            finder.ChildObstacle = this;
        }

        // Arrow data starts at byte 38, or at 66 with a parent, since count holds the 28 parent
        // bytes.
        int arrowStart = 37 + 1 + count;

        foreach (EditableScaleArrow arrows in scaleArrows)
        {
            // Each arrow returns how many bytes it consumed, which advances the offset. Example:
            // with no parent and two arrows of 8 bytes each, reading ends at 54.
            arrowStart += arrows.DeSerialize(bytes, arrowStart);
        }

        // The offset just past the data read, where a caller or override can continue.
        return arrowStart;
    }

    protected void SendPassthroughData(byte[] data)
    {
        // Uses the Network reference found in Start or in SetObstaclePlayerColor.
        network.SendObstaclePassthroughData(this, data);
    }

    /// <summary>
    /// The base class ignores passthrough data.
    /// </summary>
    public virtual void ReceivePassthroughData(byte[] data)
    {
    }

    public MeshRenderer[] AllMeshRenderers
    {
        get
        {
            // Fetched once and cached; the first access happens in Awake.
            if (allMeshRenderers == null)
            {
                allMeshRenderers = GetComponentsInChildren<MeshRenderer>();
            }

            return allMeshRenderers;
        }
    }

    private Color color = Color.grey;
    private MeshRenderer[] allMeshRenderers;
    private bool hasValidConfig = true;
    private bool isSemiTransparent;
    private bool shopHoverMode;

    public bool IsSemiTransparent
    {
        get { return isSemiTransparent; }
        set
        {
            // Rendering is updated only when the value changes.
            if (isSemiTransparent != value)
            {
                isSemiTransparent = value;
                obstacleRendering.IsSemiTransparent = value;
            }
        }
    }
    public bool ShopHoverMode
    {
        get { return shopHoverMode; }
        set
        {
            // Rendering is updated only when the value changes.
            if (shopHoverMode != value)
            {
                shopHoverMode = value;
                obstacleRendering.ShopHoverMode = value;
            }
        }
    }

    public Color Color
    {
        get
        {
            return color;
        }
        set
        {
            // The rendering color is pushed only on change, but semi-transparency is cleared on
            // every assignment.
            if (color != value)
            {
                color = value;
                obstacleRendering.SetPlayerColor(color);
            }

            IsSemiTransparent = false;
        }
    }

    public void SetObstaclePlayerColor()
    {
        // Network is fetched again on each call, which also refreshes the field that
        // SendPassthroughData uses.
        network = FindObjectOfType<Network>();

        if (network)
        {
            PlayerInfo info = network.GetPlayer(PlayerOwner);

            if (info != null)
            {
                byte team = info.team;

                // Assign player color
                if (ServerInfo.AmountOfTeams <= 1)
                {
                    if (TrailerReplay.overrideBuildingSkinColorIndexStatic != -1)
                    {
                        // Random.Range with integer arguments excludes the maximum, so this picks
                        // one of skins 0 to 9.
                        Color = Skins.Inst.skins[UnityEngine.Random.Range(0, 10)].skinColor;
                    }
                    else if (network.GetPlayer(PlayerOwner).skin >= 0)
                    {
                        Color = Skins.Inst.skins[network.GetPlayer(PlayerOwner).skin].skinColor;
                    }
                    else
                    {
                        // A negative skin index selects the custom skin, whose color is Item2 of
                        // the loaded tuple.
                        Color = CustomSkins.LoadSkin(network.GetPlayer(PlayerOwner)).Item2;
                    }
                }
                else
                {
                    Color = TeamColors.Inst.teamMaterials[team].color;
                }
            }
        }
    }

    public Material ForbiddenZoneMaterial { get; set; }
    private bool isInForbiddenZone;

    public bool IsInForbiddenZone
    {
        get
        {
            return isInForbiddenZone;
        }
        set
        {
            bool oldValue = isInForbiddenZone;
            isInForbiddenZone = value;

            // Rendering and the destroy check run only on a real change.
            if (oldValue != isInForbiddenZone)
            {
                refreshValidityRendering();
            }
        }
    }

    protected bool HasValidConfig
    {
        get
        {
            return hasValidConfig;
        }
        set
        {
            if (value != hasValidConfig)
            {
                hasValidConfig = value;
                refreshValidityRendering();
            }
        }
    }

    protected void refreshValidityRendering()
    {
        // When placement becomes invalid, a built obstacle that is not being edited is
        // unregistered and destroyed with a sound; while it is being edited, only the forbidden
        // look is applied.
        if (!CanPlace())
        {
            // Destroy obstacle if it is in forbidden zone.
            if (IsBeingEdited == false && buildingManager.ExistsObstacle(this))
            {
                Debug.LogError("Obstacle which is not being edited is in forbidden zone");

                AudioManager.Play("Obstacle_Forbidden_Zone");
                DestroyObstacle();
            }

            obstacleRendering.IsForbidden = true;
        }
        else
        {
            obstacleRendering.IsForbidden = false;
        }
    }

    public bool CanPlace()
    {
        // Both a valid configuration and not being in any forbidden zone are required.
        return HasValidConfig && !IsInForbiddenZone;
    }

    private bool isGlowing;

    public bool IsGlowing
    {
        get
        {
            return isGlowing;
        }
        set
        {
            // The glow is forwarded only on change; entering GAME clears it.
            if (isGlowing != value)
            {
                isGlowing = value;
                obstacleRendering.IsGlowing = isGlowing;
            }
        }
    }
}
