/*
 * Shows a remote player from network updates: callers push Position, Rotation, Velocity and
 * AngularVelocity through setters that fill ring buffers, and Update or FixedUpdate move the
 * transform toward those targets. In NORMAL mode the transform is lerped toward the averaged
 * position, with an extra low-pass and a Rigidbody velocity when useFixedUpdate is set; in PING
 * mode it slides from where it was to the latest target over the mean gap between position
 * updates. The Skin setter swaps the material, trail, hat and skin mesh, and Update retries a
 * custom skin once a second until its data has fully arrived. Update also drives the jump and
 * spawn scale animations of the mesh, and FixedUpdate polls the game state to recolor the name
 * label and hide or restore trails. Start must run before AngularVelocity or
 * SetParticleEffectsByte are used, since they rely on components it looks up.
 */
using UnityEngine;
using TMPro;

public class OtherPlayer : MonoBehaviour
{
    [Space][Header("References")]
    [SerializeField]
    private Transform playernameParent;
    private Color normalTextColor = Color.black;
    [SerializeField]
    private MeshRenderer meshRenderer;
    [Space]
    [SerializeField]
    private AnimationCurve spawnAnimCurve;
    /// <summary>
    /// Progress of the spawn scale animation from 0 to 1; Update sets it to -1 when finished, and
    /// any value below -0.5 stops the animation.
    /// </summary>
    private float spawnS = 0f;

    [SerializeField]
    private float lerpRate = 12;
    [SerializeField]
    private float minLerpVelocity = 0.2f;
    [SerializeField]
    private float rotationLerpRate = 12;
    [SerializeField]
    private float lerpUpdate = 0.1f;
    [SerializeField]
    private int lowPassSize = 6;
    [SerializeField]
    private float spawnAnimTime = 0.6f;

    public ParticleSystem[] TrailParticleSystems { get; protected set; } = new ParticleSystem[0];

    public TrailRenderer[] TrailRenderers { get; protected set; } = new TrailRenderer[0];

    private Network network;

    private GameObject trailParticles;

    /// <summary>
    /// Ring buffers of the latest network samples; each setter writes at its index and wraps it,
    /// and the matching average getter divides the sum by the full array length.
    /// </summary>
    private int avgPosIndex = 0;
    private Vector3[] avgPos = new Vector3[16];
    private int avgVelIndex = 0;
    private Vector3[] avgVel = new Vector3[16];
    private int avgRotIndex = 0;
    private Vector3[] avgRot = new Vector3[16];
    private int lowPassIndex = 0;
    /// <summary>
    /// Resized to lowPassSize in Start and used only by the fixed-update path of NORMAL mode.
    /// </summary>
    private Vector3[] lowPass = new Vector3[8];

    private Vector3 destPos = Vector3.zero;
    private Vector3 destRot = Vector3.zero;
    private Vector3 velocity = Vector3.zero;
    private Vector3 angularVelocity = Vector3.zero;

    private Transform meshTransform;
    private Rigidbody rig;

    [SerializeField]
    private InterpolationMethod interpolationMethod;
    [SerializeField]
    public bool useFixedUpdate = false;

    private string playername = "";

    private float jumpAnimS = 0;

    private PlayerGroundedEffectParticles particleEffects;

    /// <summary>
    /// Seconds since the last Position set; each Position set stores it in pingsAvg and restarts
    /// it, so AveragePing is the mean gap between updates rather than a measured round trip.
    /// </summary>
    private float curPingCounter = 0;
    private int pingAvgIndex = 0;
    private float[] pingsAvg = new float[16];
    /// <summary>
    /// Start and end of the current PING-mode slide, captured by the Position and Rotation setters;
    /// pingMoveS is the 0 to 1 progress between them.
    /// </summary>
    private Vector3 pingStartPos = Vector3.zero;
    private Vector3 pingDestPos = Vector3.zero;
    private Vector3 pingStartRot = Vector3.zero;
    private Vector3 pingDestRot = Vector3.zero;
    private float pingMoveS = 0;

    /// <summary>
    /// Set when a custom skin was requested before its data was complete; Update then sets Skin to
    /// -1 again once a second until it applies.
    /// </summary>
    private bool pendingCustomSkin = false;
    private float pendingCustomSkinCounter = 0;
    private GameObject instSkinMesh;

