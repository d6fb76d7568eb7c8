/*
 * Holds one race track's scene references and builds an ordered checkpoint sequence from them: the
 * start-light checkpoint, the listed checkpoints, then the goal checkpoint. Other code asks that
 * sequence for the first, last or next checkpoint, or for the render prefix. After Start finds the
 * Network, game state changes switch the forbidden zones on only while driving. The zones' trigger
 * events flag obstacles as they enter or leave. An optional recording mode appends a camera turn
 * entry whenever the tracked player's turn step changes. OnDestroy removes the subscriptions that
 * Start adds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapCamTurns {
  public float relativePosition = 0f;
  public int camTurnTarget;
}

public class Map : MonoBehaviour 
{
  [SerializeField]
  string mapName = "";
  [SerializeField]
  private ElvizoClosedSpline splineCamPos;
  [SerializeField]
  private ElvizoClosedSpline splineCamLookat;
  [SerializeField]
  protected AmpelManager start;
  [SerializeField]
  protected GoalTrigger goal;
  [SerializeField]
  private Transform podestSpawn;
  [SerializeField]
  private Sprite mapPreviewSprite;
  [SerializeField]
  private Sprite miniMapSprite;
  [SerializeField]
  private Vector2 miniMapSpriteMinPos = Vector2.zero;
  [SerializeField]
  private Vector2 miniMapSpriteMaxPos = Vector2.zero;
  [SerializeField]
  protected Checkpoint[] checkpoints;
  [SerializeField]
  protected BoxCollider[] forbiddenZones;
  [SerializeField]
  protected Transform[] environmentObjectSpawns;
  [SerializeField]
  private MapCamTurns[] mapCamTurns = null;
  [SerializeField]
  private MeshRenderer[] sandBlocks = null;

  [Space]
  [Header("Cam Turn Recording")]
  [SerializeField]
  private bool doCamTurnRecording = false;
  [SerializeField]
  private PlayerMovement playerMovementCamTurning = null;
  [SerializeField]
  private RaceLeaderboard raceLeaderboard = null;
  /// <summary>
  /// Built in Awake with two more slots than checkpoints, with start at index 0 and goal at the
  /// last index. Example: 3 checkpoints give a 5-slot array [start, cp0, cp1, cp2, goal].
  /// </summary>
  protected Checkpoint[] checkpointTargets;
  protected Network network;
  /// <summary>
  /// Last recorded turn step. It stays -1 until the GAME state or the first recorded change sets
  /// it.
  /// </summary>
  private int oldTurnIndex = -1;
  private bool isGoalVisible = true;
  [SerializeField]
  private bool[] cpsNotShowMissedHint = null;

  protected virtual void Awake()
  {
    this.checkpointTargets = new Checkpoint[this.checkpoints.Length + 2];
    this.checkpointTargets[0] = start.GetComponentInChildren<Checkpoint>();
    for (int i = 0; i < checkpoints.Length; i++)
    {
      this.checkpointTargets[i+1] = checkpoints[i];
    }
    this.checkpointTargets[this.checkpointTargets.Length-1] = goal.GetComponentInChildren<Checkpoint>();
  }

  protected virtual void Start() 
  {
    this.network = FindObjectOfType<Network>();
    this.network.GameStateChange += this.Network_GameStateChange;

    for (int i = 0; i < forbiddenZones.Length; i++)
    {
      // Each zone is expected to carry a CanonBoostTrigger, whose enter and exit events feed the
      // two handlers below.
      this.forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerEnter += this.Forbidden_Zone_Enter;
      this.forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerExit += this.Forbidden_Zone_Exit;
    }
  }

  protected void Forbidden_Zone_Exit(Collider c)
  {
    // Only colliders on the ForbiddenZone layer that belong to an Obstacle are flagged; other
    // colliders passing through are ignored.
    if (c.gameObject.layer == LayerMask.NameToLayer("ForbiddenZone") && c.GetComponentInParent<Obstacle>() != null)
    {
      Debug.Log("Forb Zone Exit");
      c.GetComponentInParent<Obstacle>().IsInForbiddenZone = false;
    }
  }

  protected void Forbidden_Zone_Enter(Collider c)
  {
    if (c.gameObject.layer == LayerMask.NameToLayer("ForbiddenZone") && c.GetComponentInParent<Obstacle>() != null)
    {
      Debug.Log("Forb Zone Enter");
      c.GetComponentInParent<Obstacle>().IsInForbiddenZone = true;
    }
  }

  protected void Network_GameStateChange (GameState newState, GameState oldState)
  {
    // Zones are active only in DRIVING; every other state deactivates all of them.
    if (newState == GameState.DRIVING)
    {
      for (int i = 0; i < forbiddenZones.Length; i++)
      {
        this.forbiddenZones[i].gameObject.SetActive(true);
      }
    }
    else
    {
      for (int i = 0; i < forbiddenZones.Length; i++)
      {
        this.forbiddenZones[i].gameObject.SetActive(false);
      }
    }

    if (this.doCamTurnRecording && newState == GameState.GAME)
    {
      // Seeds the step from the current heading, so Update logs only later changes. Division by 45
      // truncates toward zero, e.g. 100 degrees gives 2 and -50 gives -1.
      this.oldTurnIndex = (int)(this.playerMovementCamTurning.CurrentTurnDegree / 45f);
    }
  }

  protected virtual void Update()
  {
    if (this.doCamTurnRecording && this.oldTurnIndex != (int)(this.playerMovementCamTurning.CurrentTurnDegree/45f))
    {
      this.oldTurnIndex = (int)(this.playerMovementCamTurning.CurrentTurnDegree / 45f);
      // Copies the array into a list, appends one entry and writes the result back, so the
      // serialized array grows by one per step change.
      List<MapCamTurns> mctl = new List<MapCamTurns>();
      mctl.AddRange(this.mapCamTurns);
      MapCamTurns mct = new MapCamTurns();
      mct.camTurnTarget = this.oldTurnIndex;
      // The entry's position is the player's current relative progress taken from the leaderboard.
      mct.relativePosition = this.raceLeaderboard.RelativeSelfCPPos;
      mctl.Add(mct);
      this.mapCamTurns = mctl.ToArray();
      Debug.Log("Logged rel turn pos");
    }
  }

  public string MapName
  {
    get { return mapName; }
  }

  public MeshRenderer[] SandBlockMeshRenderers
  {
    get { return sandBlocks; }
  }

  public Transform[] EnvironmentObjectSpawns
  {
    get { return environmentObjectSpawns; }
  }

  public Sprite MapPreviewSprite
  {
    get { return mapPreviewSprite; }
  }

  public Checkpoint getFirstCheckpoint()
  {
    return checkpointTargets[0];
  }

  public Checkpoint getLastCheckpoint()
  {
    return checkpointTargets[checkpointTargets.Length-1];
  }

  /// <summary>
  /// Returns the element after the first match. It returns null when the checkpoint is the goal or
  /// is not in the sequence.
  /// </summary>
  public Checkpoint getNextCheckpoint(Checkpoint currentCheckpoint)
  {
    bool getNext = false;
    foreach (Checkpoint c in checkpointTargets)
    {
      if (getNext) {
        return c;
      }
      if (c == currentCheckpoint)
      {
        getNext = true;
      }
    }
    return null;
  }

  public bool[] CheckpointsWithoutMissedHint
  {
    get
    {
      // Replaces an unassigned array with an empty one on first read, so callers can use Length
      // without a null check.
      if (this.cpsNotShowMissedHint == null)
      {
        this.cpsNotShowMissedHint = new bool[0];
      }
      return this.cpsNotShowMissedHint;
    }
  }

  public Checkpoint[] Checkpoints
  {
    get { return checkpointTargets; }
  }

  public Transform PodestSpawn
  {
    get { return podestSpawn; }
  }

  public bool IsGoalVisible
  {
    get { return isGoalVisible; }
    // Stores the flag and also pushes it to the goal trigger, so both stay in step.
    set { isGoalVisible = value; goal.IsVisible = isGoalVisible; }
  }

  /// <summary>
  /// Returns the checkpoints from the start up to and including currentCheckpoint, or the whole
  /// sequence if it is not found. Example: with [start, a, b, goal] and current a, the result is
  /// [start, a].
  /// </summary>
  public List<Checkpoint> getCheckpointRenderList(Checkpoint currentCheckpoint)
  {
    List<Checkpoint> cps = new List<Checkpoint>();
    foreach (Checkpoint c in checkpointTargets)
    {
      cps.Add(c);
      if (c == currentCheckpoint)
      {
        break;
      }
    }
    return cps;
  }

  public ElvizoClosedSpline SplineCameraFollow
  {
    get { return this.splineCamPos; }
  }

  public ElvizoClosedSpline SplineCameraFollowLookat
  {
    get { return this.splineCamLookat; }
  }

  public Sprite MiniMapSprite
  {
    get { return this.miniMapSprite; }
  }

  public Vector2 MiniMapWorldPosMin
  {
    get { return this.miniMapSpriteMinPos; }
  }

  public Vector2 MiniMapWorldPosMax
  {
    get { return this.miniMapSpriteMaxPos; }
  }

  private void OnDestroy()
  {
    // Removes the handlers added in Start, so the Network and the zone triggers stop calling into
    // this destroyed map.
    this.network.GameStateChange -= this.Network_GameStateChange;

    for (int i = 0; i < forbiddenZones.Length; i++)
    {
      this.forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerEnter -= this.Forbidden_Zone_Enter;
      this.forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerExit -= this.Forbidden_Zone_Exit;
    }
  }

  public MapCamTurns[] MapCamTurns
  {
    get { return this.mapCamTurns;  }
  }

  public AmpelManager AmpelManager
  {
    get { return start; }
  }
}
