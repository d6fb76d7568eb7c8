/*
 * Builds one highlight per round around the spot where players most often lost ground. For each
 * round it collects positions where a player's relative position dropped by at least 0.02 over
 * eight samples. It bins those positions into 24 buckets of the round's maximum position and takes
 * the fullest bucket as the spot and its count as the score. It then picks a random player who
 * finished near that maximum and places a 20-second clip around the last time that player was at
 * or behind the spot. All clips are sorted by Utils.SortHighlightsByInterest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HighlightHeuristicDeadlyparts : HighlightHeuristic
{
    /// <summary>
    /// The minimum drop in relative position, over eight samples, that counts as a fall.
    /// </summary>
    private const float relPosDieEpsilon = 0.02f;

    public (float[],HighlightInstance[]) CalculateHighlights(HighlightTrackedRound[] rounds, int highlightsAmount)
    {

        List<float> list_results = new List<float>();
        List<HighlightInstance> list_highlightInstance = new List<HighlightInstance>();
        if (rounds.Length < highlightsAmount)
            highlightsAmount = rounds.Length; 
        
        
        


        for (int i_round = 0; i_round < rounds.Length; i_round++)
        {
            List<float> list_occurences = new List<float>();
            float maxRelPos = 0f;
            if (rounds[i_round].PlayerPos.Count >= 1)
            {
                // betrachtet die Distanz jeder Spieler zwischen t0 und t0 + relPosDieEpsilon. nim alle die einen starken unterschied aufweisen -> ergibt eine Zahl in Relativer Bahndistanz zum Abrtschwert abgelegt. Von diesen Absturzpunkten wird der am häufigsten genannte hier bestimmt.
                for (int i_player = 0; i_player < rounds[i_round].PlayerPos[0].Length; i_player++)
                {
                    // Each sample is compared with the one eight later. After a drop, scanning
                    // resumes nine samples on, so one fall is counted once. Rounds with eight or
                    // fewer samples record no drops.
                    for (int timestamp = 0; timestamp < rounds[i_round].TimeStamps.Count - 8; timestamp++)
                    {
                        float curPos = rounds[i_round].PlayerPos[timestamp][i_player];
                        float newPos = rounds[i_round].PlayerPos[timestamp + 8][i_player];
                        // Both positions must be non-negative, so negative samples never count as
                        // a fall.
                        if (curPos - newPos >= relPosDieEpsilon && curPos >= 0f && newPos >= 0f)
                        {
                            list_occurences.Add(curPos);
                            timestamp += 8;
                        }
                        // Only samples before the last eight feed maxRelPos.
                        if (curPos >= maxRelPos)
                        {
                            maxRelPos = curPos;
                        }
                    }
                }
                // Bis jetzt: Liste an Positionen generiert, an denen Spieler gestolpert sind (relPos)



                int num_occurences_size = 24;
                var num_num_occurences = new int[num_occurences_size];
                for (int i = 0; i < list_occurences.Count; i++)
                {
                    // Every recorded drop is positive and no larger than maxRelPos, so the ratio
                    // lies in (0, 1]. For example, with maxRelPos 1.2 a drop at 0.55 lands in
                    // bucket 11, and the clamp keeps a ratio of 1 in bucket 23.
                    int res = (int)(list_occurences[i] / maxRelPos * num_occurences_size);
                    res = Mathf.Clamp(res, 0, num_occurences_size - 1);
                    num_num_occurences[res]++;
                }
                float dieSpot = 0f;
                int dieSpotRep = 0;
                // The strict comparison keeps the lowest bucket on ties, and dieSpot is that
                // bucket's lower edge. For example, bucket 11 of 24 with max 1.2 gives 0.55. With
                // no drops, both the spot and the score stay 0.
                for (int i = 0; i < num_num_occurences.Length; i++)
                {
                    if (dieSpotRep < num_num_occurences[i])
                    {
                        dieSpot = (float)i / (float)num_occurences_size * maxRelPos;
                        dieSpotRep = num_num_occurences[i];
                    }
                }

                list_results.Add(dieSpotRep);

                HighlightInstance highlightInstance = new HighlightInstance();




                // goal players
                List<int> goalPlayers = new List<int>();
                for (int i = 0; i < rounds[i_round].PlayerPos[rounds[i_round].PlayerPos.Count - 1].Length; i++)
                {
                    // Players whose last sample lies within 0.3 of maxRelPos count as finishers.
                    if (Mathf.Abs(rounds[i_round].PlayerPos[rounds[i_round].PlayerPos.Count - 1][i] - maxRelPos) <= 0.3f) 
                    {
                        goalPlayers.Add(i);
                    }
                }
                if (goalPlayers.Count == 0)
                {
                    Debug.Log("Players in goal was 0 -> Ranodm player");
                    // The integer overload of Random.Range excludes the upper bound, so any valid
                    // player index can be chosen.
                    goalPlayers.Add(Random.Range(0, rounds[i_round].PlayerPos[rounds[i_round].PlayerPos.Count - 1].Length));
                }
                Debug.Log("Players in goal: " + goalPlayers.Count);
                // get random player.
                System.Random rnd = new System.Random();
                int rand = rnd.Next();
                if (rand < 0)
                    rand = -rand;
                // Picks one finisher uniformly using a newly seeded System.Random.
                rand = rand % goalPlayers.Count;
                int randGoalPlayer = goalPlayers[rand];

                // get timestamp, in which player falls.
                float timestamp_playerFalls = -1f;
                // Scans backwards for the last sample at or behind dieSpot. If none exists, the
                // time stays -1 and the clamp below moves the clip to 0.
                for (int i = rounds[i_round].PlayerPos.Count - 1; i >= 0; i--)
                {
                    if (rounds[i_round].PlayerPos[i][randGoalPlayer] <= dieSpot)
                    {
                        timestamp_playerFalls = rounds[i_round].TimeStamps[i];
                        break;
                    }
                }
                // Get end of round
                float timestamp_End = rounds[i_round].TimeStamps[rounds[i_round].TimeStamps.Count - 1];




                highlightInstance.players = new byte[1] { (byte)randGoalPlayer };
                highlightInstance.round = i_round;
                // The clip starts 10 s before that moment. It is then pulled back to end at the
                // round's last timestamp and clamped at 0. For example, a fall at 95 s in a 100 s
                // round gives 85, shifted to 80.
                highlightInstance.time = timestamp_playerFalls - 10f;
                highlightInstance.length = 20f;
                highlightInstance.type = HighlightType.Deadlyparts;

                if (highlightInstance.time + highlightInstance.length > timestamp_End)
                    highlightInstance.time = timestamp_End - highlightInstance.length;

                if (highlightInstance.time < 0f)
                    highlightInstance.time = 0f;



                list_highlightInstance.Add(highlightInstance);
            }
        }
        var sorted = Utils.SortHighlightsByInterest(list_results, list_highlightInstance);

        var results = sorted.Item1;
        var highlightInstances = sorted.Item2;

        Debug.Log("Requested highlights: " + highlightsAmount);
        Debug.Log("Generated highlights amount: " + highlightInstances.Count);

        return(results.ToArray(), highlightInstances.ToArray());
    }
}
