/*
 * Teleports players who enter its trigger to the nearest other portal of the same base obstacle
 * type. Entry queues a PortedPlayer with a 0.1 s delay and the velocity to carry through. Update
 * counts the delay down and calls portPlayer. That method rotates the velocity between the two
 * spawn directions, moves the local player and sets its yaw. Remote players only trigger the
 * sounds. The link is found when the game state changes to GAME. Start subscribes to that event
 * and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ObstaclePortal : Obstacle
{
    [Space]
    [Header("Settings")]
    [SerializeField] float velocityInPast = 0.2f;

    [Header("References")]
    [SerializeField] CanonBoostTrigger playerGoInTrigger;
    [SerializeField] Transform playerSpawnPos;
    /// <summary>
    /// Negates the linked spawn direction in the rotation, so the player comes out facing back
    /// through the linked portal.
    /// </summary>
    [SerializeField] bool turnDir180;

    /// <summary>
    /// Entries leave the list once their delay runs out, whether or not a link exists.
    /// </summary>
    List<PortedPlayer> queuedPlayers = new List<PortedPlayer>();
    ObstaclesNetworkReceiver onr;
    ObstaclePortal linkedPortal;

    public bool IsPortalActive { get; set; } = true;

    protected void Start()
    {
        base.Start();

        if (network)
        {
            network.GameStateChange += Network_GameStateChange;
        }

        onr = FindObjectOfType<ObstaclesNetworkReceiver>();
        playerGoInTrigger.triggerEnter += PlayerGoInTrigger_triggerEnter;
    }

    private void PlayerGoInTrigger_triggerEnter(Collider c)
    {
        if (IsPortalActive)
        {
            // Other tags are ignored. The local player can also refuse the portal through
            // AllowExternalInfluence.
            if(c.tag == "Player" || c.tag == "OtherPlayer")
            {
                Vector3 velocity = c.GetComponent<Rigidbody>().velocity;
                if(c.tag == "Player")
                {
                    var pm = c.GetComponent<PlayerMovement>();
                    if(!pm.AllowExternalInfluence(this))
                    {
                        return;
                    }

                    velocity = pm.MaxVelocity(velocityInPast);
                }

                var portedPlayer = new PortedPlayer();
                portedPlayer.portIn = 0.1f;
                portedPlayer.originVelocity = velocity;
                portedPlayer.playerPorting = c.transform;
                portedPlayer.isOtherPlayer = c.tag == "OtherPlayer";

                queuedPlayers.Add(portedPlayer);
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.GAME && IsPortalActive)
        {
            // Candidates match when their base obstacle equals this one's and their InstanceID
            // differs, which excludes this portal. The nearest one wins. With no match,
            // linkedPortal keeps its earlier value.
            var obss = onr.Obstacles;
            float minDistance = float.MaxValue;
            Obstacle closestPortal = null;

            for (int i = 0; i < obss.Length; i++)
            {
                if ((ObstacleCategories.Inst.GetBaseEvolvableObstacle(obss[i].ObstacleID)).basicObstacle == ObstacleCategories.Inst.GetBaseEvolvableObstacle(ObstacleID).basicObstacle && obss[i].InstanceID != InstanceID)
                {
                    if(Vector3.Distance(transform.position, obss[i].transform.position) < minDistance)
                    {
                        minDistance = Vector3.Distance(transform.position, obss[i].transform.position);
                        closestPortal = obss[i];
                    }
                }
            }

            if(closestPortal != null)
            {
                linkedPortal = (ObstaclePortal)closestPortal;
            }
        }
    }
	
	protected void Update()
    {
        base.Update();

        if (IsPortalActive)
        {
            // While the portal is inactive, queued entries neither count down nor leave the list.
            // The i-- after RemoveAt stops the next entry from being skipped.
            for (int i = 0; i < queuedPlayers.Count; i++)
            {
                queuedPlayers[i].portIn -= Time.deltaTime;
                if (queuedPlayers[i].portIn <= 0f)
                {
                    portPlayer(queuedPlayers[i]);
                    queuedPlayers.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    void portPlayer(PortedPlayer pp)
    {
        // Without a link, or while inactive, the entry is still removed from the queue, so the
        // player stays where they are.
        if (linkedPortal != null && IsPortalActive)
        {
            // Maps this spawn's forward onto the linked one. Example: this faces +Z and the link
            // faces +X, so an entry velocity of (0,0,5) leaves as (5,0,0).
            var rot = Quaternion.FromToRotation(playerSpawnPos.forward, linkedPortal.playerSpawnPos.forward * (turnDir180 ? -1 : 1));
            Vector3 newVelocity = rot * pp.originVelocity;

            AudioManager.Play("Portal_Out", false, 1f, 0f, true, linkedPortal.transform.position);
            AudioManager.Play("Portal_In", false, 1f, 0f, true, transform.position);

            if (!pp.isOtherPlayer)
            {
                pp.playerPorting.GetComponent<Rigidbody>().velocity = newVelocity;
                pp.playerPorting.position = linkedPortal.playerSpawnPos.position;

                // Turns world +Z onto the exit direction to give the player's facing.
                Quaternion forwardPlayerRot = Quaternion.FromToRotation(new Vector3(0f, 0f, 1f), linkedPortal.playerSpawnPos.forward);

                float angleDownToYawDir = Vector3.Angle(Vector3.down, linkedPortal.playerSpawnPos.forward);
                // Only applied when the exit direction is 30 to 150 degrees from straight down, so
                // not mostly vertical. Then only the yaw is kept.
                if (angleDownToYawDir >= 30f && angleDownToYawDir <= 150f)
                {
                    forwardPlayerRot = Quaternion.Euler(0f, forwardPlayerRot.eulerAngles.y + 360f, 0f);
                    while (forwardPlayerRot.eulerAngles.y < 0)
                    {
                        forwardPlayerRot = Quaternion.Euler(0f, forwardPlayerRot.eulerAngles.y + 360f, 0f);
                    }
                    pp.playerPorting.GetComponent<PlayerMovement>().SetRotation(forwardPlayerRot);
                }
            }
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (network)
        {
            network.GameStateChange -= Network_GameStateChange;
        }
    }
}

/// <summary>
/// One pending teleport: portIn is the seconds left, and originVelocity is captured at entry.
/// </summary>
public class PortedPlayer
{
    public float portIn = 0f;
    public Transform playerPorting = null;
    public bool isOtherPlayer = false;
    public Vector3 originVelocity = Vector3.zero;
}
