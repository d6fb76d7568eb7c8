using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Simple object with a canon trigger.
/// Its a booster which boosts the player when
/// entering. The player has a max capSpeed
/// and will not be boosted further if they go faster
/// </summary>
public class ObstacleBooster : Obstacle
{
    [Header("Settings")]
    [SerializeField] private float boostStrength = 100f;
    [SerializeField] private float capSpeed = 30f;

    [Header("References")]
    [Space]
    [SerializeField] private CanonBoostTrigger canonBoostTrigger;

    [Header("Prefabs")]
    [Space]
    [SerializeField] private GameObject prefabAudioSourceBoost;

    private BoostingHandler booh = new BoostingHandler();
    private AudioClip boostClip;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        booh.setTrigger(canonBoostTrigger);
        booh.pen = new BoostingHandler.PlayerEnter(playerEnter);
        booh.pu = new BoostingHandler.PlayerUpdate(playerUpdate);
        // The handler drops players faster than capSpeed during its sanity check.
        booh.MaxVelocity = capSpeed;
        booh.setObstacle(this);

        boostClip = AudioManager.GetClip("Booster_Boost");
    }

    // Update is called once per frame
    protected void Update()
    {
        base.Update();
    }

    protected void FixedUpdate() {
        // Driven from FixedUpdate because playerUpdate applies forces scaled by fixedDeltaTime.
        booh.Update();
    }

    void playerUpdate(Rigidbody player) {
        // Only horizontal speed counts toward the cap, so falling or jumping doesn't stop the
        // boost.
        Vector2 playerVelocityFlat = new Vector2(player.velocity.x, player.velocity.z);
        if (playerVelocityFlat.magnitude < capSpeed) {
            player.AddForce(transform.right * boostStrength * Time.fixedDeltaTime * 100);
        }
    }

    void playerEnter(Rigidbody player) {
        AudioManager.Play("Booster_Whoosh", false, -1f, 0f, true, transform.position);
    }
}
