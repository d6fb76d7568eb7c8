/*
 * Builds and maintains the local copies of networked obstacles. ReceivedSomeObstacles adds batches
 * of unseen instance IDs, ReceiveObstaclesAmount sets the expected count and drops destroyed
 * obstacles, and ReceivedAllObstacles reconciles the list against a full snapshot. During
 * TRANSITION_TO_START, once both a batch and an amount have arrived, Update confirms to the
 * network whenever enough obstacles exist. Every frame a shared sync counter, advanced locally and
 * corrected by SetSyncCounter, is smoothed and written into every obstacle and map obstacle.
 * ALL_READY resets the flags and schedules a one-time experience award after the next received
 * batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstaclesNetworkReceiver : MonoBehaviour
{

    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabFlyDownAnimator;
    [Header("Settings")]
    [SerializeField] private float sendRateConfirm = 0.3f;
    [SerializeField] private float syncCounterDecreaseBuilding = 0.1f;

    SplitscreenManager splitscreenManager;
    Network network;

    float sendCounter = 0;

    /// <summary>
    /// Set by ReceivedAllObstacles and cleared when the state becomes ALL_READY. The sender reads
    /// it through HasReceivedAllObstacles.
    /// </summary>
    bool receivedAllObstacles = false;

    GameState oldState = GameState.NONE;

    float syncPError = 0f;
    /// <summary>
    /// destSyncCounter runs ahead as the target; localSyncCounter trails it and is the value
    /// obstacles see.
    /// </summary>
    float destSyncCounter = 0f;
    float localSyncCounter = 0f;

    /// <summary>
    /// Networked obstacles identified by InstanceID. Entries can become Unity-null once their
    /// GameObject is destroyed, so several methods prune them.
    /// </summary>
    List<Obstacle> instObstacles = new List<Obstacle>();
    /// <summary>
    /// Obstacles added through AddMapObstacle; they only receive the sync counter and are never
    /// destroyed here.
    /// </summary>
    List<Obstacle> instMapObstacles = new List<Obstacle>();

    bool gotSomeObstacleMessage = false;
    bool gotObstaclesAmountMessage = false;

    ExperiencePointsSettings experiencePointsSettings;
    /// <summary>
    /// Set on ALL_READY so that experience is awarded once, after the first batch that follows.
    /// </summary>
    bool needsToCalcObstacleExps = false;

    /// <summary>
    /// Expected total from the last amount message; Update compares instObstacles.Count against it.
    /// </summary>
    int toReceiveObstaclesAmount;

    [Space]
    [SerializeField] private float syncCounterLerpSpeed = 0.1f;
    [SerializeField] private float syncPErrorCorrectionFactor = 0.05f;

    /// <summary>
    /// Multiplier on how fast destSyncCounter advances per second. SetSyncCounter tunes it and
    /// keeps it within 0.1 to 4.5.
    /// </summary>
    float syncPFactor = 1f;

    void Start()
    {
        experiencePointsSettings = FindObjectOfType<ExperiencePointsSettings>();

        splitscreenManager = FindObjectOfType<SplitscreenManager>();

        network = FindObjectOfType<Network>();

        // Registering here lets the network route obstacle messages to this component.
        network.ObstaclesNetworkReceiver = this;
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Requiring a fresh amount message after each of these states stops Update from confirming
        // against a count from an earlier phase.
        if(newState == GameState.ALL_READY)
        {
            gotObstaclesAmountMessage = false;
            needsToCalcObstacleExps = true;
        }
        if(newState == GameState.TRANSITION_TO_START)
        {
            gotObstaclesAmountMessage = false;
        }
    }

    void Update()
    {
        // State changes are also detected by polling here; entering ALL_READY clears the batch
        // flag and the snapshot flag for the new building phase.
        if(oldState != network.State)
        {
            if (network.State == GameState.ALL_READY)
            {
                gotSomeObstacleMessage = false;
                receivedAllObstacles = false;
            }
            oldState = network.State;
        }

        // Confirmation runs only after both a batch and an amount have arrived in this phase.
        if(network.State == GameState.TRANSITION_TO_START && gotSomeObstacleMessage && gotObstaclesAmountMessage)
        {
            sendCounter += Time.deltaTime;
            // With the default 0.3 s at 60 fps, this fires roughly every 18 frames.
            if(sendCounter >= sendRateConfirm)
            {
                sendCounter = 0f;
                // Because the check is >= rather than ==, extra obstacles still count as complete.
                // One confirmation goes out per splitscreen ID, repeated each interval while the
                // state lasts.
                if(instObstacles.Count >= toReceiveObstaclesAmount)
                {
                    for (int i = 0; i < splitscreenManager.SplitscreenIDs.Length; i++)
                    {
                        ElvizoConsole.Write("Got all obstacles, sending out msg");
                        network.SendGotAllObstacles(splitscreenManager.SplitscreenIDs[i]);
                    }
                }
                else
                {
                    ElvizoConsole.Write("Hasn't received all obstacles yet. Amount: " + instObstacles.Count.ToString() + "/" + toReceiveObstaclesAmount.ToString());
                }
            }
        }


        lerpSyncCounter();
    }

    void lerpSyncCounter()
    {
        // The target advances in real time scaled by syncPFactor; for example, at factor 1.2 a 0.1
        // s frame adds 0.12.
        destSyncCounter += Time.deltaTime * syncPFactor;

        // Moves a fixed fraction of the gap each frame: local 10, target 12 and speed 0.1 give
        // 10.2. The step is per frame, so convergence speed depends on frame rate. Only the x
        // component is used.
        localSyncCounter = Vector2.Lerp(new Vector2(localSyncCounter, 0), new Vector2(destSyncCounter, 0), syncCounterLerpSpeed).x;

        for (int i = 0; i < instObstacles.Count; i++)
        {
            instObstacles[i].SyncCounter = localSyncCounter;
        }

        // Destroyed map obstacles are pruned before the counter is written to them.
        removeEmptyMapObstacles();

        for (int i = 0; i < instMapObstacles.Count; i++)
        {
            instMapObstacles[i].SyncCounter = localSyncCounter;
        }

        SyncCounter = localSyncCounter;
    }

    /// <summary>
    /// Last smoothed value, the same one pushed into every tracked obstacle.
    /// </summary>
    public float SyncCounter { get; protected set; }

    public void ReceiveObstaclesAmount(int amount, List<int> destroyedInstIDs)
    {
        gotObstaclesAmountMessage = true;

        // After each removal, i-- keeps the element that shifted into slot i from being skipped.
        // Unity's == null also catches destroyed objects.
        for (int i = 0; i < instObstacles.Count; i++)
        {
            if(instObstacles[i] == null || instObstacles[i].gameObject == null)
            {
                instObstacles.RemoveAt(i);
                i--;
                continue;
            }
            // Obstacles reported as destroyed are removed from both the scene and the list.
            if (destroyedInstIDs.Contains(instObstacles[i].InstanceID))
            {
                Destroy(instObstacles[i].gameObject);
                instObstacles.RemoveAt(i);
                i--;
            }
        }
        toReceiveObstaclesAmount = amount;
        //Check for empty.. so little empty
        if (toReceiveObstaclesAmount == 0)
        {
            // An expected count of zero clears every remaining obstacle, including ones not listed
            // as destroyed.
            for (int i = 0; i < instObstacles.Count; i++)
            {
                if (instObstacles[i] != null && instObstacles[i].gameObject != null)
                {
                    Destroy(instObstacles[i].gameObject);
                }
            }
            instObstacles.Clear();
            instObstacles = new List<Obstacle>();
        }
    }

    public void ReceivedSomeObstacles(ObstacleInfoContainer[] obstacles)
    {
        gotSomeObstacleMessage = true;
        
        int startAmount = instObstacles.Count;
        int newAmount = 0;
        for (int i = 0; i < obstacles.Length; i++)
        {
            // Only instance IDs not yet present are built, so repeated batches add nothing twice.
            if (!isAlreadyInstantiated(obstacles[i]))
            {
                newAmount++;
                instantiateObstacle(obstacles[i]);
            }
        }

        // Runs after the batch is instantiated, so the award counts the new obstacles.
        if (needsToCalcObstacleExps)
        {
            calculateObstacleEPs();
            needsToCalcObstacleExps = false;
        }
    }

    public void ReceivedAllObstacles(ObstacleInfoContainer[] obstacles)
    {
        receivedAllObstacles = true;
        int startAmount = instObstacles.Count;
        // Starts as every current instance ID. IDs matched by the snapshot are crossed off,
        // leaving the ones the snapshot no longer contains.
        List<int> instantiatedInstanceIDs = new List<int>();
        for (int i = 0; i < instObstacles.Count; i++)
        {
            if (instObstacles[i] != null)
            {
                instantiatedInstanceIDs.Add(instObstacles[i].InstanceID);
            }
            else
            {
                ElvizoConsole.Write("instObstacles[" + i.ToString() + "] was null");
                instObstacles.RemoveAt(i);
                i--;
            }
        }
        int newAmount = 0;
        for (int i = 0; i < obstacles.Length; i++)
        {
            // A matching ID removes only its first occurrence from the list.
            if (isAlreadyInstantiated(obstacles[i]))
            {
                for (int j = 0; j < instantiatedInstanceIDs.Count; j++)
                {
                    if (instantiatedInstanceIDs[j] == obstacles[i].instanceID)
                    {
                        instantiatedInstanceIDs.RemoveAt(j);
                        break;
                    }
                }
                continue;
            }
            newAmount++;
            // Newly built obstacles are not in instantiatedInstanceIDs, so the deletion pass below
            // leaves them alone.
            instantiateObstacle(obstacles[i]);
        }

        //"Delete obsolete" obstacles
        for (int i = 0; i < instantiatedInstanceIDs.Count; i++)
        {
            // Example: current IDs 1, 2, 3 and snapshot IDs 2, 3, 4 build obstacle 4 and leave 1
            // here to be destroyed. Null entries met before the match are pruned along the way.
            for (int j = 0; j < instObstacles.Count; j++)
            {
                if (instObstacles[j] != null && instantiatedInstanceIDs[i] == instObstacles[j].InstanceID)
                {
                    Destroy(instObstacles[j].gameObject);
                    // The loop breaks right after the removal, so no index adjustment is needed.
                    instObstacles.RemoveAt(j);
                    break;
                }else if(instObstacles[j] == null)
                {
                    instObstacles.RemoveAt(j);
                    j--;
                }
            }
        }

        if (needsToCalcObstacleExps)
        {
            calculateObstacleEPs();
            needsToCalcObstacleExps = false;
        }
    }

    void removeEmptyMapObstacles()
    {
        // Unity-null entries are removed in place, with i-- so that none are skipped.
        for (int i = 0; i < instMapObstacles.Count; i++)
        {
            if (instMapObstacles[i] == null)
            {
                instMapObstacles.RemoveAt(i);
                i--;
            }
        }
    }

    public void AddMapObstacle(Obstacle obstacle)
    {
        // Pruning before adding keeps the list from accumulating destroyed entries.
        removeEmptyMapObstacles();
        instMapObstacles.Add(obstacle);
    }

    void calculateObstacleEPs()
    {
        List<int> basicObstacles = new List<int>();
        List<int> basicObstacleCons = new List<int>();

        // Counts this player's own obstacles per basic obstacle they evolve from; other players'
        // obstacles are skipped.
        for (int i = 0; i < instObstacles.Count; i++)
        {
            if (instObstacles[i].PlayerOwner != Network.OwnID)
            {
                continue;
            }

            int basicObs = ObstacleCategories.Inst.GetBaseEvolvableObstacle(instObstacles[i].ObstacleID).basicObstacle;

            bool isNew = true;
            // The linear search keeps basicObstacles and basicObstacleCons index-aligned.
            for (int j = 0; j < basicObstacles.Count; j++)
            {
                if (basicObstacles[j] == basicObs)
                {
                    isNew = false;
                    basicObstacleCons[j]++;
                    break;
                }
            }
            if (isNew)
            {
                basicObstacles.Add(basicObs);
                basicObstacleCons.Add(1);
            }
        }

        for (int i = 0; i < basicObstacles.Count; i++)
        {
            // Example: two own obstacles from basic 5 and one from basic 8 add 2 and 1 times
            // obstacleExpPointsPerBuild to those two EP totals.
            Inventory.SetObstacleEP(basicObstacles[i], Inventory.GetObstacleEP(basicObstacles[i]) + basicObstacleCons[i] * experiencePointsSettings.obstacleExpPointsPerBuild);
        }
    }

    public Obstacle[] Obstacles
    {
        get
        {
            // Returns a copy, so callers cannot change the tracked list.
            return instObstacles.ToArray();
        }
    }

    public Obstacle[] MapObstacles
    {
        get
        {
            removeEmptyMapObstacles();
            return instMapObstacles.ToArray();
        }
    }

    public void SetSyncCounter(int curSyncCounter)
    {
        // The error is how far the server value sits from where the local target had drifted. With
        // target 10.4 and server 11 the error is +0.6, and with correction 0.05 syncPFactor grows
        // by 0.03, so the clock speeds up. A server value behind the target slows it down.
        float oldDestSyncCounter = destSyncCounter;
        destSyncCounter = curSyncCounter;
        syncPError = destSyncCounter - oldDestSyncCounter;
        syncPFactor += syncPError * syncPErrorCorrectionFactor;

        // The positive minimum keeps the counter moving forward and the maximum bounds the
        // catch-up speed.
        syncPFactor = Mathf.Clamp(syncPFactor, 0.1f, 4.5f);
    }

    public void SetSyncCounterHighlights(float syncCounter)
    {
        // Snaps both counters at once with no smoothing and leaves syncPFactor unchanged, unlike
        // SetSyncCounter.
        destSyncCounter = syncCounter;
        localSyncCounter = syncCounter;
        syncPError = 0f;
    }

    public void DisableAllObstaclesBut(Obstacle[] obstaclesActive)
    {
        // Hides every tracked obstacle, then shows only the given ones, even ones that are not in
        // the tracked list.
        for (int i = 0; i < instObstacles.Count; i++)
        {
            instObstacles[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < obstaclesActive.Length; i++)
        {
            obstaclesActive[i].gameObject.SetActive(true);
        }
    }

    public void EnableAllObstacles()
    {
        for (int i = 0; i < instObstacles.Count; i++)
        {
            instObstacles[i].gameObject.SetActive(true);
        }
    }

    void instantiateObstacle(ObstacleInfoContainer obsInfo)
    {
        try
        {
            // The prefab comes from ObstaclesContainer by type ID. The IDs and serialized state
            // are applied before the obstacle joins the list.
            Obstacle obstacle = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(obsInfo.obstacleID).prefab).GetComponent<Obstacle>();
            obstacle.ObstacleID = obsInfo.obstacleID;
            obstacle.InstanceID = obsInfo.instanceID;
            obstacle.DeSerialize(obsInfo.serializedBytes);

            ObstacleFlyDownAnimator flyDownAnim = Instantiate(prefabFlyDownAnimator).GetComponent<ObstacleFlyDownAnimator>();
            flyDownAnim.Obstacle = obstacle;
            // A random delay of 0 to 3 s staggers the fly-down of a batch.
            flyDownAnim.WaitTime = UnityEngine.Random.Range(0f, 3f);

            // Added only after every step succeeds. An obstacle that throws is left out of the
            // list, so it does not count toward the expected amount, and a later message with its
            // instance ID tries again.
            instObstacles.Add(obstacle);
        }catch(Exception e)
        {
            ElvizoConsole.Write("Exception occured during instantiating an obstacle");
            ElvizoConsole.Write("  Obstacle ID: " + obsInfo.obstacleID.ToString());
            ElvizoConsole.Write("  Obstacle Instance ID: " + obsInfo.instanceID.ToString());
            ElvizoConsole.Write("  Obstacle SerBytes: " + obsInfo.serializedBytes.Length.ToString());
            ElvizoConsole.Write("  Exception: " + e.Message);
            ElvizoConsole.Write("  Exception Stack: " + e.StackTrace);
        }
    }

    bool isAlreadyInstantiated(ObstacleInfoContainer obsInfo)
    {
        // Linear scan by instance ID that also prunes null entries as it goes.
        for (int i = 0; i < instObstacles.Count; i++)
        {
            if (instObstacles[i] != null && instObstacles[i].InstanceID == obsInfo.instanceID)
            {
                return true;
            }else if(instObstacles[i] == null)
            {
                instObstacles.RemoveAt(i);
                i--;
            }
        }
        return false;
    }

    public bool HasReceivedAllObstacles
    {
        get
        {
            // Polled by ObstaclesNetworkSender to stop repeating its full-list request.
            return receivedAllObstacles;
        }
    }
}