    /// <summary>
    /// Seconds accumulated toward the next game-state poll in FixedUpdate; oldState holds the state
    /// seen at the last change.
    /// </summary>
    private float stateChecker = 0f;
    private GameState oldState = GameState.NONE;

    private int horn = -1;
    private float currentTurnDegree = 0;
    private float currentTurnDegreeX = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Keeps the label's authored color so it can be restored when there is at most one team.
        normalTextColor = playernameParent.GetComponentInChildren<TextMeshPro>().color;
        network = FindObjectOfType<Network>();
        EmoteHandler = GetComponent<EmoteHandler>();
        particleEffects = GetComponent<PlayerGroundedEffectParticles>();

        meshTransform = meshRenderer.transform;

        rig = GetComponent<Rigidbody>();

        // Reallocating discards earlier samples; avgPos, avgRot and pingsAvg keep their 16 slots.
        lowPass = new Vector3[lowPassSize];
        avgVel = new Vector3[lowPassSize];

        // Detaches the name label so it no longer moves or rotates with this object.
        playernameParent.parent = null;
    }

    private void FixedUpdate()
    {
        stateChecker += Time.fixedDeltaTime;
        // The state is checked every 0.2 seconds of fixed time, and the recolor and trail changes
        // below run only when it differs from the last one seen.
        if (stateChecker >= 0.2f)
        {
            stateChecker = 0;
            if (oldState != network.State)
            {
                if (network.State == GameState.TRANSITION_TO_START)
                {
                    // With more than one team the label takes the color of the team material
                    // indexed by PlayerInfo.team; a player not found in Network keeps its current
                    // label color.
                    if (ServerInfo.AmountOfTeams <= 1)
                    {
                        playernameParent.GetComponentInChildren<TextMeshPro>().color = normalTextColor;
                    }
                    else
                    {
                        PlayerInfo info = network.GetPlayer(PlayerID);
                        if (info != null)
                        {
                            Color teamColor = TeamColors.Inst.teamMaterials[info.team].color;
                            playernameParent.GetComponentInChildren<TextMeshPro>().color = teamColor;
                        }
                    }
                }

                // A TrailRenderer time of 0 draws no trail, so trails are hidden while players are
                // set up for the start and restored to 5 seconds in every other state.
                if (network.State == GameState.ALL_READY || network.State == GameState.TRANSITION_TO_START)
                {
                    if(TrailRenderers != null)
                    {
                        for (int i = 0; i < TrailRenderers.Length; i++)
                        {
                            TrailRenderers[i].time = 0;
                        }
                    }
                }
                else
                {
                    if (TrailRenderers != null)
                    {
                        for (int i = 0; i < TrailRenderers.Length; i++)
                        {
                            TrailRenderers[i].time = 5;
                        }
                    }
                }

                oldState = network.State;
            }
        }



        if(interpolationMethod == InterpolationMethod.NORMAL)
        {
            if (useFixedUpdate)
            {
                // Rotation closes lerpUpdate of the gap each step, and the position is the mean of
                // the last lowPass.Length points, each lerpUpdate of the way from the current
                // position to PositionAverage. With lowPassSize 6 and lerpUpdate 0.1, each step
                // adds a point 10% toward the target and the transform lands on the mean of the
                // last six such points.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(destRot), lerpUpdate);

                lowPassIndex++;
                lowPassIndex %= lowPass.Length;
                lowPass[lowPassIndex] = Vector3.Lerp(transform.position, PositionAverage, lerpUpdate);
                Vector3 pos = Vector3.zero;
                for (int i = 0; i < lowPass.Length; i++) { pos += lowPass[i]; }
                transform.position = pos / lowPass.Length;

                // The body's velocity is overwritten every step with the mean of the avgVel
                // buffer.
                rig.velocity = VelocityAverage;
            }
        }
        else
        {
            switch (interpolationMethod)
            {
                default:
                    break;
            }
        } 
    }

    // Update is called once per frame
    void Update()
    {
        if(interpolationMethod == InterpolationMethod.NORMAL)
        {
            if (!useFixedUpdate)
            {
                // Each frame closes lerpUpdate (0.1 by default) of the remaining gap to
                // PositionAverage and to destRot.
                transform.position = Vector3.Lerp(transform.position, PositionAverage, lerpUpdate);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(destRot), lerpUpdate);
            }
        }
        else switch (interpolationMethod)
        {
            case InterpolationMethod.PING:
                // Progress advances so a slide takes AveragePing seconds: if updates come every
                // 0.1 s, a 0.016 s frame adds 0.16 and the target is reached after about seven
                // frames. An AveragePing of zero gives an infinite step, which the clamp turns
                // into 1.
                pingMoveS += Time.deltaTime / AveragePing;
                pingMoveS = Mathf.Clamp(pingMoveS, 0, 1f);
                transform.position = Vector3.Lerp(pingStartPos, pingDestPos, pingMoveS);
                transform.rotation = Quaternion.Lerp(Quaternion.Euler(pingStartRot), Quaternion.Euler(pingDestRot), pingMoveS);
                break;
            default:
                break;
        }

        // Time since the last Position set; the Position setter consumes and resets it.
        curPingCounter += Time.deltaTime;

        // jumpAnimS runs from 0, set by ExecuteJumpAnimation, to just past 1 while the mesh scale
        // follows the shared PlayerMovement.JumpAnimation curve; after that the last scale stays.
        if (jumpAnimS <= 1)
        {
            jumpAnimS += Time.deltaTime;
            meshTransform.localScale = new Vector3(1, 1, 1) * PlayerMovement.JumpAnimation.Evaluate(jumpAnimS);
        }

        // Runs after the jump block, so while active it overrides the jump scale with the curve's
        // end value times spawnAnimCurve; on reaching 1 it stores the sentinel -1 and leaves the
        // plain end-of-jump scale.
        if (spawnS >= -0.5f)
        {
            spawnS += Time.deltaTime / spawnAnimTime;
            spawnS = Mathf.Clamp(spawnS, 0, 1);
            meshTransform.localScale = new Vector3(1, 1, 1) * PlayerMovement.JumpAnimation.Evaluate(1) * spawnAnimCurve.Evaluate(spawnS);
            if (spawnS >= 1)
            {
                spawnS = -1;
                meshTransform.localScale = new Vector3(1, 1, 1) * PlayerMovement.JumpAnimation.Evaluate(1);
            }
        }

        // Setting Skin to -1 again applies the custom skin once Network reports
        // CustomSkinCompletelyReceived for this player.
        if (pendingCustomSkin)
        {
            pendingCustomSkinCounter += Time.deltaTime;
            if(pendingCustomSkinCounter >= 1)
            {
                pendingCustomSkinCounter = 0;
                Skin = -1;
            }
        }
    }

    /// <summary>
    /// Forwards the byte to the PlayerGroundedEffectParticles component found in Start.
    /// </summary>
    public void SetParticleEffectsByte(byte particleEffectsByte)
    {
        particleEffects.ParticlesEnabledByte = particleEffectsByte;
    }

    public Transform PlayernameTextTrans { get { return playernameParent; } }

    public Color CustomSkinMainColor { get; set; } = Color.white;

    private int skin = -1;
    /// <summary>
    /// Index into Skins.Inst.skins, or a negative value for the player's custom skin.
    /// </summary>
    public int Skin
    {
        get
        {
            return skin;
        }
        set
        {
            // Read before any change so a custom skin is applied only when an earlier try left it
            // pending or the skin changed to it.
            bool wasPendingCustomSkin = pendingCustomSkin;
            int oldSkin = skin;
            skin = value;

            // Falls back to a MeshRenderer on this object when none was assigned.
            if (meshRenderer == null)
            {
                meshRenderer = GetComponent<MeshRenderer>();
            }
            // A catalog skin applies its shared material at once and clears any pending custom
            // skin.
            if(skin >= 0)
            {
                meshRenderer.sharedMaterial = Skins.Inst.skins[skin].skinMaterial;
                pendingCustomSkin = false;
            }
            else if(network != null && network.GetPlayer(PlayerID) != null && network.GetPlayer(PlayerID).CustomSkinCompletelyReceived)
            {
                // The custom skin is rebuilt only on a retry or when switching from another skin,
                // so repeated -1 sets after it applied change nothing.
                if(wasPendingCustomSkin || skin != oldSkin)
                {
                    Debug.Log("Custom skin applied");
                    pendingCustomSkin = false;

                    meshRenderer.sharedMaterial = CustomSkins.CustomSkin(network.GetPlayer(PlayerID));



                    //Destroy Trail Particles
                    if (trailParticles != null)
                    {
                        Destroy(trailParticles);
                    }
                    // Custom skins reuse the trail prefab of catalog skin 0, tinted with the main
                    // color from LoadSkin; that color is also stored on the PlayerInfo, where
                    // PlayerDieDetector reads it, and on CustomSkinMainColor.
                    trailParticles = Instantiate(Skins.Inst.skins[0].prefabTrail, transform);
                    trailParticles.transform.localPosition = Vector3.zero;
                    trailParticles.transform.localRotation = Quaternion.identity;

                    (_, Color skinColor, _) = CustomSkins.LoadSkin(network.GetPlayer(PlayerID));
                    trailParticles.GetComponent<TrailWrapper>().Color = skinColor;
                    network.GetPlayer(PlayerID).customSkinMainColor = skinColor;
                    CustomSkinMainColor = skinColor;

                    TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;
                }
            }
            else
            {
                // Custom skin data incomplete or no Network yet: mark it pending so Update retries
                // every second.
                pendingCustomSkin = true;
            }

            // Only a change to a different catalog skin rebuilds the trail, hat and skin mesh;
            // setting the same index again only reapplies the material.
            if (skin >= 0 && skin != oldSkin)
            {
                //Destroy Trail Particles
                if(trailParticles != null)
                {
                    Destroy(trailParticles);
                }
                trailParticles = Instantiate(Skins.Inst.skins[skin].prefabTrail, transform);
                trailParticles.transform.localPosition = Vector3.zero;
                trailParticles.transform.localRotation = Quaternion.identity;
                trailParticles.GetComponent<TrailWrapper>().Color = Skins.Inst.skins[skin].skinColor;
                TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;

                //Add Hat
                if (LeaderboardsManager.Inst != null && Network.Inst.GetPlayer(PlayerID) != null && Network.Inst.GetPlayer(PlayerID).cSteamID == LeaderboardsManager.Inst.LastWeeklyWinnerSteamID.m_SteamID)
                {
                    GameObject hatInst = Instantiate(Skins.Inst.prefabHatCrown, transform);
                    hatInst.transform.localScale = new Vector3(1, 1, 1);
                    InstHat = hatInst;
                }
                else if(Skins.Inst.skins[skin].prefabHat != null)
                {
                    GameObject hatInst = Instantiate(Skins.Inst.skins[skin].prefabHat, transform);
                    hatInst.transform.localScale = new Vector3(1, 1, 1);
                    InstHat = hatInst;
                }

                //Instantiate Skin Mesh Prefab
                if(instSkinMesh != null)
                {
                    Destroy(instSkinMesh);
                }
                // The base renderer stays visible unless the skin has its own mesh prefab, which
                // is placed under the renderer's transform at identity pose and unit scale and
                // then hides the renderer.
                meshRenderer.enabled = true;
                if(Skins.Inst.skins[skin].skinMeshPrefab != null)
                {
                    GameObject skinMeshInst = Instantiate(Skins.Inst.skins[skin].skinMeshPrefab, meshRenderer.transform);
                    skinMeshInst.transform.localPosition = Vector3.zero;
                    skinMeshInst.transform.localRotation = Quaternion.identity;
                    skinMeshInst.transform.localScale = new Vector3(1, 1, 1);
                    instSkinMesh = skinMeshInst;

                    meshRenderer.enabled = false;
                }
            }
        }
    }

    public int Horn
    {
        get
        {
            return horn;
        }
        set
        {
            horn = value;
        }
    }

    public byte PlayerID { get; set; } = 0;

    /// <summary>
    /// Each network position goes into avgPos, becomes the new PING-mode destination with the
    /// current transform position as start, and closes the current update-gap sample.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return destPos;
        }
        set
        {
            destPos = value;
            avgPos[avgPosIndex] = destPos;
            avgPosIndex++;
            avgPosIndex %= avgPos.Length;

            pingStartPos = transform.position;
            pingDestPos = destPos;
            pingMoveS = 0;

            // The time since the previous Position set becomes one of 16 samples for AveragePing.
            pingsAvg[pingAvgIndex] = curPingCounter;
            pingAvgIndex++;
            pingAvgIndex %= pingsAvg.Length;
            curPingCounter = 0;
        }
    }

    public Vector3 PositionAverage
    {
        get
        {
            Vector3 avg = Vector3.zero;
            for (int i = 0; i < avgPos.Length; i++)
            {
                avg += avgPos[i];
            }
            return avg / avgPos.Length;
        }
    }

    /// <summary>
    /// Mean gap in seconds over the 16 stored Position intervals; PING mode uses it as the length
    /// of each slide.
    /// </summary>
    public float AveragePing
    {
        get
        {
            float avg = 0;
            for(int i = 0; i < pingsAvg.Length; i++)
            {
                avg += pingsAvg[i];
            }
            return avg / pingsAvg.Length;
        }
    }

    public Vector3 Rotation
    {
        get
        {
            return destRot;
        }
        set
        {
            destRot = value;
            avgRot[avgRotIndex] = destRot;
            avgRotIndex++;
            avgRotIndex %= avgRot.Length;

            // Rotation shares pingMoveS with position, and only the Position setter resets it; the
            // rotation slide starts from the current rotation.
            pingStartRot = transform.rotation.eulerAngles;
            pingDestRot = destRot;
        }
    }

    public Vector3 RotationAverage
    {
        get
        {
            Vector3 avg = Vector3.zero;
            for (int i = 0; i < avgRot.Length; i++)
            {
                avg += avgRot[i];
            }
            return avg / avgRot.Length;
        }
    }

    /// <summary>
    /// Only the fixed-update path of NORMAL mode reads the averaged velocity; after Start the
    /// buffer holds lowPassSize samples.
    /// </summary>
    public Vector3 Velocity
    {
        get
        {
            return velocity;
        }
        set
        {
            velocity = value;

            avgVel[avgVelIndex] = velocity;
            avgVelIndex++;
            avgVelIndex %= avgVel.Length;
        }
    }

    public Vector3 VelocityAverage
    {
        get
        {
            Vector3 avg = Vector3.zero;
            for (int i = 0; i < avgVel.Length; i++)
            {
                avg += avgVel[i];
            }
            return avg / avgVel.Length;
        }
    }

    /// <summary>
    /// Written straight to the Rigidbody, so rig must already have been found by Start.
    /// </summary>
    public Vector3 AngularVelocity
    {
        get
        {
            return angularVelocity;
        }
        set
        {
            angularVelocity = value;
            rig.angularVelocity = angularVelocity;
        }
    }

    public float CurrentTurnDegree
    {
        get
        {
            return currentTurnDegree;
        }
        set
        {
            currentTurnDegree = value;
        }
    }

    public float CurrentTurnDegreeX
    {
        get
        {
            return currentTurnDegreeX;
        }
        set
        {
            currentTurnDegreeX = value;
        }
    }

    /// <summary>
    /// Restarts the jump scale animation from the beginning of the curve.
    /// </summary>
    public void ExecuteJumpAnimation()
    {
        jumpAnimS = 0;
    }

    /// <summary>
    /// Also writes the name into the TextMeshPro under the detached label.
    /// </summary>
    public string Playername
    {
        get
        {
            return playername;
        }
        set
        {
            playername = value;
            playernameParent.GetComponentInChildren<TextMeshPro>().text = playername;
        }
    }

    public GameObject InstHat { get; protected set; } = null;
    public MeshRenderer MeshRenderer { get { return meshRenderer; } }
    public EmoteHandler EmoteHandler { get; protected set; } = null;

    /// <summary>
    /// The label was unparented in Start, so it is not destroyed with this object and is removed
    /// here explicitly.
    /// </summary>
    private void OnDestroy()
    {
        if (playernameParent)
            Destroy(playernameParent.gameObject);
    }
}
