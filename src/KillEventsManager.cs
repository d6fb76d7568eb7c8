/*
 * Turns player deaths into networked kill events and shows incoming events as a timed, stacked
 * feed. The manager subscribes to deaths and game-state changes in Start. When its own
 * split-screen player dies during GAME, it picks a KillEventType and sends it through Network.
 * AddEvent creates entries, and Update ages them, removes them after displayedTime and slides the
 * rest into place. The whole stack shifts up as players reach the goal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resolves an event type to its icon through the KillEventIcons singleton.
/// </summary>
public static class KillEventTypeExtensions
{
    public static Sprite ToIconSprite(this KillEventType killEventType)
    {
        return KillEventIcons.Inst.GetIcon(killEventType);
    }
}

public class KillEventsManager : MonoBehaviour
{
    [Header("References")]
    [Space]
    [SerializeField] private ElvizoAnim pivotParent;
    [SerializeField] private Transform posVis;
    [SerializeField] private Transform posInvis;
    [SerializeField] private Transform elementsParent;
    [SerializeField] private ElvizoAnim elementsParentOffsetPivot;
    [SerializeField] private float elementsSpacing;
    [SerializeField] private RaceResult raceResult;

    [Header("Settings")]
    [SerializeField] private float displayedTime = 5f, upDownMoveSpeed = 5f;
    [SerializeField] private float elementsOffsetPerResultsPlayer = 5f;
    [SerializeField] private float elementsOffsetMinimum = 5f;
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabKillEvent;
    /// <summary>
    /// Until assigned, only deaths with affectedPlayer 255 match this manager.
    /// </summary>
    public byte SplitscreenPlayerID { get; set; } = 255;

    private List<KillEventElement> instKillEventElements = new List<KillEventElement>();
    private List<Transform> instElements = new List<Transform>();


    private void Start()
    {
        // Registers with Network and subscribes to its events. Instances are never removed from
        // the list or unsubscribed here.
        Network.Inst.KillEventsManagers.Add(this);
        Network.Inst.GameStateChange += Inst_GameStateChange;
        elementsParentOffsetPivot.LocalPosition = Vector3.zero;
        PlayerStatsCollector.Inst.PlayerDie += Inst_PlayerDie;

        // The option is read once, so a later change applies only to newly started managers.
        killElementsEnabled = (bool)FileManager.GetValue("options-gameplay-killelements", true);
    }

    private bool killElementsEnabled = true;

    private void Inst_PlayerDie(int obstacleID, byte affectedPlayer, byte causingPlayer, bool inWater, float lastMaxSpeed) 
    {
        if (Network.Inst.State == GameState.GAME)
        {

            Debug.Log("Obstacle ID: " + obstacleID);

            // Only the manager that owns the dying player sends the event.
            if (affectedPlayer == SplitscreenPlayerID)
            {
                // Known obstacles are checked first, then water, then speed, with SUICIDE as the
                // fallback. Several obstacles share a type, for example spikes. An unknown
                // obstacle with inWater false and lastMaxSpeed 120 gives HIGH_SPEED.
                var obst = ObstacleCategories.Inst.GetBaseEvolvableObstacle(obstacleID);

                //Dirty but okay
                if(obst != null && obst.basicObstacle == ObstacleID.Obstacle_SAWING_WRECKING_BALL)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.WRECKING_BALL);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstacle_STATIC_SPIKES)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SPIKES);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.LASER_GRID)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.DEATH_GRID);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstacle_SPINNER_3ROD)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.ROTATOR);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstacle_BOMB_WAVE_SPIKES)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SPIKES);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstalce_REACTING_CRUSHER)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.ROTATOR);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstacle_SAW)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SAW);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.IDObstacle_SWINGING_AXE)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.AXE);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Obstacle_BUCKET_BOWLING)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SPIKES);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.Trigger_HOMING_MISSILE)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SPIKES);
                }
                else if (obst != null && obst.basicObstacle == ObstacleID.IDObstacle_BLACK_HOLD)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.BLACK_HOLE);
                }
                else if (inWater)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.IN_WATER);
                }
                else if (lastMaxSpeed >= 100)
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.HIGH_SPEED);
                }
                else
                {
                    Network.Inst.SendKillEvent(affectedPlayer, KillEventType.SUICIDE);
                }
            }
        }
    }

    private void Inst_GameStateChange(GameState newState, GameState oldState)
    {
        // The feed is visible only during PRE_GAME and GAME.
        if(newState == GameState.PRE_GAME || newState == GameState.GAME)
            pivotParent.LocalPosition = posVis.localPosition;
        else
            pivotParent.LocalPosition = posInvis.localPosition;
    }

    private void Update()
    {
        // instKillEventElements and instElements are parallel lists and must be removed from
        // together. The i-- keeps the loop from skipping the entry that shifts into slot i.
        for(int i = 0; i < instKillEventElements.Count; i++)
        {
            instKillEventElements[i].Lifetime += Time.deltaTime;
            if(instKillEventElements[i].Lifetime >= displayedTime)
            {
                instKillEventElements[i].Disappear();
                instKillEventElements.RemoveAt(i);
                instElements.RemoveAt(i);
                i--;
            }
            else
            {
                // Each entry moves toward y = i * elementsSpacing at upDownMoveSpeed units per
                // second. With spacing 2, an entry that drops from index 2 to 1 slides from 4 to
                // 2.
                instElements[i].localPosition = Vector3.MoveTowards(instElements[i].localPosition, new Vector3(0f, i * elementsSpacing, 0), Time.deltaTime * upDownMoveSpeed);
            }
        }

        // Recomputed only when the goal count changes. With 5 per player and a minimum of 5, three
        // players give 5 * 3 + 5 = 20, and zero players give 0.
        if(oldPlayersInGoal != raceResult.PlayerIDsInGoal.Count)
        {
            oldPlayersInGoal = raceResult.PlayerIDsInGoal.Count;
            //offset for result board
            elementsParentOffsetPivot.LocalPosition = new Vector3(0f, elementsOffsetPerResultsPlayer * oldPlayersInGoal + (oldPlayersInGoal != 0 ? elementsOffsetMinimum : 0), 0f);
        }
    }

    private int oldPlayersInGoal = 0;

    public void AddEvent(byte playerID, KillEventType killEventType)
    {
        // With kill elements disabled, events are dropped and nothing is created.
        if (killElementsEnabled)
        {
            GameObject go = Instantiate(prefabKillEvent, elementsParent);
            var kee = go.GetComponent<KillEventElement>();
            kee.Playername = Network.Inst.GetPlayer(playerID).playername;
            kee.EventType = killEventType;
            kee.Lifetime = 0;

            kee.FontColor = Network.Inst.GetPlayer(playerID).GetSkinColor();

            instKillEventElements.Add(kee);
            instElements.Add(go.transform);

            // A new entry starts directly at the top slot, index Count - 1, so it does not slide
            // in from elsewhere.
            go.transform.localPosition = new Vector3(0f, elementsSpacing * (instKillEventElements.Count - 1), 0f);
        }
    }
}
