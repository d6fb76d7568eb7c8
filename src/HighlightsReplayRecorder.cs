/*
 * Records a RoundReplay for every round so that highlights can be replayed later. Entering GAME
 * creates a replay that snapshots the current players and obstacles, and Update stamps it every
 * frame with the elapsed round time. The list is cleared at PODEST, or when ALL_READY arrives in
 * round 1. GetRoundReplayFromRound finds a replay by round.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlightsReplayRecorder : MonoBehaviour {
    [Header("References")]
    [SerializeField]
    private SplitscreenManager splitscreenManager;
    [SerializeField]
    private PlayersManager playersManager;
    [SerializeField]
    private ObstaclesNetworkReceiver obstaclesNetworkReceiver;

    private List<RoundReplay> roundsReplay = new List<RoundReplay>();

    private Network network;

    private float recordRoundTime = 0;

    // Start is called before the first frame update
    void Start() {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    // Update is called once per frame
    void Update() {
        if (network.State == GameState.GAME) {
            // Relies on a GAME state change having added a replay already. The stamp is taken
            // before the time advances, so the first one is at 0.
            roundsReplay[roundsReplay.Count - 1].RecordStamp(recordRoundTime);
            recordRoundTime += Time.deltaTime;
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState) {
        if (newState == GameState.GAME) {
            recordRoundTime = 0;
            RoundReplay newReplay = new RoundReplay(network, splitscreenManager, playersManager, obstaclesNetworkReceiver);
            roundsReplay.Add(newReplay);
        } else if (newState == GameState.HIGHTLIGHTS) {
            Debug.Log(roundsReplay[roundsReplay.Count-1].ToString());
        } else if (newState == GameState.PODEST) {
            roundsReplay = new List<RoundReplay>();
        }
        else if (newState == GameState.ALL_READY) {
            // Drops replays from an earlier match when a new one starts at round 1.
            if (ServerInfo.CurrentRound == 1) {
                Debug.Log("Resetting highlights");
                roundsReplay = new List<RoundReplay>();
            }
        }
    }

    public List<RoundReplay> RoundReplays {
        get {
            return roundsReplay;
        }
    }

    public RoundReplay GetRoundReplayFromRound(int round) {
        for (int i = 0; i < roundsReplay.Count; i++) {
            // RoundNumber is the server round at recording time and the argument is one lower, so
            // the replay recorded in round 3 is found with 2. With no match the result is null.
            if (roundsReplay[i].RoundNumber - 1 == round) {
                return roundsReplay[i];
            }
        }
        return null;
    }
}
