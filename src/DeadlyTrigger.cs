/*
 * Kills any collider tagged "Player" that enters this trigger. It reports the death to
 * PlayerStatsCollector with the obstacle owner and obstacle ID. When makesDeathgridSound is set,
 * it also plays a death-grid sound locally and sends it over the network.
 */
using UnityEngine;

public class DeadlyTrigger : MonoBehaviour
{
    [SerializeField] private bool makesDeathgridSound;
    private PlayerStatsCollector playerStatsCollector;
    private Network network;

    private void Start()
    {
        network = Network.Inst;
        playerStatsCollector = PlayerStatsCollector.Inst;
    }

    /// <summary>
    /// Owner ID passed into each death report.
    /// </summary>
    public byte PlayerObstacleOwner { get; set; }
    public Obstacle ParentObstacle { get; set; }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerMovement otherPlayerMovement = other.GetComponent<PlayerMovement>();
            otherPlayerMovement.Die();
            if (ParentObstacle != null)
            {
                playerStatsCollector.DieObstacle(otherPlayerMovement.SplitscreenID, PlayerObstacleOwner, ParentObstacle.ObstacleID);
            }
            else
            {
                // -1 is reported as the obstacle ID when no parent obstacle is set.
                playerStatsCollector.DieObstacle(otherPlayerMovement.SplitscreenID, PlayerObstacleOwner, -1);
            }
            if (makesDeathgridSound)
            {
                int soundIndex = AudioManager.Play("DeathGrid", false, -1, 0, true, transform.position);
                // The index returned by the local play is sent with that sound's volume from
                // Sounds, so other clients can play the same entry at this position.
                network.SendPlaySound(Network.OwnID, soundIndex, transform.position, (byte)255, Sounds.Inst.sounds[soundIndex].volume);
            }
        }
    }
}
