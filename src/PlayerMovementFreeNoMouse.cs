/*
 * Runs the same free rolling movement as PlayerMovementFree, but camera stepping happens in the
 * fixed step. Activate always picks the four-way rotated camera and the default sensitivity.
 * FixedUpdate runs handleMovement, handleFlattening, handleJump, handleTurning and applyForces in
 * that order on the shared moveForce vector, and Update handles only the reset buttons. The
 * prejump rules differ: the boost is applied on the first grounded step inside the prejump window
 * whether or not a jump follows, and a new press in the air restarts the window. Force building,
 * the speed cap, the flattening material timer, wall detection and jump side effects follow the
 * same rules as PlayerMovementFree.
 */
using mattatz.TransformControl;
using Steamworks;
using UnityEngine;

public class PlayerMovementFreeNoMouse : PlayerMovementStrategy
{
    /// <summary>
    /// Strength of the backward input from 0 to 1; any nonzero value asks applyForces for the
    /// flattening material.
    /// </summary>
    float curAngularBrake;

    float jumpCounter;
    bool prejump;
    float prejumpCounter;

    bool turnLeftKeyDown;
    bool turnRightKeyDown;
    bool spaceBarDown;
    /// <summary>
    /// Per-step force in local axes. It is zeroed in FixedUpdate and rotated into world space only
    /// by applyForces.
    /// </summary>
    Vector3 moveForce = Vector3.zero;

    bool isFlat          = false;

    float flatMaterialFor;
    PhysicMaterial flatteningMaterial = null;
    PhysicMaterial normalPhysicsMaterial = null;

    float InputVertical;
    float InputHorizontal;
    /// <summary>
    /// This class's own heading accumulator for mouse turning. It is written to playerMovement on
    /// each turn, so it replaces any float heading set elsewhere.
    /// </summary>
    float camTurnDegree;

    public float StandardForce    {get; set;}
    public float JumpStrength     {get; set;}
    public float JumpCooldown     {get; set;}
    public float MaxSpeed         {get; set;}
    public float FlatMaxSpeed     {get; set;}
    public float FlatAngularEpsilon  {get; set;}
    public float FlatAccelerationFactor  {get; set;}
    public bool PrejumpEnabled    {get; set;}
    public float PrejumpTime      {get; set;}
    public float PrejumpBoost     {get; set;}
    public float AngularBrake     {get; set;}

    float mouseSensitivity  = 0.55f;

    public override void Activate()
    {
        // No options are read here, so this strategy always starts with the four-way camera.
        CameraMode = (int)CameraModeDefine.Rotated4Way;
        mouseSensitivity = 0.55f;
    }

    public override void FixedUpdate()
    {
        // While chatting, no input is read and no force is applied.
        if(chatManager != null && chatManager.IsTyping) {
            
        }
        else {
            InputHorizontal = input.GetInputX();
            InputVertical = input.GetInputY();

            moveForce = Vector3.zero;  
            handleMovement();
            handleFlattening();
            handleJump(); //moveForce.y gets set here
            // Turning runs after handleJump and before applyForces. A camera step taken in this
            // fixed step already rotates this step's force, but the wall check in handleJump still
            // sees the earlier heading.
            if(network.State != GameState.LEVEL_EDITOR_TEST)
                handleTurning();
            applyForces();
        }
    }

    public override void Update() {
        handleActions();
    }

    protected void resetFlatMaterial() {
        if(curAngularBrake != 0) {
            float curDtFlatMaterial = flatMaterialFor;
            flatMaterialFor += Time.deltaTime;
            if(flatMaterialFor >= 1f) {
            }
        }
    }

    protected void handleFlattening(){
        if(groundDetector.IsGrounded)
        {
            // Flat only when grounded and the angular speed is at most FlatAngularEpsilon; this
            // selects FlatMaxSpeed in applyForces.
            if(rig.angularVelocity.magnitude <= FlatAngularEpsilon) 
            {
                isFlat = true;
                return;
            }
        }
        isFlat = false;
    }

