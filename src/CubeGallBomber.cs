/*
 * Decides at the start of each GAME round whether a bomb may drop. When it may, and this client
 * leads the race and has passed a random fraction of the checkpoints, it asks Network to drop one.
 * Start hands this component to Network through network.CubeGallBomber. The public DropBomb takes
 * a target player ID and finds that player among local splitscreen players and other players. It
 * then picks the nearest CubeGalFollower, plays five alarm sounds at random delays, and spawns a
 * bomb aimed at the target from that follower's CubeGuller child.
 */
using UnityEngine;

public class CubeGallBomber : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject cubeGalBomb;
    [SerializeField] private Vector3 offset;
    [Space]
    [Header("References")]
    [SerializeField] private RaceLeaderboard raceLeaderboard;
    [Space]
    [Header("Settings")]
    [SerializeField] private int bombDropPertentage = 3;
    private Network network;
    private WeatherManager weatherManager;
    private MapsManager mapsManager;
    private PlayersManager playersManager;
    private SplitscreenManager splitscreenManager;
    private bool dropBombThisRound;
    private int amountOfCheckpoints;
    private float dropBombWhen;
    private bool hasBombDropped;
    /// <summary>
    /// Gathered once in Start, so followers created later are not considered.
    /// </summary>
    private CubeGalFollower[] cubeGalFollowers;
    private void Start()
    {
        cubeGalFollowers = FindObjectsOfType<CubeGalFollower>();
        network = FindObjectOfType<Network>();
        network.CubeGallBomber = this;
        weatherManager = FindObjectOfType<WeatherManager>();
        mapsManager = FindObjectOfType<MapsManager>();
        playersManager = FindObjectOfType<PlayersManager>();
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.GAME)
        {
            hasBombDropped = false;
            // The decision uses the weather byte, map, round and weather index, not Random.
            // Example: byte 2, map 1, round 0, index 0 gives 2*1*3 = 6, and 6 % 10 = 6 is not
            // below 3, so no bomb that round.
            if (((weatherManager.RandomWeatherByte * ServerInfo.CurrentMap * 3 + weatherManager.RandomWeatherByte * ServerInfo.CurrentRound * 19 + weatherManager.RandomWeatherByte * weatherManager.WeatherIndex * 5) % 10) < bombDropPertentage)
            {
                dropBombThisRound = true;
                Debug.Log("Dropping bomb this round");
            }
            else
            {
                dropBombThisRound = false;
            }
            // The timing does use Random: the bomb drops after passing 40% to 80% of the
            // checkpoints.
            dropBombWhen = Random.Range(0.4f, 0.8f);
            amountOfCheckpoints = mapsManager.Map.Checkpoints.Length;
        }
    }

    void Update()
    {
        if (dropBombThisRound && network.State == GameState.GAME)
        {
            // Position along the course as a share of this map's checkpoint count, compared with
            // dropBombWhen.
            float relativeCPPos = raceLeaderboard.RelativeSelfCPPos / amountOfCheckpoints;
            // Only the race leader (position 0) requests a drop, and hasBombDropped limits this to
            // one request per round.
            if (!hasBombDropped && relativeCPPos >= dropBombWhen && raceLeaderboard.OwnRacePosition == 0)
            {
                hasBombDropped = true;
                // Only sends the request with this client's own ID; the bomb itself is spawned in
                // DropBomb.
                network.SendDropCubeGalBomb(Network.OwnID);
            }
        }
    }

    public void DropBomb(byte targetPlayer)
    {
        // Also set here, so a drop that arrives through DropBomb stops Update from requesting
        // another this round.
        hasBombDropped = true;
        Transform player = null;
        for (int i = 0; i < splitscreenManager.PlayersCount; i++)
        {
            if (splitscreenManager.GetPlayerByIndex(i).SplitscreenID == targetPlayer)
            {
                player = splitscreenManager.GetPlayerByIndex(i).transform;
                break;
            }
        }
        // Other players are searched after splitscreen ones, so a match here replaces a
        // splitscreen match with the same ID.
        for (int i = 0; i < playersManager.OtherPlayers.Length; i++)
        {
            if (playersManager.OtherPlayers[i].PlayerID == targetPlayer)
            {
                player = playersManager.OtherPlayers[i].transform;
                break;
            }
        }

        // Picks the follower with the smallest straight-line distance to the target.
        if (player != null)
        {
            CubeGalFollower cubeGalFollower = null;
            float cubeGalDist = float.MaxValue;
            for (int i = 0; i < cubeGalFollowers.Length; i++)
            {
                if (Vector3.Distance(cubeGalFollowers[i].transform.position, player.position) < cubeGalDist)
                {
                    cubeGalDist = Vector3.Distance(cubeGalFollowers[i].transform.position, player.position);
                    cubeGalFollower = cubeGalFollowers[i];
                }
            }

            // No bomb is spawned if there is no follower or the nearest one has no CubeGuller
            // child.
            if (cubeGalFollower != null && cubeGalFollower.GetComponentInChildren<CubeGuller>() != null)
            {
                Debug.Log("Dropping actual bomb now");

                // Invoke calls each alarm method by name after a random 0.1–0.7 s delay, so the
                // five alarms overlap in random order.
                Invoke("playSeagulAlarmSound1", Random.Range(0.1f, 0.7f));
                Invoke("playSeagulAlarmSound2", Random.Range(0.1f, 0.7f));
                Invoke("playSeagulAlarmSound3", Random.Range(0.1f, 0.7f));
                Invoke("playSeagulAlarmSound4", Random.Range(0.1f, 0.7f));
                Invoke("playSeagulAlarmSound5", Random.Range(0.1f, 0.7f));

                GameObject newBomb = Instantiate(cubeGalBomb);
                newBomb.GetComponent<CubeGalBomb>().Target = player;
                // The bomb starts at the CubeGuller's position plus the serialized offset.
                newBomb.transform.position = cubeGalFollower.GetComponentInChildren<CubeGuller>().transform.position + offset;
            }
        }
        else
        {
            // An error is logged only when the target is missing; a found target with no usable
            // follower gets no message.
            Debug.LogError("Bomb target player not found");
        }
    }
    private void playSeagulAlarmSound1()
    {
        AudioManager.Play("Seagul_Bomb_Alarm_1");
    }
    private void playSeagulAlarmSound2()
    {
        AudioManager.Play("Seagul_Bomb_Alarm_2");
    }
    private void playSeagulAlarmSound3()
    {
        AudioManager.Play("Seagul_Bomb_Alarm_3");
    }
    private void playSeagulAlarmSound4()
    {
        AudioManager.Play("Seagul_Bomb_Alarm_4");
    }
    private void playSeagulAlarmSound5()
    {
        AudioManager.Play("Seagul_Bomb_Alarm_5");
    }
}
