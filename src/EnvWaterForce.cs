using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A water trigger volume. When a player or other player enters during GAME, it plays a splash. For
/// the local player in non-jumpable water it also switches movement to a water strategy, shows a
/// reset hint for 7 seconds and enables a grounded particle effect. While the local player stays
/// inside, it applies buoyancy with vertical damping and slight angular braking. Entries are
/// remembered per transform for 5 seconds so repeated enter events do not repeat the splash or
/// setup.
/// </summary>
public class EnvWaterForce : MonoBehaviour
{
    [SerializeField] private GameObject prefabResetRHint;
    [SerializeField] private float upForceStrength = 1f;
    [SerializeField] private float damperForce = 1f;
    [SerializeField] private bool isJumpableWater;
    private Network network;
    private BoxCollider selfCollider;
    /// <summary>
    /// Parallel lists: index i of cooldowns holds the seconds left for the instance ID at index i,
    /// so both lists must be added to and removed from together.
    /// </summary>
    private List<float> cooldowns = new List<float>();
    private List<int> cooldownsInstanceIDs = new List<int>();

    private void Start()
    {
        network = FindObjectOfType<Network>();
        selfCollider = GetComponent<BoxCollider>();
    }

    void Update()
    {
        // After a removal i is decremented, so the element shifted into slot i is not skipped.
        for (int i = 0; i < cooldowns.Count; i++)
        {
            cooldowns[i] -= Time.deltaTime;
            if (cooldowns[i] <= 0)
            {
                cooldowns.RemoveAt(i);
                cooldownsInstanceIDs.RemoveAt(i);
                i--;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (network.State == GameState.GAME)
        {
            if (other.tag == "Player" || other.tag == "OtherPlayer")
            {
                // Cooldowns are keyed by the transform's instance ID, so each player object is
                // tracked separately.
                int otherInstanceID = other.transform.GetInstanceID();
                if (!cooldownsInstanceIDs.Contains(otherInstanceID))
                {
                    cooldowns.Add(5f);
                    cooldownsInstanceIDs.Add(otherInstanceID);
                    PlaySplashEffect(other.transform.position);

                    if (other.tag == "Player")
                    {
                        var playerMovement = other.GetComponent<PlayerMovement>();

                        // Jumpable water keeps the player's current movement; only other water
                        // swaps in the water strategy.
                        if (!isJumpableWater)
                        {
                            PlayerMovementWater playerMovementWater = new PlayerMovementWater();
                            playerMovementWater.StandardForce = 29f;
                            playerMovementWater.JumpStrength = 0f;
                            playerMovementWater.JumpCooldown = 0.4f;
                            playerMovementWater.MaxSpeed = 10f;
                            playerMovementWater.FlatMaxSpeed = 10f;
                            playerMovementWater.FlatAngularEpsilon = 1f;
                            playerMovementWater.FlatAccelerationFactor = 1.5f;
                            playerMovementWater.PrejumpEnabled = false;
                            playerMovementWater.PrejumpTime = 0.01f;
                            playerMovementWater.PrejumpBoost = 0f;
                            playerMovementWater.AngularBrake = 10f;
                            playerMovement.setStrategy(playerMovementWater);
                            GameObject newPrefResetRHint = GameObject.Instantiate(prefabResetRHint);
                            newPrefResetRHint.GetComponent<ResetRHint>().PlayerTransform = other.transform;
                            // The hint object is destroyed after 7 seconds.
                            GameObject.Destroy(newPrefResetRHint, 7f);

                            var playerGroundedEffectParticles = playerMovement.GetComponent<PlayerGroundedEffectParticles>();
                            playerGroundedEffectParticles.SetEffectEnabled(1, true);
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (network.State == GameState.GAME)
        {
            if (other.tag == "Player")
            {
                Rigidbody otherRB = other.GetComponent<Rigidbody>();
                // Opposes vertical speed: velocity.y of -2 with damperForce 1 gives +2.
                float damperForceForThisPlayer = otherRB.velocity.y * damperForce * -1;
                // Lift is scaled by depth. The value reaches 1 once the player is 0.1 below the
                // collider top and 0 at 0.1 above it. A player exactly at the top gets 0.1 / 0.2 =
                // 0.5, so half of upForceStrength.
                float heightDif = selfCollider.bounds.max.y - other.transform.position.y + 0.1f;
                heightDif /= 0.2f;
                heightDif = Mathf.Clamp(heightDif, 0f, 1f);
                float finalForce = damperForceForThisPlayer + upForceStrength * heightDif;
                otherRB.AddForce(Vector3.up * finalForce);
                // A torque of 1% of the angular velocity, in the opposite direction, slowly brakes
                // spinning.
                otherRB.AddTorque(otherRB.angularVelocity * -0.01f);
            }
        }
    }

    public void PlaySplashEffect(Vector3 worldPosition)
    {
        AudioManager.Play("Water_Splash", false, 1, 0, true, worldPosition);
    }
}
