/*
 * Bounces players off a pad. The outer sound trigger plays a bounce clip and records each player's
 * velocity on entry. The inner boost trigger reflects that recorded velocity about the pad's up
 * and scales it by entry speed. Leaving the sound trigger drops the record. A player must enter
 * the sound trigger before the boost trigger to be bounced.
 */
using System.Collections.Generic;
using UnityEngine;


public class ObstacleJumppad : Obstacle {

    [Header("Settings")]
    [SerializeField] float bounceStrength = 1f;
    [SerializeField] float bounceStrength_Minimum = 1;

    [Space]
    [Header("References")]
    [SerializeField] private CanonBoostTrigger triggerSound = null;
    [SerializeField] private CanonBoostTrigger triggerBoost = null;

    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabAudioSourceBounce = null;

    /// <summary>
    /// Parallel lists: index i in each holds the same player's transform and their velocity at
    /// entry.
    /// </summary>
    private List<Transform> playersIn = new List<Transform>();
    private List<Vector3> playersVelocitiesIn = new List<Vector3>();

    private AudioClip bounceClip;


    protected void Start() {
        base.Start();
        triggerBoost.triggerEnter += CanonBoostTrigger_triggerEnter;
        triggerSound.triggerEnter += CanonBoostTrigger_triggerSoundEnter;
        triggerSound.triggerExit += CanonBoostTrigger_triggerSoundExit;

        bounceClip = AudioManager.GetClip("Trampoline_Bounce");
    }

    protected void Update()
    {
        base.Update();
    }

    private void CanonBoostTrigger_triggerEnter(Collider c) {
        if (c.tag == "Player") {
            for (int i = 0; i < playersIn.Count; i++)
            {
                if (playersIn[i].GetInstanceID() == c.transform.GetInstanceID()) {
                    // apply bounce
                    float fac = bounceStrength * (playersVelocitiesIn[i].magnitude / 30f) + bounceStrength_Minimum;
                    // A floor of 1 keeps the bounce at least as fast as the recorded entry speed.
                    if (fac < 1f)
                        fac = 1f;
                    // Reflect flips the velocity component along transform.up. On a flat pad,
                    // falling at (0,-10,0) becomes (0,10,0) before scaling.
                    c.transform.GetComponent<Rigidbody>().velocity = Vector3.Reflect(playersVelocitiesIn[i], transform.up) * fac;
                }
            }
        }
    }



    private void CanonBoostTrigger_triggerSoundEnter(Collider c) {
        if (c.tag == "Player") {
            // Players refusing external influence are neither recorded nor played a sound, so the
            // boost trigger finds no entry and does not bounce them.
            if (!c.GetComponent<PlayerMovement>().AllowExternalInfluence(this))
                return;

            // Each bounce gets its own audio source under the pad, destroyed after 5 seconds, so
            // overlapping bounces do not cut each other off.
            var g = Instantiate(prefabAudioSourceBounce, transform);
            var source = g.GetComponent<AudioSource>();
            g.transform.localPosition = Vector3.zero;
            source.clip = bounceClip;
            source.Play();
            Destroy(g, 5f);
            playersIn.Add(c.transform);
            playersVelocitiesIn.Add(c.transform.GetComponent<Rigidbody>().velocity);
        }
    }

    private void CanonBoostTrigger_triggerSoundExit(Collider c) {
        if (c.tag == "Player") {
            for (int i = 0; i < playersIn.Count; i++) {
                if (playersIn[i].GetInstanceID() == c.transform.GetInstanceID()) {
                    playersIn.RemoveAt(i);
                    playersVelocitiesIn.RemoveAt(i);
                    // Returns after removing the first match, keeping the two lists aligned.
                    return;
                }
            }
        }
    }
}
