/*
 * Pops bumpers out of a bumpersX by bumpersY grid, using Perlin noise sampled at a position that
 * moves with SyncCounter to decide when each cell fires. A firing cell starts its own cooldown,
 * spawns a short-lived bumper with the owner's skin material, and pushes upward any player
 * standing in that cell's box. DeSerialize sets skinID from the owning player, and spawnBumper
 * uses it to index Skins.
 */
using System;
using UnityEngine;

public class ObstacleBumperPlate: Obstacle
{
    [Header("Settings")]
    [SerializeField] private float distanceBetweenBumpers = 1f;
    [SerializeField] private int bumpersX = 1;
    [SerializeField] private int bumpersY = 1;
    [SerializeField] private float bumpUpProbability = 0.3f;
    [SerializeField] private float bumperCooldown = 3f;
    [SerializeField] private float bumperForce = 30f;

    [Header("References")]
    [Space]
    [SerializeField] private Transform bumpersParent;
    [SerializeField] private OnCollisionEnterDetector[] collisionEnterDetectors;

    [Header("Prefabs")]
    [Space]
    [SerializeField] private GameObject prefabBumper;

    private PerlinNoise perlinNoise;
    /// <summary>
    /// Seconds left before each cell may fire again. Values of 0 or below mean the cell is ready.
    /// </summary>
    private float[,] bumpersCooldown;
    private SplitscreenManager splitscreenManager;

    private int skinID;

    // Start is called before the first frame update
    protected void Start()
    {
        base.Start();
        splitscreenManager = UnityEngine.Object.FindObjectOfType<SplitscreenManager>();
        perlinNoise = new PerlinNoise(0);
        // The grid is sized here, so bumpersX and bumpersY changed after Start have no effect.
        this.bumpersCooldown = new float[bumpersX, bumpersY];
        for (int x = 0; x < bumpersCooldown.GetLength(0); x++) {
            for (int y = 0; y < bumpersCooldown.GetLength(1); y++) {
                bumpersCooldown[x,y] = 0;
            }
        }
    }

    // Update is called once per frame
    protected void Update()
    {
        base.Update();

    }

    private void LateUpdate() {
        // Truncates to an integer, so the noise sample shifts by whole steps as SyncCounter grows.
        int g = (int) (SyncCounter * 5f);
        for (int x = 0; x < bumpersCooldown.GetLength(0); x++) {
            for (int y = 0; y < bumpersCooldown.GetLength(1); y++) {
                // Centres the grid around the parent using integer division. With 4 bumpers at
                // spacing 1, the x index 0..3 maps to offsets -2..1, so even counts sit slightly
                // toward negative.
                Vector2 offset = new Vector2((x - (bumpersCooldown.GetLength(0) / 2)) * distanceBetweenBumpers,
                                             (y - (bumpersCooldown.GetLength(1) / 2)) * distanceBetweenBumpers);
                // The noise is rescaled by *0.5+0.5. With the default bumpUpProbability of 0.3, a
                // ready cell fires when the value is 0.7 or more.
                float noise = perlinNoise.noise2(x * 3f + g, y - 2f * g) * 0.5f + 0.5f;
                if (bumpersCooldown[x, y] <= 0 && noise >= 1 - bumpUpProbability) {

                    bumpersCooldown[x, y] = bumperCooldown;
                    spawnBumper(new UnityEngine.Vector3(
                        offset.x, 0, offset.y
                    ));
                }
                // Runs in LateUpdate and counts down by deltaTime, so cooldown follows real time
                // whatever the frame rate.
                bumpersCooldown[x, y] -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Spawns the visual bumper and applies the push to players in the same call.
    /// </summary>
    private void spawnBumper(Vector3 localPosition) {
        GameObject bumper = Instantiate(prefabBumper, bumpersParent);
        bumper.transform.localPosition = localPosition;
        bumper.transform.localRotation = UnityEngine.Quaternion.identity;
        bumper.GetComponentInChildren<MeshRenderer>().sharedMaterial = Skins.Inst.skins[this.skinID].skinMaterial;

        // The visual is removed after 2 seconds whatever the cooldown.
        Destroy(bumper, 2f);

        UnityEngine.Vector3 globalPosition = bumpersParent.TransformPoint(localPosition);
        // The hit box is one cell wide in x and z and runs from 0.5 below the bumper to 2 above
        // it, in world axes.
        UnityEngine.Vector3 lower = new UnityEngine.Vector3(globalPosition.x - distanceBetweenBumpers * 0.5f, globalPosition.y - 0.5f, globalPosition.z - distanceBetweenBumpers * 0.5f);
        UnityEngine.Vector3 upper = new UnityEngine.Vector3(globalPosition.x + distanceBetweenBumpers * 0.5f, globalPosition.y + 2f, globalPosition.z + distanceBetweenBumpers * 0.5f);
        for (int i = 0; i < splitscreenManager.PlayersCount; i++) {
            PlayerMovement player = splitscreenManager.GetPlayerByIndex(i);
            if (player.transform.position.x >= lower.x && player.transform.position.y >= lower.y && player.transform.position.z >= lower.z &&
                player.transform.position.x <= upper.x && player.transform.position.y <= upper.y && player.transform.position.z <= upper.z) {

                // A single AddForce per bump along the plate's up axis.
                player.GetComponent<Rigidbody>().AddForce(transform.up * bumperForce);
            }
        }
    }

    /// <summary>
    /// Reads no extra bytes, so it returns the base offset unchanged.
    /// </summary>
    public override int DeSerialize(byte[] bytes) {
        // Let base class do its deserialization first
        int offsetBase = base.DeSerialize(bytes);

        // Local deserialization with updated offset
        PlayerInfo owner = this.network.GetPlayer(PlayerOwner);
        // skinID stays 0 until this runs.
        this.skinID = owner.skin;

        return offsetBase;
    }
}
