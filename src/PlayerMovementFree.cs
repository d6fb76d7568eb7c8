/*
 * Drives a rolling player body in free movement. Each fixed step reads the stick or keys, builds a
 * force in the player's local frame, adds jump and prejump forces, rotates the force by the camera
 * heading and applies it to the rigidbody. Update handles camera turning and the reset buttons.
 * FixedUpdate runs handleMovement, handleFlattening, handleJump and applyForces in that order, and
 * all of them share the moveForce vector, which is zeroed at the start of each step. A speed cap
 * and a timed swap of the collider's physics material happen just before the force is applied, and
 * jumps also fire sounds, network messages, an animation and a Steam jump counter.
 */
using mattatz.TransformControl;
using Steamworks;
using UnityEngine;
 
public class PlayerMovementFree : PlayerMovementStrategy
{
    /// <summary>
    /// Strength of the backward input, from 0 to 1, taken when the Y input is negative and 0
    /// otherwise. Any nonzero value makes applyForces use the flattening material.
    /// </summary>
    float curAngularBrake;

    float jumpCounter;
    bool prejump;
    float prejumpCounter;

    bool turnLeftKeyDown;
    bool turnRightKeyDown;
    bool spaceBarDown;

    /// <summary>
    /// Set on each fixed step by handleFlattening. When true, applyForces caps speed at
    /// FlatMaxSpeed instead of MaxSpeed.
    /// </summary>
    bool isFlat          = false;

    /// <summary>
    /// Seconds of flattening material used so far, kept between 0 and about 1. It grows while
    /// moving backward and drains after release.
    /// </summary>
    float flatMaterialFor;

    float InputVertical;
    float InputHorizontal;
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

    /// <summary>
    /// Same value as the fallback that ReloadInputSettings reads from the options file.
    /// </summary>
    float mouseSensitivity  = 0.55f;

    PhysicMaterial flatteningMaterial = null;
    PhysicMaterial normalPhysicsMaterial = null;
    /// <summary>
    /// Force for the current fixed step, in local axes: x is sideways, z is forward and y is the
    /// jump. It is rotated into world space only in applyForces.
    /// </summary>
    Vector3 moveForce = Vector3.zero;

    public override void Activate()
    {
        ReloadInputSettings();
    }

    public override void ReloadInputSettings()
    {
       base.ReloadInputSettings();
       // Mouse turning is used only when the auto camera turn option is on (default true) and the
       // device is mouse and keyboard. Every other device gets the four-way rotated camera.
       if((bool)FileManager.GetValue("options-gameplay-autocamturn", true) && input.Device == (int)InputController.InputDevice.MouseKeyboard) {
            CameraMode = (int)CameraModeDefine.MouseTurn;
        }
        else {
            CameraMode = (int)CameraModeDefine.Rotated4Way;
        }
        mouseSensitivity = (float)FileManager.GetValue("options-gameplay-mouse-sensitivity", 0.55f);
    }

    public override void FixedUpdate()
    {
        // While the chat box is typing, no input is read and no force is applied, so the body
        // moves on physics alone.
        if(chatManager != null && chatManager.IsTyping) {
            
        }
        else {
            InputHorizontal = input.GetInputX();
            InputVertical = input.GetInputY();
            
            // Order matters here. handleFlattening sets isFlat before applyForces picks the speed
            // cap. handleJump reads the x/z force from handleMovement for its wall check and adds
            // the boost and jump force before applyForces rotates and applies the total.
            moveForce = Vector3.zero;  
            handleMovement();
            handleFlattening();
            handleJump(); //moveForce.y gets set here
            applyForces();
        }
    }

    public override void Update() {
        if(network.State != GameState.LEVEL_EDITOR_TEST)
            handleTurning();
        // handleActions runs in every state but only acts in gameplay states.
        handleActions();
    }

