/*
 * Slows the local player inside the slime trigger and manages slime sounds for any player.
 * Entering or leaving plays a one-shot sound. Entering also starts a looping stay sound named
 * after the object's instance ID and queues a 20-second timeout. The two lists are parallel: index
 * i of each belongs to the same entry, so every add and remove must touch both.
 */
using UnityEngine;

public class SlimeBlockSlowTrigger : MonoBehaviour
{
    #region Settings
    [Header("Settings")]
    [SerializeField] private float brakeFactor = 0.1f;
    [SerializeField] private Obstacle obstacle;
    #endregion

    private System.Collections.Generic.List<float> 
    stopInstanceSoundsAfter = new System.Collections.Generic.List<float>();

    private System.Collections.Generic.List<int> 
    stopInstanceStaySounds = new System.Collections.Generic.List<int>();

    private int slimeStaySoundIndex = 0;

    void Start()
    {
        // If no sound is named "Slime_Stay", the index stays 0.
        for (int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            if (Sounds.Inst.sounds[i].name == "Slime_Stay") {
                slimeStaySoundIndex = i;
                break;
            }
        }
    }

    void Update()
    {
        // At most one expired entry is removed per frame; the break stops the loop before the
        // removal shifts the remaining indices.
        for (int i = 0; i < stopInstanceStaySounds.Count; i++)
        {
            stopInstanceSoundsAfter[i] -= Time.deltaTime;
            if (stopInstanceSoundsAfter[i] <= 0)
            {
                AudioManager.Stop("Slime_Stay_" + stopInstanceStaySounds[i].ToString());
                stopInstanceStaySounds.RemoveAt(i);
                stopInstanceSoundsAfter.RemoveAt(i);
                break;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Braking is limited to the "Player" tag and only applies while movement allows this
        // obstacle to act on it.
        if (other.tag == "Player" && other.GetComponent<PlayerMovement>().
        AllowExternalInfluence(obstacle))
        {
            Rigidbody rigidbody = other.GetComponent<Rigidbody>();
            // The force opposes velocity in proportion to it; a speed of 10 with brakeFactor 0.1
            // and a 0.02 step gives a force of 0.02.
            Vector3 force = -rigidbody.velocity * brakeFactor;
            rigidbody.AddForce(force * Time.fixedDeltaTime);
            rigidbody.AddTorque(-rigidbody.angularVelocity * brakeFactor * Time.fixedDeltaTime);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" || other.tag == "OtherPlayer")
        {
            AudioManager.Play("Slime_Out", false, 1, 0, true, other.transform.position);
            // The stay sound is stopped by its instance-ID name, and any pending timeout for that
            // object is dropped so Update will not stop it again.
            AudioManager.Stop("Slime_Stay_" + other.transform.GetInstanceID().ToString());
            for (int i = 0; i < stopInstanceStaySounds.Count; i++)
            {
                if (stopInstanceStaySounds[i] == other.transform.GetInstanceID())
                {
                    stopInstanceStaySounds.RemoveAt(i);
                    stopInstanceSoundsAfter.RemoveAt(i);
                    break;
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "OtherPlayer")
        {
            AudioManager.Play("Slime_In", false, 1, 0, true, other.transform.position);
            // Naming the looping sound after the instance ID lets OnTriggerExit and Update stop
            // this object's sound without touching others. Each repeated entry adds another
            // timeout entry.
            AudioManager.Play(slimeStaySoundIndex, true, 1, 0, true, other.transform.position,
            "Slime_Stay_" + other.transform.GetInstanceID().ToString(),
            other.transform);
            stopInstanceSoundsAfter.Add(20);
            stopInstanceStaySounds.Add(other.transform.GetInstanceID());
        }
    }
}
