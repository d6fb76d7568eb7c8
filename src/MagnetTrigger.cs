/*
 * Applies two inverse-square forces to a player on each physics step it stays in the trigger, one
 * aimed at each tip transform. IsPull sets whether those forces pull in or push away, and IsOn
 * gates the whole effect while keeping the tip particle systems in step.
 */
using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Acts as a posi-nega trigger. Handles receiving player calls via OnTriggerStay and
/// then decides based on the setting IsPull, pulls or pushes player on OnTriggerStay
/// </summary>
public class MagnetTrigger : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float force = 1f;
    [SerializeField] private float minDistance = 1f;

    /// <summary>
    /// Flips the sign of both tip forces, so false pushes the player away from the tips.
    /// </summary>
    public bool IsPull { get; set; } = true;

    [Header("References")]
    [Space]
    [SerializeField] private Obstacle obstacle;
    [SerializeField] private Transform leftTip;
    [SerializeField] private Transform rightTip;

    [SerializeField] private ParticleSystem leftParticles;
    [SerializeField] private ParticleSystem rightParticles;

    private bool isOn = true;

    /// <summary>
    /// Particles are played or stopped only when the value actually changes, so setting the same
    /// value again does not restart them.
    /// </summary>
    public bool IsOn {
        get {
            return isOn;
        }

        set {
            bool before = isOn;
            this.isOn = value;
            if (isOn != before) {
                if (isOn) {
                    leftParticles.Play();
                    rightParticles.Play();
                } else {
                    leftParticles.Stop();
                    rightParticles.Stop();
                }
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerStay(Collider other) {
        // Assumes any collider tagged Player has PlayerMovement and a Rigidbody.
        if (other.tag == "Player" && IsOn && other.GetComponent<PlayerMovement>().AllowExternalInfluence(obstacle)) {
            Rigidbody rig = other.GetComponent<Rigidbody>();

            float leftDist = Vector3.Distance(other.transform.position, leftTip.position);
            float rightDist = Vector3.Distance(other.transform.position, rightTip.position);

            // Each tip distance is floored separately at minDistance, which limits the strength of
            // each force on its own.
            if (leftDist < minDistance) {
                leftDist = minDistance;
            }
            if (rightDist < minDistance) {
                rightDist = minDistance;
            }

            Vector3 directionLeft = (leftTip.position - other.transform.position).normalized;
            Vector3 directionRight = (rightTip.position - other.transform.position).normalized;

            // The two forces add together. With force 1, a player 2 units from the left tip gets
            // 1/4 of fixedDeltaTime toward it, plus the right tip's share.
            rig.AddForce(directionLeft * force * Time.fixedDeltaTime * (1f / (leftDist * leftDist)) * (IsPull ? 1f : -1f));
            rig.AddForce(directionRight * force * Time.fixedDeltaTime * (1f / (rightDist * rightDist)) * (IsPull ? 1f : -1f));
        }
    }
}
