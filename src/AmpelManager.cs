/*
 * Drives a three-lamp start light and the start-box colliders from the game state held by Network.
 * Start registers the instance with Network, enables the colliders and switches all lamps off.
 * Update watches Network.State for changes: on GAME it lights all lamps green and disables the
 * colliders, and on TRANSITION_TO_START it resets them. SetAmpelState turns one lamp red per call.
 * Both paths restart an emission animation that Update advances each frame by sampling
 * emissionCurve into the lamp materials, and static helpers read the last started instance to give
 * spawn points and the starting rotation.
 */
using TMPro;
using UnityEngine;

public class AmpelManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private AnimationCurve emissionCurve;
    /// <summary>
    /// Seconds the curve takes to run from 0 to 1, because Update divides frame time by this value.
    /// </summary>
    [SerializeField] private float emissionAnimationTime = 1f;
    [SerializeField] private Material materialOff;
    [SerializeField] private Material materialRed;
    [SerializeField] private Material materialGreen;
    [SerializeField] private string vectorID_Green = "Vector1_DE7879E1";
    /// <summary>
    /// When empty, a red lamp only swaps its material and gets no emission animation.
    /// </summary>
    [SerializeField] private string vectorID_Red;

    [Header("References")]
    [SerializeField] private MeshRenderer[] light0Meshes;
    [SerializeField] private MeshRenderer[] light1Meshes;
    [SerializeField] private MeshRenderer[] light2Meshes;
    /// <summary>
    /// Enabled while players wait at the start and disabled once the state becomes GAME.
    /// </summary>
    [SerializeField] private BoxCollider[] startBoxColliders;
    /// <summary>
    /// Opposite corners of the axis-aligned box that SampleRandomSpawn picks from.
    /// </summary>
    [SerializeField] private Transform playerSpawnMin;
    [SerializeField] private Transform playerSpawnMax;
    [SerializeField] private Transform playerStartingDirection;
    /// <summary>
    /// Its local unit cube, scaled and rotated with it, is the region tested by
    /// IsInsideSanityCheck.
    /// </summary>
    [SerializeField] private Transform sanityCheckTransform;
    private Network network;
    /// <summary>
    /// Current material per lamp; on green all three point to one shared copy.
    /// </summary>
    private Material mat0, mat1, mat2;
    /// <summary>
    /// Set in Start, so the static sampling methods throw a NullReferenceException if called before
    /// any Start has run.
    /// </summary>
    private static AmpelManager ampelManagerInstance;

    private string currentEmissionProperty = "Vector1_DE7879E1";
    /// <summary>
    /// Normalized animation progress, clamped to 0..1 in Update.
    /// </summary>
    float emissionAnimS = 0f;
    private bool animatingEmission = false;
    /// <summary>
    /// Per-lamp flags pick which materials receive the curve value while the master flag is set.
    /// </summary>
    private bool animatingEmission0 = false, animatingEmission1 = false, animatingEmission2 = false;
    private float debugAnimationS = -1f;

    void Start()
    {
        // The static samplers read this instance, so the newest started one wins.
        ampelManagerInstance = this;
        this.network = FindObjectOfType<Network>();
        if (this.network != null)
        {
            this.network.AmpelManager = this;
        }
        this.setStartboxColliders(true);
        this.switchAmpelOff();
    }

    void Update()
    {
        // Only reacts on the frame the state changes; without a Network in the scene the lamps
        // stay off and the colliders stay enabled.
        if (this.network != null && this.network.State != this.oldState)
        {
            if (this.network.State == GameState.GAME)
            {
                AudioManager.Play("Ampel_Green");
                // A runtime copy, so SetFloat changes it and not the material asset; all three
                // lamps share this one copy.
                mat0 = new Material(this.materialGreen);
                mat1 = mat0;
                mat2 = mat0;
                this.assignMaterials();

                // Restarts the animation from 0 on the green property for all three lamps.
                this.emissionAnimS = 0f;
                this.currentEmissionProperty = vectorID_Green;
                this.animatingEmission0 = true;
                this.animatingEmission1 = true;
                this.animatingEmission2 = true;
                this.animatingEmission = true;

                this.setStartboxColliders(false);
            }
            else if(this.network.State == GameState.TRANSITION_TO_START)
            {
                this.switchAmpelOff();
                this.setStartboxColliders(true);
            }

            this.oldState = this.network.State;
        }

        if (this.animatingEmission)
        {
            // Example: with emissionAnimationTime 1 at 60 frames per second, each frame adds about
            // 0.0167, so the curve runs in about 60 frames.
            this.emissionAnimS += Time.deltaTime / this.emissionAnimationTime;
            this.emissionAnimS = Mathf.Clamp(this.emissionAnimS, 0f, 1f);
            if (this.animatingEmission0)
                this.mat0.SetFloat(this.currentEmissionProperty, this.emissionCurve.Evaluate(this.emissionAnimS));
            if (this.animatingEmission1)
                this.mat1.SetFloat(this.currentEmissionProperty, this.emissionCurve.Evaluate(this.emissionAnimS));
            if (this.animatingEmission2)
                this.mat2.SetFloat(this.currentEmissionProperty, this.emissionCurve.Evaluate(this.emissionAnimS));

            // Stops after the frame that wrote the curve value at 1, so that final value stays on
            // the material.
            if (this.emissionAnimS >= 1f)
            {
                this.animatingEmission = false;
            }
        }
    }

    public Vector3 SanityCheckMiddlePos { get { return this.sanityCheckTransform.position; } }
    /// <summary>
    /// InverseTransformPoint undoes the transform's position, rotation and scale, so the test is
    /// against a cube from -0.5 to 0.5 on every axis, bounds included. Example: with scale (4, 2,
    /// 4), a point 1.5 units from the centre along local x maps to 0.375 and counts as inside.
    /// </summary>
    public bool IsInsideSanityCheck(Vector3 worldPos)
    {
        Vector3 localPos = this.sanityCheckTransform.InverseTransformPoint(worldPos);
        return (localPos.x >= -0.5f && localPos.x <= 0.5f) &&
               (localPos.y >= -0.5f && localPos.y <= 0.5f) &&
               (localPos.z >= -0.5f && localPos.z <= 0.5f);
    }

    /// <summary>
    /// Values 1, 2 and 3 turn lamp 0, 1 and 2 red, and any other value does nothing. Each call
    /// gives that lamp its own copy of materialRed and restarts the progress at 0. It also clears
    /// the other lamps' flags, so an earlier red lamp still mid-animation keeps whatever curve
    /// value it last received.
    /// </summary>
    public void SetAmpelState(byte ampelState)
    {
        if (ampelState == (byte)1)
        {
            AudioManager.Play("Ampel_Red");
            this.mat0 = new Material(this.materialRed);
            this.assignMaterials();

            if (vectorID_Red.Length > 0)
            {
                this.emissionAnimS = 0f;
                this.currentEmissionProperty = vectorID_Red;
                this.animatingEmission0 = true;
                this.animatingEmission1 = false;
                this.animatingEmission2 = false;
                this.animatingEmission = true;
            }
        }
        else if (ampelState == (byte)2)
        {
            AudioManager.Play("Ampel_Red");
            this.mat1 = new Material(this.materialRed);
            this.assignMaterials();

            if (vectorID_Red.Length > 0)
            {
                this.emissionAnimS = 0f;
                this.currentEmissionProperty = vectorID_Red;
                this.animatingEmission0 = false;
                this.animatingEmission1 = true;
                this.animatingEmission2 = false;
                this.animatingEmission = true;
            }
        }
        else if (ampelState == (byte)3)
        {
            AudioManager.Play("Ampel_Red");
            this.mat2 = new Material(this.materialRed);
            this.assignMaterials();

            if (vectorID_Red.Length > 0)
            {
                this.emissionAnimS = 0f;
                this.currentEmissionProperty = vectorID_Red;
                this.animatingEmission0 = false;
                this.animatingEmission1 = false;
                this.animatingEmission2 = true;
                this.animatingEmission = true;
            }
        }
    }

    /// <summary>
    /// Assigns the materialOff asset itself rather than a copy.
    /// </summary>
    private void switchAmpelOff()
    {
        this.mat0 = materialOff;
        this.mat1 = materialOff;
        this.mat2 = materialOff;
        this.assignMaterials();
    }

    /// <summary>
    /// Does the same as the TRANSITION_TO_START branch in Update, but can be called directly.
    /// </summary>
    public void ResetAmpelWeeklyChallenge()
    {
        this.switchAmpelOff();
        this.setStartboxColliders(true);
    }

    private void setStartboxColliders(bool active)
    {
        for(int i = 0; i < this.startBoxColliders.Length; i++)
        {
            this.startBoxColliders[i].enabled = active;
        }
    }

    private GameState oldState;
    public static Quaternion SampleStartingDirection()
    {
        return ampelManagerInstance.playerStartingDirection.rotation;
    }
    /// <summary>
    /// Each axis is interpolated on its own by a random factor in 0..1 between the two corner
    /// positions. Example: min (0, 0, 0), max (10, 0, 4) and factors 0.5, 0.3, 0.25 give (5, 0, 1).
    /// </summary>
    public static Vector3 SampleRandomSpawn()
    {
        return new Vector3(Random.Range(0f, 1f) * (ampelManagerInstance.playerSpawnMax.position.x - ampelManagerInstance.playerSpawnMin.position.x) + ampelManagerInstance.playerSpawnMin.position.x,
                           Random.Range(0f, 1f) * (ampelManagerInstance.playerSpawnMax.position.y - ampelManagerInstance.playerSpawnMin.position.y) + ampelManagerInstance.playerSpawnMin.position.y,
                           Random.Range(0f, 1f) * (ampelManagerInstance.playerSpawnMax.position.z - ampelManagerInstance.playerSpawnMin.position.z) + ampelManagerInstance.playerSpawnMin.position.z
                           );
    }

    /// <summary>
    /// Uses sharedMaterial, so every renderer in a group ends up referencing the same material
    /// object.
    /// </summary>
    private void assignMaterials()
    {
        for(int i = 0; i < this.light0Meshes.Length; i++)
        {
            this.light0Meshes[i].sharedMaterial = this.mat0;
        }
        for (int i = 0; i < this.light1Meshes.Length; i++)
        {
            this.light1Meshes[i].sharedMaterial = this.mat1;
        }
        for (int i = 0; i < this.light2Meshes.Length; i++)
        {
            this.light2Meshes[i].sharedMaterial = this.mat2;
        }
    }
}
