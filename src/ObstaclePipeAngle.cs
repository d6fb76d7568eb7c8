/*
 * Sets up an angled pipe. Start attaches the funnel trigger and strength, both entry triggers, the
 * exit trigger and the enter/exit callbacks. On entry a player's PlayerMovement switches to a
 * PlayerMovementPipeAngle strategy built from this pipe's up, forward and pivot. On exit the
 * default strategy is restored, and the pipe-out sound plays and is sent over the network.
 * base.Start runs first, so the funnel's entry callback is already set.
 */
using UnityEngine;

public class ObstaclePipeAngle : ObstaclePipe
{
    [Header("Links")]
    [SerializeField] private CanonBoostTrigger triggerEnter;
    [SerializeField] private CanonBoostTrigger triggerEnterTop;
    [SerializeField] private CanonBoostTrigger triggerExit;
    [SerializeField] private CanonBoostTrigger triggerSucc;
    [SerializeField] private Transform movementPivot;

    [Header("Settings")]
    [SerializeField] private float velocityPipe = 20f;
    [SerializeField] private float boostStrengthSucc = 50f;

    public ObstaclePipeAngle()
    {
        // Set on construction, so it holds before any Unity callback runs on this object.
        cylceSnapColliders = false;
    }

    void Start ()
    {
        base.Start();

        boohSucc.setTrigger(triggerSucc);
        boohSucc.boostUpForce = boostStrengthSucc;

        boohPipe.setEntryTrigger(triggerEnter);
        boohPipe.setEntryTrigger(triggerEnterTop);
        boohPipe.setExitTrigger(triggerExit);
        boohPipe.setObstacle(this);

        boohPipe.pex = playerExitPipe;
        boohPipe.pen = playerEnterPipe;
        // Cap is 1.5 times the pipe speed: the default 20 gives 30.
        boohPipe.MaxVelocity = velocityPipe * 1.5f;
    }

    private void playerEnterPipe(Rigidbody player)
    {
        PlayerMovement pm = player.GetComponent<PlayerMovement>();
        // Bodies without PlayerMovement keep their movement unchanged.
        if(pm)
        {
            PlayerMovementPipeAngle pmp = new PlayerMovementPipeAngle();
            pmp.pipe = this;
            pmp.UpVector = transform.up;
            pmp.PipeSpeed = velocityPipe;
            // Vector3 is a struct, so the strategy keeps the pivot's world position as it was at
            // entry.
            pmp.pivotPoint = movementPivot.position;
            pmp.LeftVector = transform.forward;

            pm.setStrategy(pmp);
        }
    }

    private void playerExitPipe(Rigidbody player)
    {
        PlayerMovement pm = player.GetComponent<PlayerMovement>();
        if (pm)
        {
            pm.resetStrategy();
        }
        // Played at the player's position, and the returned sound ID is passed to SendPlaySound
        // together with Network.OwnID.
        int soundID = AudioManager.Play("Pipe_Out", false, 1f, 0f, true, player.position);
        network.SendPlaySound(Network.OwnID, soundID, player.position);
    }
}