    protected void handleFlattening(){
        // Flat means grounded and spinning no faster than FlatAngularEpsilon. Being airborne or
        // spinning faster clears it.
        if(groundDetector.IsGrounded)
        {
            if(rig.angularVelocity.magnitude <= FlatAngularEpsilon) 
            {
                isFlat = true;
                return;
            }
        }
        isFlat = false;
    }

    protected void applyForces(){
        // Camera mode 0 turns by the four-way step index times the step size from turnDegrees().
        // Other modes use the free float heading. The rotation is about the Y axis, so the jump
        // force in y is kept.
        if(playerMovement.currentCamMode() == 0)
            moveForce = Quaternion.Euler(0, playerMovement.currentTurnDegree() * playerMovement.turnDegrees(), 0) * moveForce;
        else
            moveForce = Quaternion.Euler(0, playerMovement.currentTurnDegreeF(), 0) * moveForce;

        // The cap compares the full 3D speed, falling speed included. At or above the cap, the
        // horizontal force is replaced by its projection onto speed.Perp(). Vectors shorter than
        // 0.01 skip this, which avoids projecting onto a near-zero direction.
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

        // Holding backwards swaps in the flattening material for up to one second of accumulated
        // time. When backward input is released, the timer drains back toward zero.
        if(curAngularBrake != 0 && flatMaterialFor < 1f) {
            flatMaterialFor += Time.fixedDeltaTime;
            // Both materials are loaded together on first use; the check looks only at
            // normalPhysicsMaterial.
            if(normalPhysicsMaterial == null) {
                flatteningMaterial = Resources.Load("PlayerMovementFree/FlatteningPhysicsMaterial") as PhysicMaterial;
                normalPhysicsMaterial =  Resources.Load("PlayerMovementFree/PlayerFreePhysicsMaterial") as PhysicMaterial;
            }
            cubeBoxColl.material = flatteningMaterial;
        }
        else {
            // Holding backward past the one-second limit lands here without draining, so the timer
            // stays near 1 and the normal material returns. For example, after 0.6 s held,
            // releasing drains the timer back to 0 in 0.6 s.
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
        
        // Uses the default ForceMode.Force, so physics scales the force by mass and the fixed
        // step.
        rig.AddForce(moveForce);
    }

    protected void handleTurning() {
        if(CameraMode == (int)CameraModeDefine.Rotated4Way) 
        {
                        
            // Edge-triggered: the KeyDown flag makes one press step the camera index once, however
            // long the key is held. The flag is cleared only on release.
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
              // The rate factor is 55 × sensitivity + 20, which is 50.25 at the default 0.55,
              // multiplied by the frame time.
              float turnX = Input.GetAxis("Mouse X") * Time.deltaTime * (55f*mouseSensitivity + 20f);   
              float turnY = Input.GetAxis("Mouse Y") * Time.deltaTime * (55f*mouseSensitivity + 20f) * -1;   
              playerMovement.setCurrentTurnDegreeF(playerMovement.currentTurnDegreeF() + turnX);   
              // Vertical mouse movement is inverted, and the pitch is clamped to ±179 degrees. Yaw
              // has no bounds.
              playerMovement.setCurrentTurnDegreeFX(Mathf.Clamp(playerMovement.currentTurnDegreeFX() + turnY, -179, 179));    
        }
    }

    public override void CameraTurnTrigger(int turnDegreeIndex)
    {
        
    }    

    /// <summary>
    /// Sideways force is 0.74 of forward force. In the level editor test both are scaled by 0.6,
    /// and curAngularBrake keeps its last value there. In the air both are divided by 3. With
    /// StandardForce 10 and full diagonal input this gives x 7.4 and z 10 on the ground, and about
    /// 2.47 and 3.33 in the air.
    /// </summary>
    protected void handleMovement() {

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

    public override void SetFloatTurnDegree(float turnDegree)
    {
        camTurnDegree = turnDegree;
    }

   

    /// <summary>
    /// Counts down the cooldown, tracks the jump button and a prejump window, and on a grounded
    /// jump sets moveForce.y and may add a forward boost. A jump needs only the button held, not a
    /// new press, so holding it jumps again each time the cooldown runs out while grounded.
    /// </summary>
    protected virtual void handleJump() {
        if(jumpCounter > 0.0f) {
            jumpCounter -=  Time.fixedDeltaTime;
            if(jumpCounter < 0) jumpCounter = 0.0f;
        }

        bool isGrounded = groundDetector.IsGrounded;

        if(input.GetJumpButton()){
            // The !spaceBarDown check means only the first fixed step of a press starts a prejump.
            // The !prejump check keeps a running window from restarting.
            if(!spaceBarDown && !isGrounded && PrejumpEnabled && !prejump) { //prejump counter starts here
                prejump = true;
                prejumpCounter = 0;
            }

            spaceBarDown = true;
        }
        else {
            spaceBarDown = false;
        }

        //Process prejump logic separately we need to know that player is grounded and these are booleans
        if(prejump) {
            prejumpCounter += Time.fixedDeltaTime;
            // The window expires when it passes PrejumpTime. If the player lands and jumps within
            // it, PrejumpBoost is added below.
            if(prejumpCounter > PrejumpTime) {
                prejump = false; //too long no jump for you
            }
        }

        if((jumpCounter <= 0.0f && spaceBarDown) && (isGrounded)) { //Boost only if prejump was initiated
            jumpCounter = JumpCooldown;
            
            if(prejump) {
                prejump = false;
                // The boost goes on the local forward axis before applyForces rotates it, so it
                // points where the camera faces.
                moveForce.z = moveForce.z + PrejumpBoost; //This is done because additional force is needed to boost more within really short timespan
                int selfHandle = AudioManager.Play("Player_BunnyHop_Jump", false, -1f, 0f, true, rig.transform.position);
                network.SendPlaySound((int)SplitscreenID,  selfHandle, rig.transform.position, 255, Sounds.Inst.sounds[selfHandle].volume);
            }

            //WALL JUMP
            float movementThreshold = .1f; 
            bool isWallJump = false;
            bool[] wallsNear = areWallsNearby();

            // Wall detection always uses the four-way step heading, even in mouse-turn mode, and
            // compares the rotated input against rays along world axes. The first matching wall
            // wins, and it changes only which sound plays.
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
                network.SendPlaySound((int)SplitscreenID, selfHandle, rig.position, (int)SplitscreenID, 1);
            }
                
            network.SendSelfJump(SplitscreenID);

            playerMovement.executeJumpAnimation();

            if(SteamManager.Initialized) {
                int curjumps = 0;
                // Reads the jump stat, adds one and writes it back, only when Steam is
                // initialised.
                SteamUserStats.GetStat("stat_jumps_amount", out curjumps);
                SteamUserStats.SetStat("stat_jumps_amount", curjumps + 1);
            }

            // Clearing downward velocity first keeps leftover fall speed from weakening a jump
            // made right on landing. Upward speed is kept.
            Vector3 vel = rig.velocity;
            vel.y = Mathf.Max(rig.velocity.y, 0);
            rig.velocity = vel;
            
             // moveForce.y becomes the jump force that applyForces applies through AddForce. The
             // speed cap edits only x and z, so the jump force survives it.
             if(network.State == GameState.LEVEL_EDITOR_TEST)
                 moveForce.y = JumpStrength * 0.6f;
             else 
                 moveForce.y = JumpStrength;

        }
    }

    // L, T, R, B
    protected bool[] areWallsNearby() {
        // Four 0.15-unit rays from the body's centre, along world +z, +x, -z and -x, fill indexes
        // 0 to 3 in that order.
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

    protected virtual void handleActions() {   
        // Resets work only outside the goal and in gameplay states. The start reset wins over the
        // checkpoint reset when both are pressed.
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
        // Clears the pending force. FixedUpdate rebuilds it from input on its next step.
        moveForce = Vector3.zero;
    }
}
