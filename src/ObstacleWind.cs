/*
 * Pushes players in the trigger along transform.right while their horizontal speed stays under
 * capSpeed. Start hands the trigger, callbacks and cap to a BoostingHandler. FixedUpdate steps
 * that handler, which calls playerUpdate.
 */
using UnityEngine;

public class ObstacleWind : Obstacle
{
    #region Settings
    [Header("Settings")]
    [SerializeField] private float boostStrength = 10;
    [SerializeField] private float capSpeed = 15;

    private BoostingHandler booh = new BoostingHandler();
    #endregion

    #region References
    [Space]
    [Header("References")]
    [SerializeField] private CanonBoostTrigger canonBoostTrigger;
    #endregion

    #region Methods
    void Start()
    {
        base.Start();
        booh.setTrigger(canonBoostTrigger);
        booh.pen = playerEnter;
        booh.pu = playerUpdate;
        booh.MaxVelocity = capSpeed;
        booh.setObstacle(this);
    }

    protected void Update()
    {
        base.Update();
    }

    protected void FixedUpdate()
    {
        booh.Update();
    }

    private void playerUpdate(Rigidbody player)
    {
        // Only the horizontal X and Z speed is checked, so falling speed does not stop the push.
        Vector2 vel = new Vector2(player.velocity.x, player.velocity.z);
        if (vel.magnitude < capSpeed)
        {
            // The force is scaled by fixedDeltaTime times 100; with a 0.02 step and boostStrength
            // 10, that is 20 per physics step.
            player.AddForce(transform.right * boostStrength * Time.fixedDeltaTime * 100);
        }
    }

    private void playerEnter(Rigidbody player)
    {
    }
    #endregion
}
