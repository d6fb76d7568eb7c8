/*
 * Sets up a straight pipe the same way as the angled one: funnel trigger and strength, two entry
 * triggers, an exit trigger and callbacks. On entry a PlayerMovementPipe strategy is given this
 * pipe's up vector and speed, with no pivot or side vector. Exit restores the default strategy and
 * plays and sends the pipe-out sound.
 */
using UnityEngine;

public class ObstaclePipeStraight : ObstaclePipe
{
    [Header("Links")]
    [SerializeField] private CanonBoostTrigger triggerEnter;
    [SerializeField] private CanonBoostTrigger triggerEnterTop;
    [SerializeField] private CanonBoostTrigger triggerExit;
    [SerializeField] private CanonBoostTrigger triggerSucc;

    [Header("Settings")]
    [SerializeField] private float velocityPipe = 20f;
    [SerializeField] private float boostStrengthSucc = 50f;

    void Start()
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
        // Example: velocityPipe 20 caps the pipe handler at 30.
        boohPipe.MaxVelocity = velocityPipe * 1.5f;
    }

    private void playerEnterPipe(Rigidbody player)
    {
        PlayerMovement pm = player.GetComponent<PlayerMovement>();
        // Only bodies with PlayerMovement get the pipe strategy.
        if (pm)
        {
            PlayerMovementPipe pmp = new PlayerMovementPipe();
            pmp.pipe = this;
            pmp.UpVector = transform.up;
            pmp.PipeSpeed = velocityPipe;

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
        // Played at the player's position, not the pipe's, so the sound comes from where the
        // player leaves.
        int soundID = AudioManager.Play("Pipe_Out", false, 1f, 0f, true, player.position);
        network.SendPlaySound(Network.OwnID, soundID, player.position);
    }
}
