/*
 * Picks replay highlights where two players reach their own furthest position at nearly the same
 * moment in a round. CalculateHighlights greedily adds one pair at a time: the pair with the
 * smallest gap between its reach times. It skips pairs already taken near the same time, and stops
 * when highlightsAmount are found or no pair is left. Each pick becomes a 20-second clip ending
 * shortly after the later player's moment, with a slowdown near its end. Scores and clips are then
 * sorted together by Utils.SortHighlightsByInterest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class HighlightHeuristicClose : HighlightHeuristic 
{
    /// <summary>
    /// A player counts as arriving when within 0.02 below their own maximum relative position.
    /// </summary>
    private const float epsilon = 0.02f;

    public (float[],HighlightInstance[]) CalculateHighlights(HighlightTrackedRound[] rounds, int highlightsAmount)
    {
        float MaxRelPos = getMaxRelPos(rounds);

        List<HighlightInstance> list_highlightInstance = new List<HighlightInstance>();
        List<float> list_results = new List<float>();

        // Each pass rescans every round and every ordered pair, so a pair is tested in both orders
        // with the same score.
        while (list_highlightInstance.Count < highlightsAmount)
        {
            float bestScore = float.MaxValue;
            HighlightInstance bestInstance = null;

            for (int i = 0; i < rounds.Length; i++)
            {
                HighlightTrackedRound round = rounds[i];
                if (rounds[i].PlayerPos.Count > 0)
                {
                    for (int p1 = 0; p1 < round.PlayerPos[0].Length; p1++)
                    {
                        // A negative position at the first sample excludes the player from both
                        // sides of a pair.
                        if (round.PlayerPos[0][p1] >= 0)
                        {
                            // A player whose crossing is never found gets -1, and two such players
                            // in a round give a gap of 0.
                            float score_p1 = timestampReachGoal(round, p1, MaxRelPos);
                            if (!isTimestampAtEnd(round, score_p1))
                            {
                                for (int p2 = 0; p2 < round.PlayerPos[0].Length; p2++)
                                {
                                    if (p1 != p2 && round.PlayerPos[0][p2] >= 0)
                                    {
                                        float score_p2 = timestampReachGoal(round, p2, MaxRelPos);
                                        if (!isTimestampAtEnd(round, score_p2))
                                        {
                                            // The score is the gap in seconds, and smaller is
                                            // better. For example, reach times 42.3 and 42.5 give
                                            // 0.2.
                                            float score = Mathf.Abs(score_p1 - score_p2);


                                            if (score < bestScore)
                                            {
                                                HighlightInstance highlightInstance = new HighlightInstance();
                                                highlightInstance.players = new byte[2] { (byte)p1, (byte)p2 };
                                                highlightInstance.round = i;
                                                highlightInstance.time = Mathf.Max(score_p1, score_p2);
                                                highlightInstance.type = HighlightType.Close;

                                                // A candidate is compared only against picks already
                                                // kept, and only when it would beat the current
                                                // best.
                                                if (!isHighlightInstanceIn(highlightInstance, list_highlightInstance))
                                                {
                                                    bestScore = score;
                                                    bestInstance = highlightInstance;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No unused pair is left, so fewer than highlightsAmount highlights can be returned.
            if (bestInstance == null)
                break;

            list_highlightInstance.Add(bestInstance);
            // Interest is 1 / gap, capped at 1000. A 0.2 s gap gives 5, and a gap of 0 gives
            // infinity, which is capped to 1000.
            list_results.Add(Mathf.Min(1000f, 1f / bestScore));
        }

        for (int i = 0; i < list_highlightInstance.Count; i++)
        {
            float length = 20f;
            list_highlightInstance[i].length = length;
            // Time shifts from the reach moment to the clip start, so the clip ends 0.7 s after
            // that moment. For example, reach at 42.5 gives a start of 23.2 and an end of 43.2.
            list_highlightInstance[i].time = list_highlightInstance[i].time + 0.7f - length;
            list_highlightInstance[i].playbackSpeed = new HighlightPlaybackSpeed();
            // Speed 0.3 is registered 3.5 s before the clip ends, at 39.7 in the example above.
            list_highlightInstance[i].playbackSpeed.AddTimestamp(list_highlightInstance[i].time + list_highlightInstance[i].length - 3.5f, 0.3f);

            Debug.Log("Highlight [" + i + "]: Round " + list_highlightInstance[i].round + ", Time " + list_highlightInstance[i].time.ToString("n2"));
        }



        var sorted = Utils.SortHighlightsByInterest(list_results, list_highlightInstance);

        list_results = sorted.Item1;
        list_highlightInstance = sorted.Item2;




        return(list_results.ToArray(), list_highlightInstance.ToArray());
    }

    /// <summary>
    /// A duplicate has the same round, the same players in any order, and raw reach times within 1
    /// s of each other. Candidates are compared before the shift below is applied to all picks.
    /// </summary>
    private static bool isHighlightInstanceIn(HighlightInstance instance, List<HighlightInstance> highlightInstances)
    {
        for (int i = 0; i < highlightInstances.Count; i++)
        {
            if (instance.players.Length == highlightInstances[i].players.Length &&
                instance.round == highlightInstances[i].round &&
                Utils.ArrayEqualDisregardOrder(instance.players, highlightInstances[i].players) &&
                Mathf.Abs(instance.time - highlightInstances[i].time) <= 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <param name="playerIndex">The index of the player in the round, which should be tested, if it reaches goal</param>
    /// <param name="maxRelPos">Default value: RelPos of the first player to reach goal</param>
    private static float timestampReachGoal(HighlightTrackedRound round, int playerIndex, float maxRelPos)
    {
        // Finds the player's highest position in the round, lowers it by epsilon, and returns the
        // timestamp of the sample just before the first crossing of that threshold. For example, a
        // maximum of 1.0 gives 0.98, and samples 0.97 at 40.1 s then 0.99 at 40.2 s return 40.1.
        // The result is -1 if no crossing exists, as when the maximum sits at the first sample.
        float curMaxPos = 0f;

        for (int i = 0; i < round.PlayerPos.Count; i++)
        {
            if (round.PlayerPos[i][playerIndex] > curMaxPos)
                curMaxPos = round.PlayerPos[i][playerIndex];
        }

        curMaxPos -= epsilon;

        for (int i = 0; i < round.PlayerPos.Count-1; i++)
        {
            if (round.PlayerPos[i][playerIndex] < curMaxPos && round.PlayerPos[i + 1][playerIndex] >= curMaxPos)
            {
                return round.TimeStamps[i];
            }
        }

        return -1f;
    }

    private static bool isTimestampAtEnd(HighlightTrackedRound round, float timestamp)
    {
        return false;
    }

    private static float getMaxRelPos(HighlightTrackedRound[] rounds)
    {
        // Returns the largest position over all rounds, or -1 as soon as a round has no samples or
        // no players.
        float MaxRelPos = float.MinValue;
        for (int roundIndex = 0; roundIndex < rounds.Length; roundIndex++)
        {
            HighlightTrackedRound round = rounds[roundIndex];
            if (round.PlayerPos.Count <= 0 || rounds[roundIndex].PlayerPos[0].Length == 0)
                return -1;

            for (int timestampIndex = 0; timestampIndex < round.PlayerPos.Count; timestampIndex++)
            {
                for (int playerIndex = 0; playerIndex < round.PlayerPos[timestampIndex].Length; playerIndex++)
                {
                    if (round.PlayerPos[timestampIndex][playerIndex] > MaxRelPos)
                    {
                        MaxRelPos = round.PlayerPos[timestampIndex][playerIndex];
                    }
                }
            }
        }
        return MaxRelPos;
    }
}
