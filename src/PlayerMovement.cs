/*
 * Local player controller that hands physics and input to a swappable PlayerMovementStrategy and
 * rebinds it to this player's rigidbody, input, network and detectors on every setStrategy call.
 * Awake copies the inspector tuning into two free-movement strategies. Start gathers components,
 * subscribes to network game state changes and activates the free strategy; Update and FixedUpdate
 * forward to whichever strategy is active. State changes respawn the player, clear velocities and
 * choose strategies, while Update sends the pose at a fixed rate, handles the horn, plays the jump
 * scale animation and records velocity history. The reset methods teleport to checkpoints and
 * freeze the rigidbody for a while, and Skin applies materials, trails, hats and meshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class PlayerMovement : MonoBehaviour, IPlayerMovement
{
    [Header("Settings")]
    [SerializeField]
    private float standardForce = 1;
    [SerializeField]
    private float jumpStrength = 1;
    [SerializeField]
    private float jumpCooldown = 1;
    [SerializeField]
    private float maxSpeed = 1;
    [SerializeField]
    private float flatMaxSpeed = 1;
    [SerializeField]
    private float flatAngularEpsilon = 1;
    [SerializeField]
    private float flatAcceleratorFactor = 1;
    [SerializeField]
    private bool prejumpEnabled = false;
    [SerializeField]
    private float prejumpTime = 1;
    [SerializeField]
    private float prejumpBoost = 1;
    [SerializeField]
    private float deadTimeFrozen = 1;
    [SerializeField]
    private float angularBrake = 1;
    [SerializeField]
    private AnimationCurve jumpAnimation;
    [SerializeField]
    private float landingSoundVelThresh = 1;

    /// <summary>
    /// Static, so all instances share it and the last Awake to run sets it.
    /// </summary>
    public static AnimationCurve JumpAnimation
    {
        get; protected set;
    }

    
    /// <summary>
    /// resetTo raises this with the position before the teleport and always with
    /// DeathCause.UNKNOWN.
    /// </summary>
    public delegate void DieEvent(Vector3 deathPosition, DeathCause deathCause);
    public event DieEvent PlayerDie;

    [Space]
    [Header("Network Settings")]
    [SerializeField]
    private float poseSendRate = 0.1f;

    public Color CustomSkinMainColor { get; set; } = Color.white;

    [Space]
    [Header("References")]
    [SerializeField]
    private CameraMovement cameraMovement;
    [SerializeField]
    private MeshRenderer meshRenderer;
    /// <summary>
    /// Current trail object; each skin change destroys it and creates a new one.
    /// </summary>
    private GameObject trailParticles;

    /// <summary>
    /// Empty until a skin creates a trail.
    /// </summary>
    public ParticleSystem[] TrailParticleSystems{ get; protected set; } = new ParticleSystem[0];
    public TrailRenderer[] TrailRenderers{ get; protected set; } = new TrailRenderer[0];

    private ElvizoInputManager inputManager;
    private ChatManager chatManager;
    private GUIPlayerCubePreviews guiPlayerCubePreview;
    private PlayerGroundedEffectParticles playerEffectParticles;


    private Transform meshTransform;


    private Network network;

    private bool isConnected = false;

    private float poseSendCounter = 0;

    Rigidbody rig;
    PlayerGroundDetector groundDetector;
    private PlayerCheckpointManager checkpointManager;

    private Material selfMaterial;
    private Color colorNormal;

    private PlayerTouchDetector playerTouchDetector;

    /// <summary>
    /// Seconds left during which FixedUpdate holds the rigidbody at FreezeAll.
    /// </summary>
    private float constraintPlayerFor = 0;

    /// <summary>
    /// Starts at 0, so the scale animation also plays once after spawning.
    /// </summary>
    private float jumpAnimS = 0; // Animation index

    /// <summary>
    /// Negative values select custom skins through -1 - skin.
    /// </summary>
    int skin = -1;

    private PlayerMovementStrategy strat = null;

    PlayerMovementFree freeStrat = new PlayerMovementFree();

    PlayerMovementFreeNoMouse freeStratNoMouse = new PlayerMovementFreeNoMouse();

    private Transform skillResetPose;

    /// <summary>
    /// Counts turnDegrees() steps (45°) in camera mode 0; it is not wrapped, so it can pass 7 or go
    /// negative.
    /// </summary>
    private int _currentTurnDegree = 0;
    /// <summary>
    /// Awake is also called from the SplitscreenPlayerIndex setter, which can run before Unity's
    /// own Awake; this flag makes the setup run once.
    /// </summary>
    private bool inited = false;
    private void Awake(){
        if(!inited){
            inited = true;
            inputManager = FindObjectOfType<ElvizoInputManager>();
            EmoteHandler = GetComponent<EmoteHandler>();

            playerEffectParticles = GetComponent<PlayerGroundedEffectParticles>();

            chatManager = FindObjectOfType<ChatManager>();

            JumpAnimation = jumpAnimation;

            // Both strategies get identical tuning.
            freeStrat.StandardForce = standardForce;
            freeStrat.JumpStrength = jumpStrength;
            freeStrat.JumpCooldown = jumpCooldown;
            freeStrat.MaxSpeed = maxSpeed;
            freeStrat.FlatMaxSpeed = flatMaxSpeed;
            freeStrat.FlatAngularEpsilon = flatAngularEpsilon;
            freeStrat.FlatAccelerationFactor = flatAcceleratorFactor;

            freeStrat.PrejumpEnabled = prejumpEnabled;
            freeStrat.PrejumpTime = prejumpTime;
            freeStrat.PrejumpBoost = prejumpBoost;
            freeStrat.AngularBrake = angularBrake;

            freeStratNoMouse.StandardForce = standardForce;
            freeStratNoMouse.JumpStrength = jumpStrength;
            freeStratNoMouse.JumpCooldown = jumpCooldown;
            freeStratNoMouse.MaxSpeed = maxSpeed;
            freeStratNoMouse.FlatMaxSpeed = flatMaxSpeed;
            freeStratNoMouse.FlatAngularEpsilon = flatAngularEpsilon;
            freeStratNoMouse.FlatAccelerationFactor = flatAcceleratorFactor;

            freeStratNoMouse.PrejumpEnabled = prejumpEnabled;
            freeStratNoMouse.PrejumpTime = prejumpTime;
            freeStratNoMouse.PrejumpBoost = prejumpBoost;
            freeStratNoMouse.AngularBrake = angularBrake;
        }
    }
    /// <summary>
    /// Applies the same tuning to a strategy created elsewhere and returns that same instance.
    /// </summary>
    public PlayerMovementFree FillFreeStratWithValues(PlayerMovementFree freeStrategy){
        freeStrategy.StandardForce = standardForce;
        freeStrategy.JumpStrength = jumpStrength;
        freeStrategy.JumpCooldown = jumpCooldown;
        freeStrategy.MaxSpeed = maxSpeed;
        freeStrategy.FlatMaxSpeed = flatMaxSpeed;
        freeStrategy.FlatAngularEpsilon = flatAngularEpsilon;
        freeStrategy.FlatAccelerationFactor = flatAcceleratorFactor;

        freeStrategy.PrejumpEnabled = prejumpEnabled;
        freeStrategy.PrejumpTime = prejumpTime;
        freeStrategy.PrejumpBoost = prejumpBoost;
        freeStrategy.AngularBrake = angularBrake;

        return freeStrategy;
    }
    public void setStrategy(PlayerMovementStrategy strat){
        // Reference comparison: passing the active strategy again only refreshes its bindings,
        // with no End or Activate.
        bool strategyChange = this.strat != strat;
        if(strategyChange){
            if(this.strat != null){
                // The camera mode moves to the new strategy before the old one is ended.
                strat.CameraMode = this.strat.CameraMode;
                this.strat.End();
            }
            this.strat = strat;
        } 

        // Slot 1 of the particle byte is switched off for every non-water strategy, including a
        // re-applied one.
        if(strat.GetType() != typeof(PlayerMovementWater) && playerEffectParticles != null){
            playerEffectParticles.SetEffectEnabled(1, false);
        }

        strat.playerMovement = this;
        strat.SplitscreenID = splitscreenID;
        // The input is picked by SplitscreenPlayerIndex, so changing that index needs a new
        // setStrategy call.
        strat.input = inputManager.PlayerInputs[SplitscreenPlayerIndex];
        strat.network = network;
        strat.rig = rig;
        strat.cubeBoxColl = GetComponent<BoxCollider>();
        strat.groundDetector = groundDetector;
        strat.wallStickSoundDetector = GetComponentInChildren<WallStickSoundDetector>();
        strat.chatManager = chatManager;

        // Activate runs after every binding is set, so it can use rig, input and network.
        if(strategyChange){
            strat.Activate();
        }
    }
    public void resetStrategy(){
        setStrategy(freeStrat);
    }
    public PlayerMovementFree GetFreeStrategy(){
        return freeStrat;
    }
    void Start()
    {
        meshTransform = meshRenderer.transform;

        guiPlayerCubePreview = FindObjectOfType<GUIPlayerCubePreviews>();

        playerStatsCollector = FindObjectOfType<PlayerStatsCollector>();

        playerTouchDetector = GetComponent<PlayerTouchDetector>();

        checkpointManager = GetComponent<PlayerCheckpointManager>();


        rig = GetComponent<Rigidbody>();
        groundDetector = GetComponentInChildren<PlayerGroundDetector>();

        network = FindObjectOfType<Network>();

        if(network != null)
        {
            isConnected = true;

            network.GameStateChange += Network_GameStateChange;

        }

        // The camera watches the dead player for 80% of the freeze, e.g. a deadTimeFrozen of 2
        // gives 1.6 s.
        cameraMovement.WatchDeadPlayerTime = deadTimeFrozen * 0.8f;

        for(int i = 0; i < Horns.Inst.horns.Length; i++){
            if((bool)FileManager.GetValue("selected-horn-" + i, false)){
                // Stored as i + 10000, the same form as the initial hornSoundIndex.
                selectedHorns.Add(i + 10000);
            }
        }
        setStrategy(freeStrat);
    }

    public bool AllowExternalInfluence(Obstacle obstacle){
        return strat.AllowExternalInfluence(obstacle);
    }

    private bool whitnessedBuildingPhase = false;
    float oldVelMag = 0;
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Respawn: free strategy, random spawn, no constraints or velocity, and the starting
        // direction.
        if(newState == GameState.TRANSITION_TO_START)
        {
            setStrategy(freeStrat);
            transform.position = AmpelManager.SampleRandomSpawn();

            rig.constraints = RigidbodyConstraints.None;
            rig.velocity = Vector3.zero;
            rig.angularVelocity = Vector3.zero;

            SetRotation(AmpelManager.SampleStartingDirection());

            if((bool)FileManager.GetValue("options-gameplay-autocamturn", true)){
                CurrentStrategy.SetFloatTurnDegree(AmpelManager.SampleStartingDirection().eulerAngles.y);
            }
            // One of the selected horns at random, otherwise sound 0.
            if(selectedHorns.Count > 0){
                int index = UnityEngine.Random.Range(0, selectedHorns.Count);
                hornSoundIndex = selectedHorns[index];
            }else{
                hornSoundIndex = 0;
            }
            skillResetPose = null;
        }
        if(newState == GameState.POST_GAME){
            resetStrategy();
        }
        // Building or podium states place the cube in the preview box and use the strategy without
        // mouse look, with turn step 0.
        if(newState == GameState.READY || newState == GameState.PODEST){
            whitnessedBuildingPhase = true;
            transform.position = guiPlayerCubePreview.PlayerCubeBoxSpawn.position;

            rig.constraints = RigidbodyConstraints.None;
            rig.velocity = Vector3.zero;
            rig.angularVelocity = Vector3.zero;

            setStrategy(freeStratNoMouse);
            setCurrentTurnDegree(0);
        }

        // A first change away from NONE into a state other than READY, POINTS_SCREEN or POST_GAME,
        // with no building phase seen, marks a player joining mid-round for direct surrender.
        if(oldState == GameState.NONE && newState != GameState.READY && 
                newState != GameState.POINTS_SCREEN && newState != GameState.POST_GAME &&
                !whitnessedBuildingPhase){
            isConnectingToDirectToSurrender = true;
        }
        // The surrender waits for GAME and an assigned id (0xFF counts as unassigned); the
        // SplitscreenID setter can trigger it too.
        if(isConnectingToDirectToSurrender && newState == GameState.GAME && SplitscreenID != 0xFF){
            isConnectingToDirectToSurrender = false;
            selfSurrender();
        }


        // Trail time 0 keeps trails empty during these states, which include the respawn teleport;
        // every other state uses 5 seconds.
        if(newState == GameState.ALL_READY || newState == GameState.TRANSITION_TO_START){
            if(TrailRenderers != null)
                for(int i = 0; i < TrailRenderers.Length; i++)
                {
                    TrailRenderers[i].time = 0;
                }
        }else{
            if(TrailRenderers != null)
                for(int i = 0; i < TrailRenderers.Length; i++)
                {
                    TrailRenderers[i].time = 5;
                }   
        }

    }
    private bool isConnectingToDirectToSurrender = false;
    private bool pendingCustomSkin = false;
    private float pendingCustomSkinCounter = 0;
    void Update()
    {
        // Counts down to 0 and never goes below it.
        SkillBoxCooldown = Mathf.Max(0, SkillBoxCooldown - Time.deltaTime);
        // Skipped when no Network exists in the scene.
        if(!whitnessedBuildingPhase && network != null && network.State == GameState.READY){
            whitnessedBuildingPhase = true;
        }
        // isConnected is set only when Start found a Network, so pose sending, horn, jump
        // animation and sounds need one.
        if(isConnected)
        {
            poseSendCounter += Time.deltaTime;
            if(poseSendCounter >= poseSendRate)
            {
                poseSendCounter = 0;
                float turnRotY = CurrentTurnDegree;
                float turnRotX = CurrentTurnDegreeX;
                
                // Holding look-back sends the yaw turned 180° unless the player is typing in chat.
                if(inputManager.PlayerInputs[SplitscreenPlayerIndex].GetLookBackButton()){
                    if(chatManager == null || !chatManager.IsTyping){
                        turnRotY += 180;
                    }
                }

                // The particle byte is sent so other clients can mirror the effects.
                network.SendOwnPosition(transform.position, transform.rotation.eulerAngles, rig.velocity, rig.angularVelocity, SplitscreenID, playerEffectParticles.ParticlesEnabledByte, turnRotY, turnRotX);
            }

            handleHornSkill();

            
            if(jumpAnimS <= 1f){
                jumpAnimS += Time.deltaTime;

                // After jumpAnimS passes 1 the scale stays at the last value it was given until
                // executeJumpAnimation restarts it.
                meshTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * JumpAnimation.Evaluate(jumpAnimS);
            }

            movementSounds();
        }
        if(pendingCustomSkin){
            pendingCustomSkinCounter += Time.deltaTime;
            // After one second the custom skin is re-applied through Skin = -1, whose setter
            // clears pendingCustomSkin.
            if(pendingCustomSkinCounter >= 1.0f){
                pendingCustomSkinCounter = 0;
                Skin = -1;
            }
        }
        // Runs every frame, even with no network, so MaxVelocity has data for the death stats.
        trackVelocity();

        strat.Update();
    }

    public MeshRenderer MeshRenderer{
        get{return meshRenderer;}
    }

    private int horn = 0;
    private List<int> selectedHorns = new List<int>();
    private int hornSoundIndex = 10000;
    private void handleHornSkill(){
        // The horn works only in GAME or PRE_GAME, and not once the player is in the goal.
        if(network.State == GameState.GAME || network.State == GameState.PRE_GAME){
            //Horn-Skill
            PlayerInfo player;
            player = network.GetPlayer(Network.OwnID);
            
            if(inputManager.PlayerInputs[SplitscreenPlayerIndex].GetHornButtonDown()){
                if(player == null || !player.isInGoal){
                    AudioManager.Play(hornSoundIndex, false, 1f, 0, true, Vector3.zero, "HORN_SOUND", transform);
                    network.SendPlaySound(splitscreenID, hornSoundIndex, transform.position, splitscreenID, 1);
                    
                    if(EmoteHandler != null){
                        EmoteHandler.ExecuteHornSkillSelf();
                    }
                    if(SteamManager.Initialized){
                        int hornsPlayed;
                        // Reads the Steam stat, adds one and writes it back.
                        SteamUserStats.GetStat("stat_honks_amount", out hornsPlayed);
                        SteamUserStats.SetStat("stat_honks_amount", hornsPlayed + 1);
                    }
                }
            }
        }
    }

    void FixedUpdate(){
        strat.FixedUpdate();
        constraintPlayer();
        // Woken every physics step so the rigidbody never stays asleep.
        rig.WakeUp();
    }

    private void movementSounds(){
    }

    private void constraintPlayer(){
        // Counted in physics steps, e.g. 1 second at a 0.02 s fixed step takes 50 steps; FreezeAll
        // is re-applied each step and replaced by None at the end.
        if(constraintPlayerFor > 0){
            rig.constraints = RigidbodyConstraints.FreezeAll;
            constraintPlayerFor -= Time.deltaTime;
            if(constraintPlayerFor <= 0){
                constraintPlayerFor = 0;
                rig.constraints = RigidbodyConstraints.None;
            }
        }
    }

    public bool isInGoal(){
        return checkpointManager.inGoal();
    }

    public int Skin{
        get{return skin;}
        set{
            int oldSkin = skin;
            skin = value;
            if(meshRenderer == null){
                meshRenderer = GetComponent<MeshRenderer>();
            }
            // Index 0 or above picks a built-in skin; otherwise -1 - skin picks a custom one, e.g.
            // -1 → 0 and -3 → 2.
            if(skin >= 0){
                meshRenderer.sharedMaterial = Skins.Inst.skins[skin].skinMaterial;
            }else{
                Debug.Log("Custom skin applied to self");
                pendingCustomSkin = false;
                // The custom branch rebuilds its trail on every assignment, using the first
                // built-in skin's trail prefab tinted with the custom color.
                meshRenderer.sharedMaterial = CustomSkins.CustomSkin(-1 - skin);
                if(trailParticles != null){
                    Destroy(trailParticles);
                }
                trailParticles = Instantiate(Skins.Inst.skins[0].prefabTrail, transform);
                trailParticles.transform.localPosition = Vector3.zero;
                trailParticles.transform.localRotation = Quaternion.identity;
                var (_, color, _) = CustomSkins.LoadSkin(-1 - skin);
                trailParticles.GetComponent<TrailWrapper>().Color = color;
                CustomSkinMainColor = color;
                TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;
            }
            // Built-in trails, hats and meshes are rebuilt only when the index actually changed.
            if(skin >= 0 && oldSkin != skin){
                if(trailParticles != null){
                    Destroy(trailParticles);
                }
                trailParticles = Instantiate(Skins.Inst.skins[skin].prefabTrail, transform);
                trailParticles.transform.localPosition = Vector3.zero;
                trailParticles.transform.localRotation = Quaternion.identity;
                trailParticles.GetComponent<TrailWrapper>().Color = Skins.Inst.skins[skin].skinColor;
                TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;

                // The crown hat replaces the skin's own hat when the local Steam user matches the
                // leaderboard's last weekly winner.
                if(LeaderboardsManager.Inst != null && SteamManager.Initialized && SteamUser.GetSteamID().m_SteamID == LeaderboardsManager.Inst.LastWeeklyWinnerSteamID.m_SteamID){
                    GameObject instanceHat = Instantiate(Skins.Inst.prefabHatCrown, transform);
                    instanceHat.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    InstHat = instanceHat;
                }else if(Skins.Inst.skins[skin].prefabHat != null){
                    GameObject instanceHat = Instantiate(Skins.Inst.skins[skin].prefabHat, transform);
                    instanceHat.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    InstHat = instanceHat;
                }

                if(Skins.Inst.skins[skin].skinMeshPrefab != null){
                    //Killing the mesh renderer destroys the mesh directly (script execution order), thanks unity
                    GameObject go = Instantiate(Skins.Inst.skins[skin].skinMeshPrefab, meshRenderer.transform);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    // The skin mesh is a child of the renderer's transform, so the renderer is
                    // disabled rather than destroyed.
                    meshRenderer.enabled = false;
                }
            }
        }
    }

    public int Horn{
        get{return horn;}
        set{
            horn = value;
        }
    }

    public GameObject InstHat{
        get; protected set;
    }
    /// <summary>
    /// 0xFF means no id has been assigned yet.
    /// </summary>
    private byte splitscreenID = 0xFF;
    public byte SplitscreenID{
        get{return splitscreenID;}
        set{
            splitscreenID = value;
            Debug.Log("PlayerMovement splitscreen id set to: " + splitscreenID);
            
            // Rebinds the active strategy so it receives the new id.
            setStrategy(strat);
                
            playerTouchDetector.PlayerID = splitscreenID;
            // Finishes a surrender that was waiting for an id.
            if(isConnectingToDirectToSurrender){
                isConnectingToDirectToSurrender = false;
                selfSurrender();
            }
        }
    }
    private void selfSurrender(){
        Debug.Log("Surrender directly due to connecting");
        checkpointManager.ReachGoal(true);
    }

    private int splitscreenPlayerIndex = 0;
    public int SplitscreenPlayerIndex{
        get{return splitscreenPlayerIndex;}
        set{
            // Ensures both strategies are set up before the free strategy is rebound to the new
            // input index.
            Awake();
            splitscreenPlayerIndex = value;

            setStrategy(freeStrat);
        }
    }

    public void executeJumpAnimation(){
        jumpAnimS = 0;
    }

    public void SetSkillResetPose(Transform resetPose){
        skillResetPose = resetPose;
    }
    private PlayerStatsCollector playerStatsCollector;
    public void resetToLast(){
        // Death stats are recorded before the teleport, with the peak velocity of the last 2
        // seconds.
        playerStatsCollector.Die(SplitscreenID,CurrentStrategy.GetType() == typeof(PlayerMovementWater), MaxVelocity(2.0f));
        resetTo(checkpointManager.getCurrentCheckpoint());
    }

    public void resetToStart(){
        playerStatsCollector.Die(SplitscreenID, CurrentStrategy.GetType() == typeof(PlayerMovementWater), MaxVelocity(2.0f));
        // A skill reset pose takes priority over the first checkpoint; TRANSITION_TO_START clears
        // it.
        if(skillResetPose != null){
            resetTo(skillResetPose);
        }else{
            resetTo(checkpointManager.getFirstCheckpoint());
        }
    }
    /// <summary>
    /// Unlike resetToLast, this records no death stats.
    /// </summary>
    public void Die(){
        resetTo(checkpointManager.getCurrentCheckpoint());
    }

    private void resetTo(Checkpoint cp){
        // A null checkpoint means no reset happens at all.
        if(cp != null){
            resetTo(cp.ResetPose);
        }
    }

    private void resetTo(Transform resetPose){
        // Returns to the free strategy first, so StopMovement and the freeze below apply to it.
        resetStrategy();
        
        PlayerDie?.Invoke(transform.position, DeathCause.UNKNOWN);

        // The camera watches the death spot only during GAME.
        if(network.State == GameState.GAME){
            cameraMovement.Mode = CameraMode.WATCH_DEAD_PLAYER;
        }

        transform.position = resetPose.position;
        SetRotation(resetPose.rotation);

        rig.velocity = Vector3.zero;

        rig.angularVelocity = Vector3.zero;

        strat.StopMovement();

        // Every reset freezes the body for deadTimeFrozen seconds via constraintPlayer.
        constraintPlayerFor = deadTimeFrozen;
    }

    public void ConstrainFor(float time){
        // Needs the strategy to accept influence from no obstacle; it replaces any remaining
        // freeze time instead of adding to it.
        if(strat.AllowExternalInfluence(null)){
            constraintPlayerFor = time;
        }
    }
    public bool IsConstrained{
        get{return constraintPlayerFor > 0;}
    }


    public void Boost(float time, float speed){
        if(strat == freeStrat){
            // Only the free strategy is changed, and its force stays at this value until it is set
            // again.
            freeStrat.StandardForce = speed;
        }
    }

    public void ReplaceDefaultFreeStrategy(PlayerMovementFree freeStrategy){
        // Not activated or filled with tuning here; it is used by the next setStrategy(freeStrat)
        // or resetStrategy, and FillFreeStratWithValues can prepare it.
        freeStrat = freeStrategy;
    }

    public PlayerMovementStrategy CurrentStrategy{
        get{return strat;}
    }

    public void SetRotation(Quaternion freeRotation){
        // Only camera mode 0 applies the rotation; other modes ignore the call.
        if(CurrentStrategy.CameraMode == 0){
            int freeCamMode = currentTurnDegree();
            transform.rotation = freeRotation;

            // Rounds the yaw to the nearest of eight 45° sectors, e.g. 100° gives 2.72 → 2 and
            // 350° gives 8 → 0 after the modulo.
            int index = (int)(freeRotation.eulerAngles.y / 360.0f * 8 + 0.5f);
            while(index < 0){
                index += 8;
            }
            index %= 8;

            // Keeps the current full-turn count and swaps in the new sector, picking the
            // neighbouring turn when that is closer. Example: step -3 and yaw 0 give (-3 - 7) / 8
            // = -1, so -8; the gap 5 is above 4, so 8 is added, giving 0.
            int newCamMode = freeCamMode / 8;
            if(freeCamMode < 0){
                newCamMode = (freeCamMode - 7) / 8;
            }
            newCamMode = newCamMode * 8 + index;
            if(Mathf.Abs(newCamMode - freeCamMode) > 4){
                newCamMode += (int)Mathf.Sign(freeCamMode - newCamMode) * 8;
            }
            setCurrentTurnDegree(newCamMode);
        }
    }

    public float turnDegrees(){
        // Size of one camera turn step in degrees.
        return 45;
    }
    public void setCurrentTurnDegree(int value){
        _currentTurnDegree = value;
    }
    public int currentTurnDegree(){
        return _currentTurnDegree;
    }
    

    private bool overrideTurnDegrees = false;
    private float overrideTurnDegreeFX = 0;
    /// <summary>
    /// Used by CurrentTurnDegreeX outside camera mode 0.
    /// </summary>
    public float currentTurnDegreeFX(){
        return overrideTurnDegreeFX;
    }
    public void setCurrentTurnDegreeFX(float value){
        overrideTurnDegrees = true;
        overrideTurnDegreeFX = value;
    }
    public void setCurrentTurnDegreeF(float value){
        overrideTurnDegrees = true;
        overrideTurnDegreeF = value;
    }

    private float overrideTurnDegreeF = 0;
    public float currentTurnDegreeF(){
        return overrideTurnDegreeF;
    }
    public int currentCamMode(){
        return CurrentStrategy.CameraMode;
    }
    /// <summary>
    /// In camera mode 0 this returns the fixed value -2000 instead of the stored X value.
    /// </summary>
    public float CurrentTurnDegreeX{
        get{
            if(CurrentStrategy.CameraMode == 0){
                return -2000;
            }else{
                return overrideTurnDegreeFX;
            }
        }
    }

    public float CurrentTurnDegree{
        get{
            if(CurrentStrategy.CameraMode == 0){
                // Step count times 45, e.g. step -3 gives -135.
                return currentTurnDegree() * turnDegrees();
            }else{
                return overrideTurnDegreeF;
            }
        }
    }
    public CameraMovement CameraMovement{
        get{return cameraMovement;}
        set{cameraMovement = value;}
    }

    public Vector3 Velocity{
        get{return rig.velocity;}
    }

    /// <summary>
    /// Ring buffer holding the last 1024 frames of velocity and frame time.
    /// </summary>
    private const int trackedVelocityCount = 1024;
    private Vector3[] trackedVelocities = new Vector3[trackedVelocityCount];
    private float[] trackedTimedeltas = new float[trackedVelocityCount];
    private int trackedRunningIndex = 0;
    private void trackVelocity(){
        // The index moves before the write, so trackedRunningIndex always points to the newest
        // sample.
        trackedRunningIndex++; trackedRunningIndex %= trackedVelocityCount;
        trackedVelocities[trackedRunningIndex] = rig.velocity;
        trackedTimedeltas[trackedRunningIndex] = Time.deltaTime;
    }
    /// <summary>
    /// Walks back from the newest sample, adding frame times until secondsInPast is reached, and
    /// returns the largest-magnitude vector seen. The sample that crosses the limit counts, e.g. at
    /// 60 fps, 2 seconds covers about 120 samples. It looks at no more than 1024 samples, and slots
    /// never written hold zero.
    /// </summary>
    public Vector3 MaxVelocity(float secondsInPast){
        float accumDT = 0;
        Vector3 currentMax = Vector3.zero;
        for(int i = 0; i < trackedVelocityCount; i++){
            int index = trackedRunningIndex - i; // now to last
            if(index < 0) index += trackedVelocityCount;
            if(trackedVelocities[index].magnitude > currentMax.magnitude){
                currentMax = trackedVelocities[index];
            }
            accumDT += trackedTimedeltas[index];
            if(accumDT >= secondsInPast) break;
        }
        return currentMax;
    }

    public EmoteHandler EmoteHandler{get; protected set;}
    public PlayerDecalHandler PlayerDecalHandler{get; set;}

    public float SkillBoxCooldown { get; set;}
}
