/*
 * Picks a single "low-light" clip per match, the 60-second window in which one player's position
 * value fell back the most. Each round's per-frame position rows are first turned into running
 * totals that grow only by the amount a value dropped since the previous frame. A window sliding
 * in one-second steps then compares each player's total at its end and its start. The largest
 * difference across all rounds and players wins and becomes one HighlightInstance, played at
 * double speed, with that difference returned as its score.
 */
using System;
using UnityEngine;

public class HighlightHeuristicLowlight : HighlightHeuristic {
    /// <summary>
    /// Window length in seconds, also used as the clip length.
    /// </summary>
    private const float timeRange = 60;

    /// <summary>
    /// rounds needs matching TimeStamps and PlayerPos rows. The new tracked rounds are numbered by
    /// array index rather than by rounds[i].Round, and that index becomes HighlightInstance.round.
    /// </summary>
    public (float[], HighlightInstance[]) CalculateHighlights(HighlightTrackedRound[] rounds, int highlightsAmount, AnimationCurve animCurve = null) {
        HighlightTrackedRound[] relativizedRounds = new HighlightTrackedRound[rounds.Length];

        for (int i = 0; i < relativizedRounds.Length; i++) {
            relativizedRounds[i] = new HighlightTrackedRound(i);
            for (int j = 0; j < rounds[i].TimeStamps.Count; j++) {
                // Timestamp j
                float[] arr = new float[rounds[i].PlayerPos[j].Length];
                for (int k = 0; k < arr.Length; k++) {
                    // Checking if player got slower in the last frame
                    float diffToLast = 0f;
                    float offset = 0f;
                    if (j > 0) {
                        diffToLast = rounds[i].PlayerPos[j - 1][k] - rounds[i].PlayerPos[j][k];
                        // Running total for the same player one timestamp earlier; row j-1 is
                        // already recorded because timestamps are processed in order.
                        offset = relativizedRounds[i].PlayerPos[j - 1][k];
                    }
                    // If player falls back, add to offset
                    if (j > 0 && diffToLast > 0) {
                        // Example: values 0.5, 0.3, 0.4, 0.1 give totals 0, 0.2, 0.2, 0.5, because
                        // a rise never lowers the total.
                        arr[k] = offset + diffToLast;
                    } else {
                        // Else keep all the same
                        arr[k] = offset;
                    }
                }
                // Record data in relativized Round
                relativizedRounds[i].RecordData(rounds[i].TimeStamps[j], arr);
                if (animCurve != null) {
                    // Only player 0's total is plotted, and keys from every round go into the same
                    // curve.
                    animCurve.AddKey(rounds[i].TimeStamps[j], arr[0]);
                }
            }
        }

        HighlightInstance[] highlightInstances = new HighlightInstance[1];

        // Starts at 0, so only a strictly positive fall can be picked; if none exists the round
        // stays -1, the time becomes 0 and the player byte becomes 255.
        float biggestSumDiffPerTime = 0;
        int biggestSumDiffPerTimeRound = -1;

        float startTiming = -1;
        int startTimingPlayer = -1;

        for (int round = 0; round < relativizedRounds.Length; round++) {
            // Start and back index variables (main loop)
            int i = 0;
            // i is the window's start row, j its end row and k its start time in whole seconds.
            // The first window compares rows 0 and 3 whatever their timestamps, and a round with 3
            // or fewer rows is never checked.
            int j = 3;
            int k = 0;
            while (j < relativizedRounds[round].TimeStamps.Count) {
                for (int p = 0; p < relativizedRounds[round].PlayerPos[i].Length; p++) {
                    // Totals never decrease, so this difference is how much the player fell back
                    // inside the window.
                    float diffSum = relativizedRounds[round].PlayerPos[j][p] - relativizedRounds[round].PlayerPos[i][p];
                    if (diffSum > biggestSumDiffPerTime) {
                        biggestSumDiffPerTime = diffSum;
                        biggestSumDiffPerTimeRound = round;
                        startTimingPlayer = p;
                        startTiming = k;
                    }
                }
                k++;
                // Backward index
                while (i < relativizedRounds[round].TimeStamps.Count && relativizedRounds[round].TimeStamps[i] < k) {
                    i++;
                }
                // Forward index
                while (j < relativizedRounds[round].TimeStamps.Count && relativizedRounds[round].TimeStamps[j] < k + timeRange) {
                    j++;
                }
            }
        }

        HighlightInstance highlightInstance = new HighlightInstance();
        highlightInstance.length = timeRange;
        // startTiming is the window start in seconds, so the clip begins up to 4 seconds earlier,
        // floored at 0, but still lasts only timeRange seconds.
        highlightInstance.time = Mathf.Max(0, startTiming-4); // 4 seconds start pre-time
        highlightInstance.round = biggestSumDiffPerTimeRound;
        highlightInstance.players = new byte[]{ (byte)startTimingPlayer };
        highlightInstance.playbackSpeed = new HighlightPlaybackSpeed();
        // From the clip start onward playback runs at speed 2, so the 60-second clip takes 30
        // seconds to watch.
        highlightInstance.playbackSpeed.AddTimestamp(highlightInstance.time, 2);
        // Type 2 is labelled "Low-Light" by HighlightsInfoPanel.HighlightName.
        highlightInstance.type = 2;
        highlightInstances[0] = highlightInstance;

        // Both returned arrays always hold exactly one entry.
        return (new float[] { biggestSumDiffPerTime }, highlightInstances);
    }

    public (float[], HighlightInstance[]) CalculateHighlights(HighlightTrackedRound[] rounds, int highlightsAmount) {
        // Overload without a debug curve; it skips the AddKey calls.
        return CalculateHighlights(rounds, highlightsAmount, null);
    }
}
