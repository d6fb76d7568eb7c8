/*
 * Tracks the rigidbodies of players inside CanonBoostTrigger volumes and hands each one to
 * callbacks set by the owning obstacle. Subscribed enter events add a body, and exit events remove
 * it and fire pex. The owner must call Update regularly; each call drops bodies that are too fast
 * and then runs pu on every tracked body. playersIn and sanityChecks are parallel lists, so any
 * add or remove must touch both at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Helper class used to make spaceships and everything that needs to boost players
/// Simply add a canon boost trigger, assign the variables, listen to events and update this obj
/// </summary>
public class BoostingHandler {
    /// <summary>
    /// Subclasses extend this record and create it through createElement.
    /// </summary>
    protected class TrackElement {
        public Rigidbody rigidbody;
    }

    public delegate void PlayerEnter(Rigidbody rb);
    public delegate void PlayerExit(Rigidbody rb);
    public delegate void PlayerUpdate(Rigidbody rb);
    public PlayerUpdate pu;
    public PlayerEnter pen;
    public PlayerExit pex;



    /// <summary>
    /// A speed limit, checked about once per second, above which a tracked body is dropped.
    /// </summary>
    private float maxVel = 100f;
    /// <summary>
    /// Per-player countdown in seconds, kept at the same index as the matching playersIn entry.
    /// </summary>
    private List<float> sanityChecks = new List<float>();
    protected List<TrackElement> playersIn = new List<TrackElement>();

    /// <summary>
    /// Passed to PlayerMovement.AllowExternalInfluence on enter.
    /// </summary>
    private Obstacle obstacle;

    public float MaxVelocity {
        get { return maxVel; }
        set { maxVel = value; }
    }

    public void setObstacle(Obstacle obstacle) {
        this.obstacle = obstacle;
    }

    public void setTrigger(CanonBoostTrigger trigger) {
        trigger.triggerEnter += CanonBoostTrigger_triggerEnter;
        trigger.triggerExit += CanonBoostTrigger_triggerExit;
    }

    public void setEntryTrigger(CanonBoostTrigger trigger) {
        trigger.triggerEnter += CanonBoostTrigger_triggerEnter;
    }

    public void setExitTrigger(CanonBoostTrigger trigger) {
        trigger.triggerExit += CanonBoostTrigger_triggerExit;
    }
    /// <summary>
    /// Factory hook that addPlayer uses for each new body, so a subclass can attach extra
    /// per-player state.
    /// </summary>
    protected virtual TrackElement createElement(Rigidbody body) {
        TrackElement element = new TrackElement();
        element.rigidbody = body;
        return element;
    }

    public void Update() {
        // Each timer starts at 1 and counts down. When it reaches 0, a body faster than maxVel is
        // removed without calling pex; otherwise the timer restarts at 1. For example, with maxVel
        // 30, a body moving at 35 is dropped. The loop then stops because the lists have shifted.
        for (int i = 0; i < sanityChecks.Count; i++) {
            sanityChecks[i] -= Time.deltaTime;
            if (sanityChecks[i] <= 0) {
                if (playersIn[i].rigidbody.velocity.magnitude > maxVel) {
                    removePlayer(playersIn[i].rigidbody);
                    break;
                }
                else
                    sanityChecks[i] = 1;
            }
        }

        // Runs after the sanity pass, so a body removed there gets no pu call in this step.
        if (pu != null) {
            for (int i = 0; i < playersIn.Count; i++) {
                pu(playersIn[i].rigidbody);
            }
        }
    }

    /// <summary>
    /// pex fires only if the body was actually tracked, so stray exits are ignored.
    /// </summary>
    private void CanonBoostTrigger_triggerExit(Collider c) {
        if (c.tag == "Player" || c.tag == "OtherPlayer") {
            Rigidbody rig = c.GetComponent<Rigidbody>();
            if (removePlayer(rig)) {
                if (pex != null)
                    pex(rig);
            }
        }
    }

    private void CanonBoostTrigger_triggerEnter(Collider c) {
        if (c.tag == "Player" || c.tag == "OtherPlayer") {
            PlayerMovement mov = c.GetComponent<PlayerMovement>();
            // A collider without PlayerMovement skips the influence check and is still tracked.
            if (mov && !mov.AllowExternalInfluence(obstacle)) {
                return;
            }
            Rigidbody rig = c.GetComponent<Rigidbody>();

            // pen runs before addPlayer, so it fires even when the body is already tracked.
            if (pen != null)
                pen(rig);

            addPlayer(rig);
        }
    }

    /// <summary>
    /// Duplicate bodies are ignored. New entries start with a 1-second sanity timer.
    /// </summary>
    public void addPlayer(Rigidbody rig) {
        for (int i = 0; i < playersIn.Count; i++) {
            if (rig == playersIn[i].rigidbody) {
                return;
            }
        }
        playersIn.Add(createElement(rig));
        sanityChecks.Add(1);
    }

    /// <summary>
    /// Returns true if the body was found and removed from both lists.
    /// </summary>
    public bool removePlayer(Rigidbody rig) {
        bool hasRemoved = false;
        for (int i = 0; i < playersIn.Count; i++) {
            if (rig == playersIn[i].rigidbody) {
                playersIn.RemoveAt(i);
                sanityChecks.RemoveAt(i);
                hasRemoved = true;
            }
        }
        return hasRemoved;
    }
}
