/*
 * Launches rigidbodies at a target point. While editing, each Update builds a Trajectory3D from
 * the cannon to the target using the player's drag. It stores the launch velocity in impulse,
 * checks it against distance and force limits, aims canonParts along it, and places red cubes on
 * the path. When the trigger reports a collider with a rigidbody, that body gets impulse as its
 * velocity, and its collisions with the cannon are suspended for 200 ms. Players also trigger a
 * shot or fart sound, played locally and sent over the network. Serialize appends the target
 * position; DeSerialize restores it, recomputes impulse and leaves edit mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

[ExecuteInEditMode]
public class ObstacleCanon : Obstacle {

    [SerializeField] private float flightTime = 1f;
    [SerializeField] private float maxForce = 100f;
    [SerializeField] private float minDistance = 2f;
    [SerializeField] private CanonBoostTrigger trigger = null;
    [SerializeField] private Transform  target = null;
    [SerializeField] private Transform canonParts = null;
    [SerializeField] private ParticleSystem canonShotParticles = null;
    [SerializeField] private GameObject drawCubePrefab = null;

    /// <summary>
    /// Impulses with magnitude at or below this pick a sound from the fart list instead of the
    /// normal shot list.
    /// </summary>
    const float impulseThreshFart = 18f;

    /// <summary>
    /// Number of simulated steps over flightTime. Start replaces it with flightTime /
    /// fixedDeltaTime, e.g. 1 s at a 0.02 s step gives 50.
    /// </summary>
    private int trajectoryIterations = 50;
    /// <summary>
    /// Indices into Sounds.Inst.sounds, filled in Start and empty until then.
    /// </summary>
    private int[] canonSoundIndices = new int[0];
    private int[] canonFartSoundIndices = new int[0];

    /// <summary>
    /// Result of the last calcTrajectory. It is written straight into Rigidbody.velocity, so it
    /// acts as a launch velocity, not a force.
    /// </summary>
    private Vector3 impulse;
    private float drag;
    private Trajectory3D trajectory;

    public Transform getTarget() {
        return target;
    }


    /// <summary>
    /// Builds the two sound lists by name prefix. A name starting with "FartCanon" does not start
    /// with "Canon", so no index lands in both lists.
    /// </summary>
    protected void Start() {
        base.Start();
        var canonList = new List<int>();
        for (int i = 0; i < Sounds.Inst.sounds.Length; i++) {
            if (Sounds.Inst.sounds[i].name.StartsWith("Canon")) {
                canonList.Add(i);
            }
        }
        canonSoundIndices = canonList.ToArray();

        var canonFartList = new List<int>();
        for (int i = 0; i < Sounds.Inst.sounds.Length; i++) {
            if (Sounds.Inst.sounds[i].name.StartsWith("FartCanon")) {
                canonFartList.Add(i);
            }
        }
        canonFartSoundIndices = canonFartList.ToArray();

        trigger.triggerEnter += triggerEnter;

        // FloorToInt rounds down, e.g. 0.5 s / 0.02 s gives 25 steps.
        trajectoryIterations = Mathf.FloorToInt(flightTime / Time.fixedDeltaTime);
    }

    private bool editing = false;

    GameObject[] drawCubes;


    protected void Update() {
        base.Update();

        // The trajectory is recomputed every frame while editing, so moving the target re-aims the
        // cannon and cubes immediately.
        if (target && editing) {
            setDrag();
            calcTrajectory();
            checkValid();

            if (HasValidConfig) {
                // checkValid has already rejected impulses of 0.01 or less, so LookRotation gets a
                // usable direction here.
                canonParts.rotation = Quaternion.LookRotation(impulse);
                drawTrajectoryCubes();
            } else {
                hideTrajectoryCubes();
            }

        }

    }

    public void startEdit() {
        editing = true;

        var children = target.GetComponentsInChildren<MeshRenderer>();

        foreach (var mesh in children) {
            mesh.enabled = true;
        }


        // The array has trajectoryIterations slots, but only the first trajectoryIterations-1 get
        // cubes; that matches the number of points the drawing and hiding loops visit.
        drawCubes = new GameObject[trajectoryIterations];
        for (int i = 0; i < trajectoryIterations-1; i++) {
            drawCubes[i] = Instantiate(drawCubePrefab);
            drawCubes[i].transform.parent = transform;
            drawCubes[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            drawCubes[i].GetComponent<MeshRenderer>().material.color = Color.red;
            // make it random rotation since we are editing this in the editor
            drawCubes[i].transform.rotation = UnityEngine.Random.rotation;
        }
    }

    public void endEdit() {
        editing = false;

        var children = target.GetComponentsInChildren<MeshRenderer>();

        foreach (var mesh in children) {
            mesh.enabled = false;
        }

        // drawCubes is null when startEdit never ran, e.g. when DeSerialize calls endEdit on a
        // cannon that was never edited.
        if (drawCubes != null) {
            for (int i = 0; i < trajectoryIterations-1; i++) {
                Destroy(drawCubes[i]);
            }
            drawCubes = null;
        }
    }

    private void checkValid() {
        // Only horizontal distance counts. Example: cannon at (0,0,0) and target at (1,10,1) gives
        // about 1.41, below the default minDistance of 2, so the config is invalid.
        Vector3 dif = transform.position - target.position;
        dif.y = 0;
        if (dif.magnitude > minDistance  // dont shoot if too close
            && impulse.magnitude <= maxForce // dont auto shoot players that are too strong
            && impulse.magnitude > 0.01f) // dont auto shoot players if target is the canon position
        {
            HasValidConfig = true;
        } else {
            HasValidConfig = false;
        }
    }

    // editor debug drawing
    private void drawDebugLines() {
        // start->end
        Debug.DrawLine(transform.position, transform.position + trajectory.getImpulse());

        Vector3[] points = trajectory.getPoints();
        for (int i = 0; i < trajectory.Iterations - 1; i++) {
            Debug.DrawLine(points[i], points[i + 1]);
        }

        Debug.DrawLine(transform.position, target.position);
    }

    private void drawTrajectoryCubes() {
        Vector3[] points = trajectory.getPoints();
        // calcTrajectory sets trajectory.Iterations to trajectoryIterations, so these indices
        // match the cubes created in startEdit.
        for (int i = 0; i < trajectory.Iterations - 1; i++) {
            drawCubes[i].GetComponent<MeshRenderer>().enabled = true;
            drawCubes[i].transform.position = points[i];
        }
    }

    private void hideTrajectoryCubes() {
        for (int i = 0; i < trajectory.Iterations - 1; i++) {
            drawCubes[i].GetComponent<MeshRenderer>().enabled = false;
        }
    }

    private void setDrag() {
        // Drag is copied from the first PlayerMovement found. Without a player or rigidbody, drag
        // keeps its previous value, which starts at 0.
        var player = FindObjectOfType<PlayerMovement>();
        if (player)
        {
            var rb = player.GetComponent<Rigidbody>();
            if (rb)
            {
                drag = rb.drag;
            }
        }

    }

    private void calcTrajectory() {
        // A new Trajectory3D is built on every call; Iterations and Drag are set before calculate
        // so the simulation uses them.
        trajectory = new Trajectory3D(transform.position, target.position, flightTime);
        trajectory.Iterations = trajectoryIterations;
        trajectory.Drag = drag;
        trajectory.calculate();
        impulse = trajectory.getImpulse();
    }

    // EVENTS
    private void triggerEnter(Collider other) {
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body) {
            PlayerMovement playerMovement = other.GetComponent<PlayerMovement>();
            if (playerMovement != null) {
                // A player who refuses external influence gets no sound and no launch, because
                // return leaves the whole handler.
                if (!playerMovement.AllowExternalInfluence(this))
                    return;

                // TRY to do sound
                var randIdx = UnityEngine.Random.Range(0, canonSoundIndices.Length);
                var randIdxFart = UnityEngine.Random.Range(0, canonFartSoundIndices.Length);

                canonShotParticles.Play();
                int idxSound = 0;
                // Example: an impulse of magnitude 15 is at most 18, so a fart sound plays;
                // magnitude 25 plays a normal shot.
                if(impulse.magnitude <= impulseThreshFart) {
                    idxSound = canonFartSoundIndices[randIdxFart];
                } else {
                    idxSound = canonSoundIndices[randIdx];
                }
                float volSound = Sounds.Inst.sounds[idxSound].volume;
                AudioManager.Play(idxSound, false, volSound, 0, true, Vector3.zero, "HORN_SOUND", this.transform);
                network.SendPlaySound(playerMovement.SplitscreenID, idxSound, transform.position, playerMovement.SplitscreenID, volSound);

            }

            // Non-player rigidbodies skip the sound block above but are still launched here.
            body.velocity = impulse;
            body.angularVelocity = new Vector3();

            // disable collision with canon, so that the player doesnt get stuck on it
            foreach (var collider in canonParts.GetComponentsInChildren<Collider>()) {
                Physics.IgnoreCollision(collider, other, true);
            }
            reEnable(other);
        }
    }

    /// <summary>
    /// async void returns to the trigger handler at the first await, and re-enables collisions
    /// about 200 ms later without blocking the caller.
    /// </summary>
    private async void reEnable(Collider other) {
        await Task.Delay(200);
        foreach (var collider in canonParts.GetComponentsInChildren<Collider>()) {
            Physics.IgnoreCollision(collider, other, false);
        }
    }

    /// <summary>
    /// Layout: the base bytes, then target x, y and z as three 4-byte floats from BitConverter.
    /// </summary>
    public override byte[] Serialize() {
        List<byte> ar = new List<byte>(base.Serialize());
        ar.AddRange(BitConverter.GetBytes(this.target.position.x));
        ar.AddRange(BitConverter.GetBytes(this.target.position.y));
        ar.AddRange(BitConverter.GetBytes(this.target.position.z));
        return ar.ToArray();
    }

    public override int DeSerialize(byte[] bytes) {
        // Detaching the target keeps its restored world position fixed when the cannon itself
        // moves.
        target.parent = null;
        // The base call returns the offset where its own data ends; the target floats start there.
        int lastIndex = base.DeSerialize(bytes);
        target.position = new Vector3(
            BitConverter.ToSingle(bytes, lastIndex + 0) ,
            BitConverter.ToSingle(bytes, lastIndex + 4) ,
            BitConverter.ToSingle(bytes, lastIndex + 8)
        );
        setDrag();
        calcTrajectory();
        canonParts.rotation = Quaternion.LookRotation(impulse);
        endEdit();
        // Reports 12 more bytes consumed so a caller can continue reading after this obstacle.
        return lastIndex + 12;
    }
}
