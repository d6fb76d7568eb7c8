/*
 * Shares obstacles between clients during the build phase. Every 0.8 seconds while Network is in
 * TRANSITION_TO_START, sendObstacles collects the obstacles being edited by local placers and the
 * built ones. It gives each newly seen obstacle a random assigned ID, drops entries that have
 * disappeared and sends the full current set with its IDs. ReceiveObstacles does the reverse: it
 * filters by team, updates copies it already knows by assigned ID, instantiates unknown ones and
 * destroys those no longer listed. Any state change other than into TRANSITION_TO_START destroys
 * all received copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingManagerRemote : MonoBehaviour
{
    /// <summary>
    /// Null entries and placers with no current obstacle are skipped when sending.
    /// </summary>
    public List<ObstaclePlacerPC> ObstaclePlacerPCs { get; set; } = new List<ObstaclePlacerPC>();

    private BuildingManager buildingManager;
    private Network network;

    /// <summary>
    /// Local obstacles that already have an assigned ID, matched to live obstacles by their
    /// Transform's instance ID.
    /// </summary>
    private List<RemoteSentObstacle> sentObstacles = new List<RemoteSentObstacle>();
    /// <summary>
    /// Copies of other clients' obstacles, keyed by the assigned ID their sender gave them.
    /// </summary>
    private List<RemoteSentObstacle> receivedObstacles = new List<RemoteSentObstacle>();
    /// <summary>
    /// IDs this client generated; incoming entries with these IDs are treated as its own obstacles
    /// coming back and are never instantiated.
    /// </summary>
    private List<int> usedAssignedIDs = new List<int>();

    void Start()
    {
        this.buildingManager = FindObjectOfType<BuildingManager>();
        this.network = FindObjectOfType<Network>();
        this.network.BuildingManagerRemote = this;
        this.network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Example: entering GAME destroys every remote copy and forgets both received and own IDs;
        // sentObstacles is kept.
        if(newState != GameState.TRANSITION_TO_START)
        {
            for(int i = 0; i < this.receivedObstacles.Count; i++)
            {
                Destroy(this.receivedObstacles[i].obstacle.gameObject);
            }

            this.usedAssignedIDs.Clear();
            this.usedAssignedIDs = new List<int>();
            this.receivedObstacles.Clear();
            this.receivedObstacles = new List<RemoteSentObstacle>();
        }
    }

    private float sendCounter = 0f;
    void Update()
    {
        this.sendCounter += Time.deltaTime;
        // The counter is not reset outside TRANSITION_TO_START, so the first send happens on the
        // first frame in that state once 0.8 seconds have passed.
        if(this.sendCounter >= 0.8f)
        {
            if (this.network.State == GameState.TRANSITION_TO_START)
            {
                this.sendCounter = 0;
                // An exception is only logged, and the counter was already reset, so the next
                // attempt comes after another 0.8 seconds.
                try
                {
                    this.sendObstacles();
                }
                catch (Exception e)
                {
                    Debug.Log("BuildingManagerRemote.sendObstacles() threw an exception: " + e.Message);
                }
            }
        }
    }

    private void sendObstacles()
    {
        List<Obstacle> obstacles = new List<Obstacle>();

        //Add current Edited obstacles
        for (int i = 0; i < this.ObstaclePlacerPCs.Count; i++)
        {
            // Obstacles currently being edited go in first, so a built obstacle that is also being
            // edited is counted only once, by the check below.
            if(this.ObstaclePlacerPCs[i] != null && this.ObstaclePlacerPCs[i].CurrentEditedObstacle != null)
            {
                obstacles.Add(this.ObstaclePlacerPCs[i].CurrentEditedObstacle);
            }
        }

        // Add build obstacles
        Obstacle[] builtObstacles = this.buildingManager.BuiltObstacles;
        for(int i = 0; i < builtObstacles.Length; i++)
        {
            bool alreadyContained = false;

            for(int j = 0; j < obstacles.Count; j++)
            {
                // Identity is the Transform's instance ID, which stays the same for the life of
                // the object.
                if (builtObstacles[i] != null && obstacles[j] != null && obstacles[j].transform.GetInstanceID() == builtObstacles[i].transform.GetInstanceID())
                {
                    alreadyContained = true;
                    break;
                }
            }

            if (!alreadyContained && builtObstacles[i] != null)
            {
                obstacles.Add(builtObstacles[i]);
            }
        }

        // After the matching loop, sentCopy holds only earlier-sent entries that are no longer
        // present, and obstacles holds only ones not yet sent.
        List<RemoteSentObstacle> sentCopy = new List<RemoteSentObstacle>();
        sentCopy.AddRange(this.sentObstacles);

        // Check if there are new obstacles
        for (int i = 0; i < obstacles.Count; i++)
        {
            // Example: A and B were sent before and A and C exist now; matching A removes it from
            // both lists, leaving obstacles [C] and sentCopy [B].
            for(int j = 0; j < sentCopy.Count; j++)
            {
                if(sentCopy[j] != null && obstacles[i].transform.GetInstanceID() == sentCopy[j].unityInstanceID)
                {
                    sentCopy.RemoveAt(j);
                    obstacles.RemoveAt(i);
                    i--;

                    break;
                }
            }
        }

        // Add new obstacles
        for(int i = 0; i < obstacles.Count; i++)
        {
            RemoteSentObstacle sentObstacle = new RemoteSentObstacle();
            sentObstacle.obstacle = obstacles[i];
            sentObstacle.unityInstanceID = obstacles[i].transform.GetInstanceID();
            // Random.Range with ints excludes the upper bound; the ID is recorded as own so that
            // other clients' echoes of it are ignored.
            sentObstacle.assignedID = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            this.usedAssignedIDs.Add(sentObstacle.assignedID);
            this.sentObstacles.Add(sentObstacle);
        }

        // Delete obstacles that no longer exist
        for(int i = 0; i < sentCopy.Count; i++)
        {
            // Removes each stale entry by assigned ID. A null slot met first is removed instead,
            // and the search for that stale entry ends.
            for(int j = 0; j < this.sentObstacles.Count; j++)
            {
                if (this.sentObstacles[j] == null)
                {
                    this.sentObstacles.RemoveAt(j);
                    break;
                }

                if(sentCopy[i] != null && sentCopy[i].assignedID == this.sentObstacles[j].assignedID)
                {
                    this.sentObstacles.RemoveAt(j);
                    break;
                }
            }
        }

        List<Obstacle> obstaclesToSend = new List<Obstacle>();
        List<int> assignedIDs = new List<int>();

        // Convert Obstacles
        for(int i = 0; i < this.sentObstacles.Count; i++)
        {
            if (this.sentObstacles[i] != null)
            {
                if (this.sentObstacles[i].obstacle != null)
                {
                    obstaclesToSend.Add(this.sentObstacles[i].obstacle);
                    assignedIDs.Add(this.sentObstacles[i].assignedID);
                }
            }
        }

        // Always sends the whole current set with IDs in matching positions, not only the changes.
        this.network.SendRemoteBuiltObstacles(Network.OwnID, obstaclesToSend.ToArray(), assignedIDs.ToArray());
    }

    /// <summary>
    /// With one team every entry is kept. With more teams, the first serialized byte is looked up
    /// as a player ID, and only entries from players on this client's team are kept. If the own
    /// player is unknown, or the team count is below one, nothing is kept and every known copy is
    /// destroyed below.
    /// </summary>
    public void ReceiveObstacles(ObstacleInfoContainer[] obstacles)
    {
        List<ObstacleInfoContainer> obstaclesToKeep = new List<ObstacleInfoContainer>();
        if(ServerInfo.AmountOfTeams == 1)
        {
            obstaclesToKeep.AddRange(obstacles);
        }
        else if(ServerInfo.AmountOfTeams > 1)
        {
            if(this.network.GetPlayer(Network.OwnID) != null)
            {
                byte ownTeam = this.network.GetPlayer(Network.OwnID).team;
                for(int i = 0; i < obstacles.Length; i++)
                {
                    PlayerInfo player = this.network.GetPlayer(obstacles[i].serializedBytes[0]);
                    if (player != null)
                    {
                        if (player.team == ownTeam)
                            obstaclesToKeep.Add(obstacles[i]);
                    }
                }
            }
        }
        obstacles = obstaclesToKeep.ToArray();
        int previouslyAmountOfReceived = this.receivedObstacles.Count;

        // Starts as all known remote IDs; each ID matched in this message is removed, leaving only
        // the copies to destroy.
        List<int> receivedAssignedIDs = new List<int>();
        for(int i = 0; i < this.receivedObstacles.Count; i++)
        {
            if(this.receivedObstacles[i] != null)
            {
                receivedAssignedIDs.Add(this.receivedObstacles[i].assignedID);
            }
            else
            {
                this.receivedObstacles.RemoveAt(i);
                i--;
            }
        }

        int amountOfNewObstacles = 0;
        for(int i = 0; i < obstacles.Length; i++)
        {
            // Own IDs pass this check but never appear in receivedAssignedIDs, so they cause no
            // update and no instantiation.
            if (this.isAlreadyInstantiated(obstacles[i]) || this.usedAssignedIDs.Contains(obstacles[i].instanceID))
            {
                for (int j = 0; j < receivedAssignedIDs.Count; j++)
                {
                    if(receivedAssignedIDs[j] == obstacles[i].instanceID)
                    {
                        for(int k = 0; k < this.receivedObstacles.Count; k++)
                        {
                            if(this.receivedObstacles[k].assignedID == obstacles[i].instanceID)
                            {
                                // Updates the existing copy in place from the new bytes.
                                this.receivedObstacles[k].obstacle.DeSerialize(obstacles[i].serializedBytes);
                                break;
                            }
                        }

                        receivedAssignedIDs.RemoveAt(j);
                        break;
                    }
                }
            }
            else
            {
                amountOfNewObstacles++;
                this.instantiateObstacle(obstacles[i]);
            }
        }

        // Destroys copies whose IDs were absent from this message, removing null slots met along
        // the way.
        for(int i = 0; i < receivedAssignedIDs.Count; i++)
        {
            for(int j = 0; j < this.receivedObstacles.Count; j++)
            {
                if (this.receivedObstacles[j] != null)
                {
                    if (receivedAssignedIDs[i] == this.receivedObstacles[j].assignedID)
                    {
                        Destroy(this.receivedObstacles[j].obstacle.gameObject);
                        this.receivedObstacles.RemoveAt(j);
                        break;
                    }
                }
                else
                {
                    this.receivedObstacles.RemoveAt(j);
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the catalogue prefab for the obstacle ID, applies the sender's ID and bytes,
    /// and records it under that ID. If anything throws, details go to ElvizoConsole and nothing is
    /// recorded, so a later message with the same ID tries again.
    /// </summary>
    private void instantiateObstacle(ObstacleInfoContainer obsInfo)
    {
        try
        {
            Obstacle obs = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(obsInfo.obstacleID).prefab).GetComponent<Obstacle>();
            obs.ObstacleID = obsInfo.obstacleID;
            obs.InstanceID = obsInfo.instanceID;
            obs.DeSerialize(obsInfo.serializedBytes);

            RemoteSentObstacle sentObstacle = new RemoteSentObstacle();
            sentObstacle.assignedID = obsInfo.instanceID;
            sentObstacle.unityInstanceID = obs.transform.GetInstanceID();
            sentObstacle.obstacle = obs;

            this.receivedObstacles.Add(sentObstacle);
        }
        catch(Exception e)
        {
            ElvizoConsole.Write("Exception occured during instantiating an obstacle");
            ElvizoConsole.Write("  Obstacle ID: " + obsInfo.obstacleID);
            ElvizoConsole.Write("  Obstacle Instance ID: " + obsInfo.instanceID);
            ElvizoConsole.Write("  Obstacle SerBytes: " + obsInfo.serializedBytes.Length);
            ElvizoConsole.Write("  Exception: " + e.Message);
            ElvizoConsole.Write("  Exception Stack: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Also removes null slots while searching.
    /// </summary>
    private bool isAlreadyInstantiated(ObstacleInfoContainer obsInfo)
    {
        for(int i = 0; i < this.receivedObstacles.Count; i++)
        {
            if (this.receivedObstacles[i] != null && this.receivedObstacles[i].assignedID == obsInfo.instanceID)
                return true;

            if (this.receivedObstacles[i] == null)
            {
                this.receivedObstacles.RemoveAt(i);
                i--;
            }
        }
        return false;
    }
}

/// <summary>
/// Links an obstacle to its Transform's instance ID, used to find local obstacles again, and to the
/// assigned ID shared across clients.
/// </summary>
public class RemoteSentObstacle
{
    public Obstacle obstacle;
    public int unityInstanceID;
    public int assignedID;
}
