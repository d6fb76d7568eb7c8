/*
 * Collects per-frame player positions during each round and, once the match is over, hands them to
 * a JobHighlight. Entering GAME opens a new tracked round, and Update appends the elapsed time and
 * the leaderboard positions every frame. PODEST starts a fresh list and POST_GAME starts the job.
 * GenerateHighlights later picks up its result.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighlightsDecider : MonoBehaviour {
    private List<HighlightTrackedRound> trackedRounds = new List<HighlightTrackedRound>();

    [SerializeField]
    private RaceLeaderboard raceLeaderboard;

    private HighlightHeuristic[] highlightHeuristics;

    public AnimationCurve debugCurve;

    private Network network;

    private float roundTime;

    /// <summary>
    /// Last finished job result; empty until a job completes.
    /// </summary>
    private HighlightInstance[] currentHighlightInstances = new HighlightInstance[0];

    private JobHighlight highlightJob;

    // Start is called before the first frame update
    void Start() {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        highlightHeuristics = new HighlightHeuristic[3];
        highlightHeuristics[0] = new HighlightHeuristicDeadlyparts();
        highlightHeuristics[1] = new HighlightHeuristicClose();
        highlightHeuristics[2] = new HighlightHeuristicLowlight();
    }

    private void Network_GameStateChange(GameState newState, GameState oldState) {
        if (newState == GameState.GAME) {
            // Tracked rounds carry the server's round number, and the list grows by one per GAME
            // state until PODEST.
            trackedRounds.Add(new HighlightTrackedRound(ServerInfo.CurrentRound));
            roundTime = 0;
        } else if (newState == GameState.PODEST) {
            // Assigns a new list, so a running job keeps the list it was given.
            trackedRounds = new List<HighlightTrackedRound>();
        } else if (newState == GameState.POST_GAME) {
            // Any earlier job is aborted so that only the newest one can deliver results.
            if (highlightJob != null) {
                highlightJob.Abort();
                highlightJob = null;
            }
            highlightJob = new JobHighlight();
            highlightJob.trackedRounds = trackedRounds;
            highlightJob.Start();
        }
    }

    // Update is called once per frame
    void Update() {
        if (network.State == GameState.GAME) {
            // Time is added before recording, so a round's first sample is at one frame's delta,
            // not 0.
            roundTime += Time.deltaTime;
            if (trackedRounds.Count >= 1) {
                trackedRounds[trackedRounds.Count - 1].RecordData(roundTime, raceLeaderboard.PlayersRelativePositions);
            }
        }
    }

    public HighlightInstance[] GenerateHighlights() {
        // Doesn't wait: while the job is still running, the previous result (or an empty array) is
        // returned.
        if (highlightJob != null && highlightJob.IsDone) {
            currentHighlightInstances = highlightJob.highlightInstances;
            highlightJob = null;
        }
        return currentHighlightInstances;
    }
}
