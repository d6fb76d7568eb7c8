/*
 * Moves a cube-gal transform along a closed spline prefab. The spline is re-instantiated each time
 * the network enters TRANSITION_TO_START, placed above a map checkpoint, and given a yaw picked
 * from selfID, map and round. Each frame the spline parameter comes from the obstacle receiver's
 * SyncCounter scaled by flySpeed and wrapped into the 0..1 range, so position follows that counter
 * rather than local time. Each time the integer part of SyncCounter changes, a barrel roll may
 * start; it runs over barrelRollTime seconds and adds a roll about the forward axis taken from
 * barrelRollAnim.
 */
using UnityEngine;

public class CubeGalFollower : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject[] splines;
    [SerializeField] private GameObject cubeGalBomb;
    [Space]
    [Header("References")]
    [SerializeField] private Transform cubeGal;
    [SerializeField] private AnimationCurve barrelRollAnim;
    private GameObject instSpline;
    private ElvizoClosedSpline spline;
    private Network network;
    private MapsManager mapsManager;
    private ObstaclesNetworkReceiver obstaclesNetworkReceiver;
    /// <summary>
    /// Shared by all followers; each Awake takes the next value as its selfID.
    /// </summary>
    private static int instanceCounter = 0;
    [SerializeField] private int selfID;
    [Space]
    [Header("Settings")]
    [SerializeField] private float flySpeed = 1f;
    [SerializeField] private float barrelRollTime = 1f;
    [SerializeField] private float barrelRollProbability = 0.1f;
    [SerializeField] private float spawnHeight = 4f;
    /// <summary>
    /// Roll progress from 0 to 1; -1 means no roll is running.
    /// </summary>
    private float barrelRollS = -1f;
    private bool barrelRollClockwise;
    /// <summary>
    /// Last whole SyncCounter value seen, used to detect when the counter ticks to a new integer.
    /// </summary>
    private int syncCounterAdditionalCounter;
    private void Awake()
    {
        selfID = instanceCounter;
        instanceCounter++;
    }

    void Start()
    {
        // Resets the shared counter so followers awakened later number from zero again.
        instanceCounter = 0;
        obstaclesNetworkReceiver = FindObjectOfType<ObstaclesNetworkReceiver>();
        mapsManager = FindObjectOfType<MapsManager>();
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.TRANSITION_TO_START)
        {
            // The previous round's spline is destroyed first so each follower owns one spline at a
            // time.
            if (instSpline != null)
            {
                Destroy(instSpline);
                instSpline = null;
            }

            // Spline index, checkpoint index and yaw in degrees each come from selfID, map and
            // round with their own multipliers, not from Random, so the picks depend only on those
            // inputs and the Utils helper.
            int splineID = Utils.GetRandPositiveMod(selfID * 123 + ServerInfo.CurrentMap * -7 + ServerInfo.CurrentRound * -9, splines.Length);
            int checkpointID = Utils.GetRandPositiveMod(selfID * 87 + ServerInfo.CurrentMap * -24 + ServerInfo.CurrentRound * -13, mapsManager.Map.Checkpoints.Length);
            int rotation = Utils.GetRandPositiveMod(selfID * 42 + ServerInfo.CurrentMap * -32 + ServerInfo.CurrentRound * -11, 360);
            instSpline = Instantiate(splines[splineID]);
            spline = instSpline.GetComponent<ElvizoClosedSpline>();
            instSpline.transform.Rotate(0, rotation, 0);
            instSpline.transform.position = mapsManager.Map.Checkpoints[checkpointID].transform.position + new Vector3(0, spawnHeight, 0);
            // The spline prefab is shrunk to a quarter size after being placed.
            instSpline.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        }
    }
    private float syncClamped;
    private int syncClampedOffset = 0;
    void Update()
    {
        if (instSpline != null)
        {
            // The cast truncates, so this changes only when SyncCounter crosses a whole number.
            int syncCounterAdditionalCounterNew = (int)obstaclesNetworkReceiver.SyncCounter;
            if (syncCounterAdditionalCounterNew != syncCounterAdditionalCounter)
            {
                // barrelRollProbability 0.1 gives a threshold of 10 against the mod-100 pick; a
                // roll starts only if none is running (barrelRollS < 0).
                if (Utils.GetRandPositiveMod(selfID * 4 + ServerInfo.CurrentMap * -4 + ServerInfo.CurrentRound * -9 + syncCounterAdditionalCounterNew * 32, 100) <= barrelRollProbability * 100 && barrelRollS < 0)
                {
                    barrelRollS = 0;
                    // Roll direction comes from a second pick compared against 500 of 1000.
                    barrelRollClockwise = Utils.GetRandPositiveMod(selfID * 3 + ServerInfo.CurrentMap * -4 + ServerInfo.CurrentRound * -13 + syncCounterAdditionalCounterNew * 31, 1000) >= 500;
                }
                syncCounterAdditionalCounter = syncCounterAdditionalCounterNew;
            }

            if (barrelRollS >= 0)
            {
                // With barrelRollTime 1 at 60 fps this adds about 0.0167 per frame, so the roll
                // lasts about 60 frames.
                barrelRollS += Time.deltaTime / barrelRollTime;
                barrelRollS = Mathf.Clamp(barrelRollS, 0, 1);
                if (barrelRollS >= 1)
                {
                    // Once the roll reaches 1 it ends, and the guard lets a new roll start at a
                    // later counter tick.
                    barrelRollS = -1;
                }
            }

            // Example: SyncCounter 3.4 with flySpeed 1 gives 3.4; the loop below raises the offset
            // to 3, leaving 0.4. An exact 1.0 stays 1 rather than wrapping to 0.
            syncClamped = (obstaclesNetworkReceiver.SyncCounter * flySpeed);
            // If the counter drops below the offset, as when it restarts, the offset returns to 0
            // and the loop climbs again.
            if (syncClamped - syncClampedOffset < 0)
            {
                syncClampedOffset = 0;
            }
            while (syncClamped - syncClampedOffset > 1)
            {
                syncClampedOffset++;
            }

            var listPoint = spline.SplineAt(syncClamped - syncClampedOffset);
            var listTangents = spline.TangentAt(syncClamped - syncClampedOffset);

            // The direction is the difference of the two points returned by TangentAt;
            // LookRotation faces along it with world up.
            var tangent = listTangents[1] - listTangents[0];
            cubeGal.position = listPoint;
            cubeGal.rotation = Quaternion.LookRotation(tangent, Vector3.up);

            if (barrelRollS >= 0)
            {
                // The roll is applied in local space after the look rotation, so it turns about
                // the flight direction.
                cubeGal.Rotate(0, 0, barrelRollAnim.Evaluate(barrelRollS) * (barrelRollClockwise ? 1f : -1f), Space.Self);
            }
        }
    }
}
