/*
 * Keeps a player floating inside a hover zone. Activate saves the rigidbody's drag and angular
 * drag and sets both to zero, and End restores them. Each fixed step cancels gravity, watches for
 * a stalled player, and calls resetStrategy once the body leaves the zone's box. Update turns the
 * camera by four-way steps or by mouse yaw, depending on the input options. A reset hint appears
 * when the body has barely moved for a second and is destroyed on any reset.
 */
using UnityEngine;

public class PlayerMovementHoverzone : PlayerMovementStrategy, IObstacleVisitor
{
    public Vector3 UpVector { get; set; }
    public float PipeSpeed { get; set; }
    /// <summary>
    /// boundsCheck reads its BoundingBox without a null check, so this must be set before
    /// FixedUpdate runs.
    /// </summary>
    public ObstacleHoverzone hoverzone { get; set; }

    /// <summary>
    /// Seconds since the last position sample. oldPos starts at the origin, so the first check
    /// compares against it.
    /// </summary>
    float noMovementFor = 0.0f;
    float movementThresh = .1f;
    Vector3 oldPos = Vector3.zero;
    bool isStuck = false;
    GameObject prefabRResetHint;
    GameObject instHint;
    Bounds bounds;
    float oldDrag;
    float oldAngDrag;
    float mouseSensitivity = 0.55f;
    float camTurnDegree;
    bool turnLeftKeyDown;
    bool turnRightKeyDown;

    bool isPipe;

    public PlayerMovementHoverzone()
    {
        prefabRResetHint = Resources.Load<GameObject>("Prefabs/Press R To Reset Hint");
    }

    public override void ReloadInputSettings()
    {
       base.ReloadInputSettings();
       if((bool)FileManager.GetValue("options-gameplay-autocamturn", true) && input.Device == (int)InputController.InputDevice.MouseKeyboard) {
            CameraMode = (int)CameraModeDefine.MouseTurn;
        }
        else {
            CameraMode = (int)CameraModeDefine.Rotated4Way;
        }
        mouseSensitivity = (float)FileManager.GetValue("options-gameplay-mouse-sensitivity", 0.55f);
    }

    public override void Activate()
    {
        // The box is centred at zero in the zone's local space with unit size, since the
        // inverse transform already removes the scale. Position checks convert into that space.
        bounds = new Bounds(Vector3.zero, Vector3.one);
        // The old drag values are saved before zeroing so that End can put them back.
        oldDrag = rig.drag;
        oldAngDrag = rig.angularDrag;
        rig.drag = 0f;
        rig.angularDrag = 0f;
    }

    public override void Update()
    {
        if(network.State != GameState.LEVEL_EDITOR_TEST){
            handleTurning();
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // Gravity is cancelled before the checks. When the body leaves the bounds, resetStrategy
        // runs before resetCheck in the same step.
        PipeBoost();
        stuckCheck();
        boundsCheck();
        resetCheck();
    }

    protected void handleTurning() {
        if(CameraMode == (int)CameraModeDefine.Rotated4Way) 
        {
                        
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
              // Only yaw is turned, by the mouse axis times frame time times 55 × sensitivity +
              // 20.
              float turnX = Input.GetAxis("Mouse X") * Time.deltaTime * (55f*mouseSensitivity + 20f) ;

              playerMovement.setCurrentTurnDegreeF( (playerMovement.currentTurnDegreeF() + turnX) );   
        
        }
    }

    //we need to reset the physics given by unity, this would work well instead of overriding the gravity, and overwriting the result
    protected virtual void PipeBoost(){
        // Acceleration mode ignores mass, so this offsets gravity exactly for any body mass.
        rig.AddForce(-Physics.gravity, ForceMode.Acceleration);
    }

    private void resetCheck(){
        if(!playerMovement.isInGoal()) {
            if(network.State == GameState.GAME || network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START) {
                if(input.GetResetStartButton()) {
                    // The hint is destroyed before either reset so it does not stay on screen
                    // afterwards.
                    if(instHint != null){
                        GameObject.Destroy(instHint);
                        instHint = null;
                    }
                    playerMovement.resetToStart();
                }
                else if(input.GetResetCPButton()) {
                    if(instHint != null){
                        GameObject.Destroy(instHint);
                        instHint = null;
                    }
                    playerMovement.resetToLast();
                }
            }
        }
    }

    

    private void stuckCheck(){
        noMovementFor += Time.fixedDeltaTime;

        // Checked once the timer reaches one second. Moving at least 0.1 units takes a new sample
        // and restarts the timer. Otherwise the timer is not reset, so the check repeats every
        // fixed step until the body moves.
        if(noMovementFor >= 1f) {
            if(Vector3.Distance(oldPos, rig.transform.position) >= movementThresh){ //moved
               isStuck = false;
               oldPos = rig.transform.position;
               noMovementFor = 0f;
               return;
            }

            // Only the first stalled check spawns a hint, which follows the player's transform and
            // destroys itself after 7 seconds. isStuck blocks new hints until movement is seen.
            if(!isStuck) {
                if(instHint != null) {
                    GameObject.Destroy(instHint);
                    instHint = null;
                }
                instHint = Object.Instantiate(prefabRResetHint);
                instHint.GetComponent<ResetRHint>().PlayerTransform = rig.transform;
                Object.Destroy(instHint, 7f);
            }

            isStuck = true;
        }

    }

    public void boundsCheck(){
        Vector3 relativePosition = this.hoverzone.BoundingBox.InverseTransformPoint(this.rig.position);

        // The body is inside while its local position is within ±0.5 on each axis. With a box
        // scaled 10 by 4 by 10, it may move up to 5, 2 and 5 units from the centre along the box's
        // axes.
        if(!bounds.Contains(relativePosition)) {
            playerMovement.resetStrategy();
        }
    }

    public override void End()
    {
        base.End();
        // Restores the values saved in Activate.
        rig.drag = oldDrag;
        rig.angularDrag = oldAngDrag;
        // The player is removed from the zone only when a zone is set.
        if(hoverzone) {
            hoverzone.RemovePlayer(rig);
        }
    }

    public override bool AllowExternalInfluence(Obstacle obstacle)
    {
        // Every obstacle may act on the player while hovering.
        return true;
    }

    public void Visit(Obstacle obstacle)
    {
    }

    public void Visit(ObstaclePipe pipeObstacle)
    {
    }
}
