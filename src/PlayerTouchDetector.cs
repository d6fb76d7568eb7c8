/*
 * Reports a player's contacts with obstacles to the stats collector as possible helpful touches,
 * skipping deadly triggers. Solid contacts and trigger collisions report each time. Trigger
 * entries must also overlap the player's box collider bounds and are throttled by a short
 * cooldown. GivenHelpfull is the history record the collector keeps for each reported touch.
 */
using UnityEngine;

public class PlayerTouchDetector : MonoBehaviour
{
    private PlayerStatsCollector playerStatsCollector;

    /// <summary>
    /// Seconds until another trigger entry may report; counts down in Update.
    /// </summary>
    float triggerHelpfullCooldown;
    private BoxCollider selfBoxCollider;

    void Start()
    {
        playerStatsCollector = GameObject.FindObjectOfType<PlayerStatsCollector>();
        selfBoxCollider = GetComponent<BoxCollider>();
    }

    void Update()
    {
        if(triggerHelpfullCooldown > 0)
        {
            triggerHelpfullCooldown -= Time.deltaTime;
        }
    }

    public byte PlayerID { get; set; }

    private void OnCollisionEnter(Collision collision)
    {
        if (!collision.collider.isTrigger)
        {
            // The obstacle is looked up from the touched transform upwards, so child colliders of
            // an obstacle count too.
            Obstacle touchedObstacle = collision.transform.GetComponentInParent<Obstacle>();
            if (touchedObstacle != null)
            {
                playerStatsCollector.TouchObstacle(PlayerID, touchedObstacle.PlayerOwner, touchedObstacle.ObstacleID);
            }
        }
        else
        {
            if(collision.collider.GetComponent<DeadlyTrigger>() == null)
            {
                Obstacle touchedObstacle = collision.transform.GetComponentInParent<Obstacle>();
                if (touchedObstacle != null)
                {
                    Debug.Log("Helpfull trigger");
                    playerStatsCollector.TouchObstacle(PlayerID, touchedObstacle.PlayerOwner, touchedObstacle.ObstacleID);
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger &&
            other.GetComponent<DeadlyTrigger>() == null)
        {
            // Bounds are axis-aligned boxes, so this is a coarse overlap test against the player's
            // own box.
            if (other.bounds.Intersects(selfBoxCollider.bounds))
            {
                Obstacle touchedObstacle = other.transform.GetComponentInParent<Obstacle>();
                if (touchedObstacle != null)
                {
                    if(triggerHelpfullCooldown <= 0)
                    {
                        // At most one trigger report per 0.15 seconds.
                        triggerHelpfullCooldown = 0.15f;
                        Debug.Log("Helpfull trigger");
                        playerStatsCollector.TouchObstacle(PlayerID, touchedObstacle.PlayerOwner, touchedObstacle.ObstacleID);
                    }
                }
            }
        }
    }
}

public class GivenHelpfull
{
    /// <summary>
    /// Age in seconds, advanced by the collector and compared with its revoke window.
    /// </summary>
    public float timePassed;
    public bool wasHelpfulGiven;
    public byte playerIDOwner = 255;
    public byte playerIDCauser = 255;
    public int obstacleID = -1;

    public GivenHelpfull(byte playerIDCauser, byte playerIDOwner, int obstacleID, bool wasHelpfulGiven)
    {
        this.playerIDOwner = playerIDOwner;
        this.playerIDCauser = playerIDCauser;
        this.obstacleID = obstacleID;
        this.wasHelpfulGiven = wasHelpfulGiven;

        this.timePassed = 0;
    }
}
