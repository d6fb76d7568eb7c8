/*
 * Tracks, per round, how often each player's obstacles helped or killed others, and raises
 * PlayerDie on deaths. A touch counts as helpful at once and is kept in a short history; a death
 * within secondsInPastRevokeHelpfull of that touch turns it into a deadly for the obstacle owner.
 * Counters reset when the network enters PRE_GAME, and PlayerDie is throttled per player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatsCollector : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] float secondsInPastRevokeHelpfull = 2f;

    /// <summary>
    /// Parallel lists: a player ID at index i and its remaining event cooldown at the same index;
    /// both must be added and removed together.
    /// </summary>
    List<byte> playerDieEventCooldown = new List<byte>();
    List<float> playerDieEventCooldownCounter = new List<float>();

    /// <summary>
    /// Indexed directly by byte player ID, so 256 entries cover every possible ID.
    /// </summary>
    int[] helpfulls = new int[256];
    int[] deadlies = new int[256];

    List<GivenHelpfull> givenHelpfullsHistory = new List<GivenHelpfull>();

    private Network network;
    private static PlayerStatsCollector inst;

    /// <param name="affectedPlayer">Affected player</param>
    /// <param name="causingPlayer">Obstacle causing player</param>
    public delegate void PlayerDieEvent(int obstacleID, byte affectedPlayer, byte causingPlayer, bool inWater, float lastSpeed);
    public event PlayerDieEvent PlayerDie;

    public static PlayerStatsCollector Inst
    {
        get { return inst; }
    }

    private void Awake()
    {
        inst = this;
    }

    void Start()
    {
        ServerInfo.WhitnessedRounds = 0;
        network = GameObject.FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Each PRE_GAME counts one witnessed round and clears all helpful and deadly counts;
        // MAP_VOTE sets the round count back to 0.
        if (newState == GameState.PRE_GAME)
        {
            ServerInfo.WhitnessedRounds++;

            for (int i = 0; i < helpfulls.Length; i++)
            {
                helpfulls[i] = 0;
            }
            for (int i = 0; i < deadlies.Length; i++)
            {
                deadlies[i] = 0;
            }
        }
        else if (newState == GameState.MAP_VOTE)
        {
            ServerInfo.WhitnessedRounds = 0;
        }

        Debug.Log("Whitnessed rounds: " + ServerInfo.WhitnessedRounds.ToString());
    }

    void Update()
    {
        for (int i = 0; i < givenHelpfullsHistory.Count; i++)
        {
            givenHelpfullsHistory[i].timePassed += Time.deltaTime;

            // Entries older than the window are dropped; the index steps back so the element
            // shifted into slot i is not skipped.
            if (givenHelpfullsHistory[i].timePassed >= secondsInPastRevokeHelpfull)
            {
                givenHelpfullsHistory.RemoveAt(i);
                i--;
            }
        }

        reducePlayerDieCooldowns();
    }

    void reducePlayerDieCooldowns()
    {
        for (int i = 0; i < playerDieEventCooldown.Count; i++)
        {
            playerDieEventCooldownCounter[i] -= Time.deltaTime;
            // Once a player's counter reaches 0 it leaves both lists, allowing that player's next
            // PlayerDie event.
            if (playerDieEventCooldownCounter[i] <= 0)
            {
                playerDieEventCooldown.RemoveAt(i);
                playerDieEventCooldownCounter.RemoveAt(i);
                i--;
            }
        }
    }

    public int GetAmountHelpfulls(byte playerID)
    {
        return helpfulls[playerID];
    }
    public int GetAmountDeadlies(byte playerID)
    {
        return deadlies[playerID];
    }

    public void TouchObstacle(byte touchingPlayerID, byte obstacleOwner, int obstacleID)
    {
        // With at most one team, any touch of someone else's obstacle is helpful; with teams, only
        // a touch by another team counts, and both players must be known to the network or nothing
        // is recorded.
        if (ServerInfo.AmountOfTeams <= 1)
        {
            if (touchingPlayerID != obstacleOwner)
            {
                helpfulls[obstacleOwner]++;
            }
            // Touches of one's own obstacle are still recorded with the flag false, so a later
            // death can name that obstacle without revoking anything.
            givenHelpfullsHistory.Add(new GivenHelpfull(touchingPlayerID, obstacleOwner, obstacleID, touchingPlayerID != obstacleOwner));
        }
        else
        {
            PlayerInfo obstacleOwnerInfo = network.GetPlayer(obstacleOwner);
            PlayerInfo touchingPlayerInfo = network.GetPlayer(touchingPlayerID);

            if (obstacleOwnerInfo != null &&
                touchingPlayerInfo != null)
            {
                if (obstacleOwnerInfo.team != touchingPlayerInfo.team)
                {
                    helpfulls[obstacleOwner]++;
                }
                givenHelpfullsHistory.Add(new GivenHelpfull(touchingPlayerID, obstacleOwner, obstacleID, obstacleOwnerInfo.team != touchingPlayerInfo.team));
            }
        }
    }

    public void Die(byte playerID)
    {
        Die(playerID, false, Vector3.zero);
    }

    /// <summary>
    /// Example: player 3 touches obstacle 12 owned by player 5, so helpfulls[5] = 1; if player 3
    /// dies within the window, helpfulls[5] returns to 0, deadlies[5] becomes 1 and PlayerDie fires
    /// with (12, 3, 5). With no recent touch it fires (-1, 3, 3).
    /// </summary>
    public void Die(byte playerID, bool inWater, Vector3 lastMaxVel)
    {
        bool killedHelpfull = false;
        int currentObstacleID = -1;

        for (int i = 0; i < givenHelpfullsHistory.Count; i++)
        {
            if (givenHelpfullsHistory[i].playerIDCauser == playerID)
            {
                // The last matching entry's obstacle is kept for the self-caused event when none
                // was helpful.
                currentObstacleID = givenHelpfullsHistory[i].obstacleID;

                if (givenHelpfullsHistory[i].wasHelpfulGiven)
                {
                    GivenHelpfull gH = givenHelpfullsHistory[i];
                    helpfulls[gH.playerIDOwner]--;
                    deadlies[gH.playerIDOwner]++;

                    invokePlayerDieEvent(gH.obstacleID, playerID, gH.playerIDOwner, inWater, lastMaxVel);

                    killedHelpfull = true;
                    Debug.Log("Revoked helpfull");
                    givenHelpfullsHistory.RemoveAt(i);
                    i--;
                }
            }
        }
        if (!killedHelpfull)
        {
            invokePlayerDieEvent(currentObstacleID, playerID, playerID, inWater, lastMaxVel);
        }
    }

    /// <summary>
    /// An obstacle kill counts a deadly under the same team rules as TouchObstacle; in team mode no
    /// event fires when either player is unknown.
    /// </summary>
    public void DieObstacle(byte playerID, byte obstacleOwner, int obstacleID)
    {
        if (ServerInfo.AmountOfTeams <= 1)
        {
            if (playerID != obstacleOwner)
            {
                deadlies[obstacleOwner]++;
            }
            invokePlayerDieEvent(obstacleID, playerID, obstacleOwner);
        }
        else
        {
            PlayerInfo obstacleOwnerInfo = network.GetPlayer(obstacleOwner);
            PlayerInfo killedInfo = network.GetPlayer(playerID);

            if (obstacleOwnerInfo != null &&
                killedInfo != null)
            {
                if(obstacleOwnerInfo.team != killedInfo.team)
                {
                    deadlies[obstacleOwner]++;
                }
                invokePlayerDieEvent(obstacleID, playerID, obstacleOwner);
            }
        }
    }

    /// <summary>
    /// Invoke event PlayerDie
    /// </summary>
    /// <param name="playerID">Affected player</param>
    /// <param name="playerIDCauser">Obstacle causing player</param>
    private void invokePlayerDieEvent(int obstacleID, byte playerID, byte playerIDCauser)
    {
        invokePlayerDieEvent(obstacleID, playerID, playerIDCauser, false, Vector3.zero);
    }
    private void invokePlayerDieEvent(int obstacleID, byte playerID, byte playerIDCauser, bool inWater, Vector3 lastMaxVelocity)
    {
        // A player still in cooldown gets no event, otherwise a 0.3 second cooldown starts; so
        // only the first of several helpfuls revoked in one Die call raises an event. Velocity is
        // reported as its magnitude.
        if (!playerDieEventCooldown.Contains(playerID))
        {
            playerDieEventCooldown.Add(playerID);
            playerDieEventCooldownCounter.Add(0.3f);

            PlayerDie?.Invoke(obstacleID, playerID, playerIDCauser, inWater, lastMaxVelocity.magnitude);
        }
    }
}
