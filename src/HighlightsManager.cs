/*
 * Runs the highlights phase on this machine. On entering HIGHTLIGHTS it fetches highlights from
 * the decider and passes any it gets to the network. Instances are stored through
 * ReceiveHighlightInstances, and a received state number chooses which one to replay. Playback
 * looks up the recorded RoundReplay for the highlight's round and shows it, or spawns a notice
 * panel when that round has no recording.
 */
using UnityEngine;

public class HighlightsManager : MonoBehaviour {
    [Header("References")]
    [SerializeField]
    private HighlightsDecider highlightsDecider;
    [SerializeField]
    private HighlightsReplayShower highlightsReplayShower;
    [SerializeField]
    private HighlightsReplayRecorder highlightsReplayRecorder;
    [SerializeField]
    private GameObject panelNoHighlightPossible;

    private int curHighlightState = -1;

    private Network network;

    private HighlightInstance[] highlightInstances = new HighlightInstance[0];

    // Start is called before the first frame update
    void Start() {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
        network.HighlightsManager = this;
    }

    // Update is called once per frame
    void Update() {

    }

    private void Network_GameStateChange(GameState newState, GameState oldState) {
        if (newState == GameState.HIGHTLIGHTS) {
            // Nothing is sent when the decider returns an empty array.
            HighlightInstance[] highlights = highlightsDecider.GenerateHighlights();
            if (highlights.Length >= 1) {
                network.SendHighlightInstances(highlights);
            }
            // Stored instances are cleared here, after sending, so any instances received before
            // this state change are discarded; state 0 plays nothing.
            highlightInstances = new HighlightInstance[0];
            curHighlightState = 0;
        } else {
            curHighlightState = 0;
            highlightInstances = new HighlightInstance[0];
        }
    }

    public void ReceiveHighlightsState(int state) {
        // Only a change of state does anything, so a repeated number doesn't restart a replay.
        // State n plays instance n-1, e.g. state 1 plays highlightInstances[0].
        if (curHighlightState != state) {
            curHighlightState = state;
            if (state > 0) {
                if (state - 1 < highlightInstances.Length) {
                    Debug.Log("Showing replay number: " + state);
                    PlaybackReplay(highlightInstances[state-1].round, highlightInstances[state - 1].time, highlightInstances[state - 1].length, highlightInstances[state - 1].players, highlightInstances[state-1].type, highlightInstances[state-1].playbackSpeed);
                } else {
                    Debug.LogError("Highlights state was out of range of highlightInstances");
                }
            }
        }
    }

    public void ReceiveHighlightInstances(HighlightInstance[] highlights) {
        // Keeps the given array itself, not a copy.
        highlightInstances = highlights;
    }

    public void PlaybackReplay(int round, float time, float length, byte[] players, byte highlightType, HighlightPlaybackSpeed playbackSpeed) {
        // round is a HighlightInstance.round, matched by the recorder against its own numbering.
        RoundReplay replay = highlightsReplayRecorder.GetRoundReplayFromRound(round);
        if (replay != null) {
            highlightsReplayShower.ShowReplay(replay, time, length, players, highlightType, playbackSpeed);
        } else {
            Debug.Log("No replay existing for that round");
            Instantiate(panelNoHighlightPossible);
        }
    }
}
