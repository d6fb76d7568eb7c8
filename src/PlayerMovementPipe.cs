using System;
using UnityEngine;

public class PlayerMovementPipe : PlayerMovementStrategy, IObstacleVisitor
{
    /// <summary>
    /// The stuck timer, last position and stuck flag belong to each pipe strategy instance; the
    /// threshold is static and shared.
    /// </summary>
    private float noMovementFor = 0f;
    private static float movementThresh = 10f;
    private Vector3 oldPos = Vector3.zero;
    private bool isStuck = false;

    public Vector3 UpVector { get; set; }
    public float PipeSpeed { get; set; }
    public ObstaclePipe pipe { get; set; } = null;

    private GameObject prefabRResetHint;
    GameObject instHint;

    private Bounds bounds;

    bool isPipe;

    public PlayerMovementPipe()
    {
        prefabRResetHint = Resources.Load<GameObject>("Prefabs/Press R To Reset Hint");
    }

    public override void Activate()
    {
        bounds = new Bounds(Vector3.zero, pipe.BoundingBox.localScale);

        rig.gameObject.layer = LayerMask.NameToLayer("InPipe");
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Order matters: the boost runs first, then stuck detection sets the flag that resetCheck
        // reads later in the same step.
        PipeBoost();
        stuckCheck();
        boundsCheck();
        resetCheck();
    }

    protected virtual void PipeBoost()
    {
        // Pushes velocity toward UpVector * PipeSpeed; with fixedDeltaTime 0.02 the factor is 2,
        // so twice the velocity gap is added as force each step.
        rig.AddForce((UpVector * PipeSpeed - rig.velocity) * Time.fixedDeltaTime * 100f);
    }

    void resetCheck()
    {
        // Manual resets are offered only while stuck and not yet in the goal, and only in the
        // game, pre-game or transition-to-start states.
        if (isStuck &&
            !playerMovement.isInGoal()) // and not is goal
        {
            if (network.State == GameState.GAME ||
                network.State == GameState.PRE_GAME ||
                network.State == GameState.TRANSITION_TO_START)
            {
                if (input.GetResetStartButton())
                {
                    if (instHint != null)
                    {
                        GameObject.Destroy(instHint);
                        instHint = null;
                    }

                    playerMovement.resetToStart();

                    noMovementFor = 0f;
                    isStuck = false;
                }
                else if (input.GetResetCPButton())
                {
                    if (instHint != null)
                    {
                        GameObject.Destroy(instHint);
                        instHint = null;
                    }
                    playerMovement.resetToLast();

                    noMovementFor = 0f;
                    isStuck = false;
                }
            }
        }
    }

    void stuckCheck()
    {
        // Every 5 seconds the position is compared with the last sample; moving 10 units or more
        // clears the stuck state and restarts the window.
        noMovementFor += Time.fixedDeltaTime;
        if (noMovementFor >= 5f)
        {
            if (Vector3.Distance(oldPos, rig.transform.position) >= movementThresh)
            {
                isStuck = false;
                oldPos = rig.transform.position;
                noMovementFor = 0f;
                return;
            }
            // The hint is spawned once per stuck period and destroys itself after 7 seconds; the
            // timer keeps running, so the check repeats each step until movement or a reset.
            if (!isStuck)
            {
                if (instHint != null)
                {
                    GameObject.Destroy(instHint);
                    instHint = null;
                }

                instHint = GameObject.Instantiate(prefabRResetHint);
                instHint.GetComponent<ResetRHint>().PlayerTransform = rig.transform;
                GameObject.Destroy(instHint, 7f);
            }
            isStuck = true;
        }
    }

    /// <summary>
    /// This method checks if the player manages to leave the pipe. If so call reset
    /// </summary>
    public void boundsCheck()
    {
        // The bounds are centred at zero in the bounding box's local space, sized from its local
        // scale, so the rigidbody position is transformed into that space and scaled by the local
        // scale first.
        Vector3 pos = Vector3.Scale(pipe.BoundingBox.InverseTransformPoint(rig.position), pipe.BoundingBox.localScale);

        // If the player is not in the pipe reset him
        if (!bounds.Contains(pos))
        {
            playerMovement.resetStrategy();
        }
    }

    public override void End()
    {
        base.End();
        // Restores the layer set in Activate before releasing the player from the pipe.
        rig.gameObject.layer = LayerMask.NameToLayer("Default");

        if (pipe)
        {
            pipe.RemovePlayer(rig);
        }
    }

    public override bool AllowExternalInfluence(Obstacle obstacle)
    {
        if (obstacle == null)
            return false;

        // Only a pipe obstacle sets isPipe through the visitor; any other obstacle leaves it false
        // and is ignored while in a pipe.
        isPipe = false;
        obstacle.Apply(this);

        return isPipe;
    }

    public void Visit(Obstacle obstacle)
    {

    }

    public void Visit(ObstaclePipe pipe)
    {
        isPipe = true;
    }
}