    protected void applyForces(){
        // Mode 0 turns by step index times step size; other modes use the float heading. Turning
        // about Y keeps the jump force in y.
        if(playerMovement.currentCamMode() == 0)
            moveForce = Quaternion.Euler(0, playerMovement.currentTurnDegree() * playerMovement.turnDegrees(), 0) * moveForce;
        else
            moveForce = Quaternion.Euler(0, playerMovement.currentTurnDegreeF(), 0) * moveForce;

        

        // At or above the cap, which measures full 3D speed, the horizontal force is projected
        // onto speed.Perp(). Vectors under 0.01 are left unchanged.
        if(rig.velocity.magnitude >= (isFlat ? FlatMaxSpeed : MaxSpeed))
        {
            Vector2 move = new Vector2(moveForce.x, moveForce.z);
            Vector2 speed  = new Vector2(rig.velocity.x, rig.velocity.z);
            if(move.magnitude > 0.01f && speed.magnitude > 0.01f) {
                Vector2 speedEpherical = speed.Perp();
                Vector2 projectedMove = move.Project(speedEpherical);
                moveForce.x = projectedMove.x;
                moveForce.z = projectedMove.y;
            }
        }

        // Backward input applies the flattening material for up to one second of accumulated time.
        // Without backward input the timer decays to zero.
        if(curAngularBrake != 0 && flatMaterialFor < 1f) {
            flatMaterialFor += Time.fixedDeltaTime;
            if(normalPhysicsMaterial == null) {
                flatteningMaterial = Resources.Load("PlayerMovementFree/FlatteningPhysicsMaterial") as PhysicMaterial;
                normalPhysicsMaterial =  Resources.Load("PlayerMovementFree/PlayerFreePhysicsMaterial") as PhysicMaterial;
            }
            cubeBoxColl.material = flatteningMaterial;
        }
        else {
            // Holding past one second does not drain the timer. For example, 0.4 s held and then
            // released drains back to 0 in 0.4 s.
            if(curAngularBrake == 0)
                flatMaterialFor -= Time.fixedDeltaTime;
            if(flatMaterialFor < 0)
                flatMaterialFor = 0f;
            if(normalPhysicsMaterial == null) {
                flatteningMaterial = Resources.Load("PlayerMovementFree/FlatteningPhysicsMaterial") as PhysicMaterial;
                normalPhysicsMaterial =  Resources.Load("PlayerMovementFree/PlayerFreePhysicsMaterial") as PhysicMaterial;
            }
            cubeBoxColl.material = normalPhysicsMaterial;
        }
        
        // Uses the default ForceMode.Force, scaled by mass and the fixed step.
        rig.AddForce(moveForce);
    }

    protected void handleTurning() {
        if(CameraMode == (int)CameraModeDefine.Rotated4Way) 
        {
                        
            // Edge-triggered: one press moves the camera index one step, and the flag is cleared
            // only on release.
            if(input.GetTurnLeft() && !turnLeftKeyDown) {
                turnLeftKeyDown = true;
                playerMovement.setCurrentTurnDegree(playerMovement.currentTurnDegree() - 1);
                AudioManager.Play("TurnCamera", false, -1f);
            }
            else if(!input.GetTurnLeft() && turnLeftKeyDown) {
                turnLeftKeyDown = false;
            }
            
            if(input.GetTurnRight() && !turnRightKeyDown) {
                turnRightKeyDown = true;
                playerMovement.setCurrentTurnDegree(playerMovement.currentTurnDegree() + 1);
                AudioManager.Play("TurnCamera", false, -1f);
            }
            else if(!input.GetTurnRight() && turnRightKeyDown) {
                turnRightKeyDown = false;
            }
           
        }
        else if(CameraMode == (int)CameraModeDefine.MouseTurn)
        {
              // Runs only if CameraMode becomes MouseTurn elsewhere, since Activate selects
              // Rotated4Way. The factor 55 × 0.55 + 20 = 50.25 is multiplied by the fixed step,
              // and there is no pitch control.
              camTurnDegree += 1f * ((Input.GetAxis("Mouse X")) * Time.fixedDeltaTime * (55f*mouseSensitivity + 20f)) ;
              playerMovement.setCurrentTurnDegreeF( (camTurnDegree) );   
        
        }
    }

    public override void CameraTurnTrigger(int turnDegreeIndex)
    {
        
    }    

    protected void handleMovement() {

            // Sideways force is 0.74 of forward force, and the level editor test scales both by
            // 0.6. In the air both are divided by 3, so StandardForce 10 with full input gives 7.4
            // and 10 on the ground and about 2.47 and 3.33 in the air.
            if(network.State != GameState.LEVEL_EDITOR_TEST){
                if(InputVertical < 0) { //Move backwards
                    curAngularBrake = -InputVertical;
                }
                else {
                    curAngularBrake = 0f;
                }

                moveForce.x = InputHorizontal * StandardForce * .74f;
                moveForce.z = InputVertical * StandardForce;
            }
            else {
                moveForce.x = InputHorizontal * StandardForce * .74f * 0.6f;
                moveForce.z = InputVertical * StandardForce * 0.6f;
            }

            if(!groundDetector.IsGrounded)
            {
                moveForce.x /= 3f;
                moveForce.z /= 3f;
            }
        
    }

