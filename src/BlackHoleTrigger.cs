/*
 * Pulls a player toward this object's centre with an inverse-square force on each physics step the
 * player stays inside the trigger, but only when that player's movement allows this obstacle's
 * influence.
 */
using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Acts a black hole trigger
/// </summary>
public class BlackHoleTrigger : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float force = 1f;
    [SerializeField] private float maxAnglePull = 100f;
    [SerializeField] private float minDistance = 1f;

    [SerializeField] private bool onlyAcceleratingForce = false;
    [SerializeField] private Obstacle obstacle;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    void OnTriggerStay(Collider other) {

        if (other.tag == "Player" && other.GetComponent<PlayerMovement>().AllowExternalInfluence(obstacle)) {
            Rigidbody rig = other.GetComponent<Rigidbody>();
            float dist = Vector3.Distance(other.transform.position, base.transform.position);
            // The distance is floored at minDistance so the force cannot blow up near the centre.
            // With force 1 and minDistance 1, a player 0.2 units away gets a factor of 1 instead
            // of 25.
            if (dist < minDistance) {
                dist = minDistance;
            }

            Vector3 direction = (transform.position - other.transform.position).normalized;

            bool checkAngle = true;
            // With the default maxAnglePull of 100 degrees, a player whose velocity points more
            // than 100 degrees away from the centre gets no pull.
            if (onlyAcceleratingForce) {
                checkAngle = Vector3.Angle(rig.velocity, direction) <= maxAnglePull;
            }

            if (checkAngle) {
                // Assumes every collider tagged Player carries both a PlayerMovement and a
                // Rigidbody.
                rig.AddForce(direction * force * Time.fixedDeltaTime * (1f / (dist * dist)));
            }
        }
    }
}
