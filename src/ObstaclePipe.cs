/*
 * Base for pipe obstacles. It owns a funnel handler that pulls players toward the pipe and a
 * handler for travel inside it, and steps both in FixedUpdate. The funnel's entry callback plays
 * the pipe-in sound and passes its ID to the network. Subclasses attach the triggers and the pipe
 * callbacks.
 */
using UnityEngine;

public class ObstaclePipe : Obstacle
{
    protected BoostingHandlerFunnel boohSucc = new BoostingHandlerFunnel();
    protected BoostingHandler boohPipe = new BoostingHandler();

    protected void Start()
    {
        base.Start();

        // Hooked here so every subclass that calls base.Start gets the entry sound.
        boohSucc.pen = playerEntrySucc;
    }

    protected void FixedUpdate()
    {
        boohSucc.Update();
        boohPipe.Update();
    }

    public void RemovePlayer(Rigidbody player)
    {
        boohPipe.removePlayer(player);
    }

    private void playerEntrySucc(Rigidbody player)
    {
        int soundID = AudioManager.Play("Pipe_In", false, 1f, 0f, true, transform.position);
        network.SendPlaySound(Network.OwnID, soundID, transform.position);
    }

    public override void Apply(IObstacleVisitor visitor)
    {
        visitor.Visit(this);
    }
}