    protected void handleJump() {
        if(jumpCounter > 0.0f) {
            jumpCounter -=  Time.fixedDeltaTime;
            if(jumpCounter < 0) jumpCounter = 0.0f;
        }

        bool isGrounded = groundDetector.IsGrounded;

        // Expiry is checked before landing, so a window that passes PrejumpTime in this step gives
        // no boost.
        if(prejump) {
            prejumpCounter += Time.fixedDeltaTime;
            if(prejumpCounter > PrejumpTime) {
                prejump = false; //too long no jump for you
            }
        }

        // Landing inside the window adds PrejumpBoost forward at once, even when the button is up
        // or the cooldown blocks the jump. It is added before the wall check reads moveForce.
        if(prejump && isGrounded) {
            prejump = false;
            moveForce.z += PrejumpBoost;
            int selfHandle = AudioManager.Play("Player_BunnyHop_Jump", false, -1f, 0f, true, rig.transform.position);
            network.SendPlaySound((int)SplitscreenID,  selfHandle, rig.transform.position, 255, Sounds.Inst.sounds[selfHandle].volume);
        }

        if(input.GetJumpButton()){
            if(!spaceBarDown) { 
                // Each new airborne press with PrejumpEnabled starts the window again from zero,
                // even if one is already running.
                if(!isGrounded && PrejumpEnabled){ //prejump counter starts here
                    prejump = true;
                    prejumpCounter = 0;
                }
            }
            spaceBarDown = true;
        }
        else {
            spaceBarDown = false;
        }

        // A held button is enough, so holding it repeats the jump each time the cooldown ends
        // while grounded.
        if((jumpCounter <= 0.0f && spaceBarDown) && (isGrounded)) {
            jumpCounter = JumpCooldown;

                        //WALL JUMP
            float movementThreshold = .1f; 
            bool isWallJump = false;
            bool[] wallsNear = areWallsNearby();

            // Uses the four-way step heading in every camera mode. The first matching wall wins
            // and decides only the sound.
            Vector3 turnDegreeTransition = Quaternion.Euler(0, playerMovement.currentTurnDegree() * playerMovement.turnDegrees(), 0) * moveForce;


            if(wallsNear[0] && turnDegreeTransition.z > movementThreshold) {
                isWallJump = true;
            }
            else if(wallsNear[1] && turnDegreeTransition.x > movementThreshold) {
                isWallJump = true;
            }
            else if(wallsNear[2] && turnDegreeTransition.z < -movementThreshold) {
                isWallJump = true;
            }
            else if(wallsNear[3] && turnDegreeTransition.x < -movementThreshold) {
                isWallJump = true;
            }

            if(isWallJump) { //Wall jump special noise
                 (string sound, float pitch) = wallStickSoundDetector.RandomSqueakSound();
                int selfHandle = AudioManager.Play(sound, false, pitch, 0, true, rig.position);
                network.SendPlaySound((int)SplitscreenID, selfHandle, rig.position, (int)SplitscreenID, pitch);
            }
            else {
                int selfHandle = AudioManager.Play("Player_Jump", false, 1f , 0f, true, rig.position);
                network.SendPlaySound((int)SplitscreenID, selfHandle, rig.position, (int)SplitscreenID, 1f);
            }
                
            network.SendSelfJump(SplitscreenID);

            playerMovement.executeJumpAnimation();

            if(SteamManager.Initialized) {
                int curjumps = 0;
                SteamUserStats.GetStat("stat_jumps_amount", out curjumps);
                SteamUserStats.SetStat("stat_jumps_amount", curjumps + 1);
            }

            Vector3 vel = rig.velocity;
            // Downward speed is cleared so that leftover falling does not cancel the jump force;
            // upward speed is kept.
            vel.y = Mathf.Max(rig.velocity.y, 0);
            rig.velocity = vel;
            
            // The jump force in y passes through the speed cap unchanged and is applied by
            // applyForces in this same step.
            if(network.State == GameState.LEVEL_EDITOR_TEST)
                moveForce.y = JumpStrength * 0.6f;
            else 
                moveForce.y = JumpStrength;

        }
    }

    // L, T, R, B
    protected bool[] areWallsNearby() {
        // Rays of 0.15 units from the body's centre along world +z, +x, -z and -x fill indexes 0
        // to 3.
        bool[] ans = new bool[4];
            if(Physics.Raycast(new Ray(this.rig.transform.position, new Vector3(0,0,1f)), out _, .15f)) {
                ans[0] = true;
            }
        
    
            if(Physics.Raycast(new Ray(this.rig.transform.position, new Vector3(1f,0,0)), out _, .15f)) {
                ans[1] = true;
            }

            if(Physics.Raycast(new Ray(this.rig.transform.position, new Vector3(0,0,-1f)), out _, .15f)) {
                ans[2] = true;
            }
        
            if(Physics.Raycast(new Ray(this.rig.transform.position, new Vector3(-1f,0,0)), out _, .15f)) {
                ans[3] = true;
            }
        
        return ans;
    }

    protected void handleActions() {
        // Works only outside the goal and in gameplay states; the start reset takes priority over
        // the checkpoint reset.
        if(!playerMovement.isInGoal()) {
            if(network.State == GameState.GAME || network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START) {
                if(input.GetResetStartButton()) {
                    playerMovement.resetToStart();
                }
                else if(input.GetResetCPButton()) {
                    playerMovement.resetToLast();
                }
            }
        }
    }

    public override void StopMovement(){
        // Clears the pending force; the next FixedUpdate rebuilds it from input.
        moveForce = Vector3.zero;
    }
}
