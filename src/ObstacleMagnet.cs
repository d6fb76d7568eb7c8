/*
 * Drives a magnet obstacle's state each frame from the shared obstacle counter: whether its
 * MagnetTrigger is on, and whether it pulls or pushes. The particle objects are toggled to match.
 * Start caches Network and Obstacle, works out the cycle length for the alternate types, sets the
 * starting IsPull and IsOn from the magnet type, and hides both particle objects. LateUpdate then
 * picks a branch by magnet type. The alternate types switch on a fixed on/off cycle, and the
 * random types sample an AnimationCurve. The two push-pull types leave IsOn as Start set it and
 * flip the direction instead.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class ObstacleMagnet : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private MagnetType magnetType;
	

    [Space]
    [Header("Settings Random")]
    [SerializeField]
    private AnimationCurve mappingCurve;

    [Space]
    [Header("Settings Alternate")]
    [SerializeField]
    float onTime = 1f;
    [SerializeField]
    float offTime = 1f;
    /// <summary>
    /// Full alternate cycle length, assigned in Start only for the three alternate types, which are
    /// the only ones that read it. With the defaults it is 1 + 1 = 2.
    /// </summary>
    float alternateTimeSum;

    [SerializeField]
    private float timeForCurve = 10f;
    float waitTimeSwitch = -1f;

    [Space]
    [Header("Settings PushPull")]
    [SerializeField]
    private GameObject pullParticles;
    [SerializeField]
    private GameObject pushParticles;

    [Space]
    [Header("References")]
    [SerializeField]
    private MagnetTrigger magnetTrigger;

    private Obstacle obstacle;
    private Network network;

    bool isOn = true;

    private void Start()
    {
        network = FindObjectOfType<Network>();

        obstacle = GetComponent<Obstacle>();
        if (magnetType == MagnetType.PULL_ALTERNATE || magnetType == MagnetType.PUSH_ALTERNATE || magnetType == MagnetType.PUSH_PULL_ALTERNATE)
        {
            alternateTimeSum = onTime + offTime;
        }
        // Only the PULL types start as pull. The PUSH_PULL types start as push until LateUpdate
        // sets their direction.
        magnetTrigger.IsPull = (magnetType == MagnetType.PULL_ALWAYS || magnetType == MagnetType.PULL_ALTERNATE || magnetType == MagnetType.PULL_RANDOM);
        // ALWAYS and PUSH_PULL types start switched on. Alternate and random single-direction
        // types start off, and LateUpdate switches them.
        magnetTrigger.IsOn = (magnetType == MagnetType.PULL_ALWAYS || magnetType == MagnetType.PUSH_ALWAYS || magnetType == MagnetType.PUSH_PULL_ALTERNATE || magnetType == MagnetType.PUSH_PULL_RANDOM);

        // Both start hidden, and LateUpdate activates whichever one matches the live state.
        pullParticles.SetActive(false);
        pushParticles.SetActive(false);
    }
	
    void LateUpdate ()
    {
        // Per-instance phase offset hashed from the local position, so identical magnets placed
        // apart do not switch in lockstep. getRand is never negative, so the result modulo 1000
        // lies between 0 and 999.
        float offsetTime = ObstacleHammer.getRand((int)(transform.localPosition.x * 15f +
            transform.localPosition.y * 21f +
            transform.localPosition.z * 31f)) % 1000; ;
        // With no Network, or outside GAME and PRE_GAME, the offset is dropped, so every magnet
        // runs on the bare counter.
        if (network == null || (network.State != GameState.GAME && network.State != GameState.PRE_GAME))
        {
            offsetTime = 0f;
        }

        if (magnetType == MagnetType.PULL_ALTERNATE || magnetType == MagnetType.PUSH_ALTERNATE)
        {
            // Example with onTime 1 and offTime 1: a sum of 5.4 gives 5.4 % 2 = 1.4, so the magnet
            // is off; 4.6 gives 0.6, so it is on. Exactly onTime still counts as on.
            if((obstacle.SyncCounter + offsetTime) % alternateTimeSum <= onTime)
            {
                magnetTrigger.IsOn = true;
            } else
            {
                magnetTrigger.IsOn = false;
            }

            GameObject switchObj = (magnetType == MagnetType.PULL_ALTERNATE ? pullParticles : pushParticles);
            // SetActive is only called on a change, not every frame.
            if(switchObj.activeSelf != magnetTrigger.IsOn)
            {
                switchObj.SetActive(magnetTrigger.IsOn);
            }
        }
        else if(magnetType == MagnetType.PULL_RANDOM || magnetType == MagnetType.PUSH_RANDOM)
        {
            // Example with timeForCurve 10: a counter plus offset of 23 gives 3 / 10 = 0.3 as the
            // curve input.
            float count = ((obstacle.SyncCounter + offsetTime) % timeForCurve) / timeForCurve;
            float evalu = mappingCurve.Evaluate(count);
            magnetTrigger.IsOn = evalu < 0f ? false : true;
            GameObject switchObj = magnetType == MagnetType.PULL_RANDOM ? pullParticles : pushParticles;
            if (switchObj.activeSelf != magnetTrigger.IsOn)
            {
                switchObj.SetActive(magnetTrigger.IsOn);
            }
        }
        else if (magnetType == MagnetType.PUSH_PULL_ALTERNATE)
        {
            float temp = (obstacle.SyncCounter + offsetTime) % alternateTimeSum;
            // Direction flips instead of on/off: pull for the first onTime seconds of each cycle,
            // push for the rest.
            magnetTrigger.IsPull = temp <= onTime;

            // Each swap sets both objects, so at most one particle effect shows. Nothing happens
            // while the active one already matches.
            if (magnetTrigger.IsPull && !pullParticles.activeSelf)
            {
                pullParticles.SetActive(true);
                pushParticles.SetActive(false);
            }
            else if(!magnetTrigger.IsPull && !pushParticles.activeSelf)
            {
                pullParticles.SetActive(false);
                pushParticles.SetActive(true);
            }
        }
        else if (magnetType == MagnetType.PUSH_PULL_RANDOM)
        {
            float count = ((obstacle.SyncCounter + offsetTime) % timeForCurve) / timeForCurve;
            float evalu = mappingCurve.Evaluate(count);
            magnetTrigger.IsPull = evalu < 0f ? false : true;

            if (magnetTrigger.IsPull && !pullParticles.activeSelf)
            {
                pullParticles.SetActive(true);
                pushParticles.SetActive(false);
            }
            else if (!magnetTrigger.IsPull && !pushParticles.activeSelf)
            {
                pullParticles.SetActive(false);
                pushParticles.SetActive(true);
            }
        }
    }
}
