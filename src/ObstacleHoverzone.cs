/*
 * Gives players a hover movement strategy while they are inside a trigger zone. A BoostingHandler,
 * ticked each FixedUpdate, watches one trigger for both entry and exit and calls playerEnter or
 * playerExit. playerEnter installs a PlayerMovementHoverzone set up with this zone's up vector and
 * pipe speed; playerExit restores the default strategy.
 */
using UnityEngine;
using static Obstacle;

public class ObstacleHoverzone : Obstacle {
    
    [Header("Links")]
    [SerializeField] private CanonBoostTrigger triggerZone;

    [Header("Settings")]
    [SerializeField] private float velocityPipe = 20;
    [SerializeField] private float boostStrengthSucc = 50f;

    protected BoostingHandler booh = new BoostingHandler();

    // Start is called before the first frame update
    protected void Start() {
        base.Start();
        booh.setEntryTrigger(triggerZone);
        // The same trigger serves as entry and exit, so leaving the zone's volume is what ends the
        // hover.
        booh.setExitTrigger(triggerZone);
        booh.pen = playerEnter;
        booh.pex = playerExit;
    }

    // Update is called once per frame
    protected void FixedUpdate()
    {
        booh.Update();
    }

    public void RemovePlayer(Rigidbody player) {
        booh.removePlayer(player);
    }

    private void playerEnter(Rigidbody rigidbody)
    {
        Debug.Log("Player in gravity zone");
        var movement = rigidbody.GetComponent<PlayerMovement>();
        if(movement)
        {
            PlayerMovementHoverzone newStrat = new PlayerMovementHoverzone();
            newStrat.hoverzone = this;
            // Vector3 is a struct, so the up vector is copied at entry; rotating the zone later
            // does not change a strategy already handed out.
            newStrat.UpVector = transform.up;
            newStrat.PipeSpeed = velocityPipe;
            movement.setStrategy(newStrat);
        }
    }

    private void playerExit(Rigidbody rigidbody)
    {
        Debug.Log("Player out gravity zone");
        var movement = rigidbody.GetComponent<PlayerMovement>();
        if (movement) {
            movement.resetStrategy();
        }
    }

    /// <summary>
    /// Double dispatch: the visitor receives the concrete ObstacleHoverzone type rather than
    /// Obstacle.
    /// </summary>
    public override void Apply(IObstacleVisitor visitor)
    {
        visitor.Visit(this);
    }
}
