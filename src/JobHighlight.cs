/*
 * Runs on a ThreadedJob worker and picks three highlights from the tracked rounds. It takes two
 * highlights from the deadly-parts heuristic and one from the lowlight heuristic, puts them in
 * random order and publishes them in highlightInstances. With fewer than three tracked rounds,
 * nothing runs and the previous array stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JobHighlight : ThreadedJob
{
    public List<HighlightTrackedRound> trackedRounds = new List<HighlightTrackedRound>();

    public HighlightInstance[] highlightInstances = new HighlightInstance[0];

    protected override void ThreadFunction()
    {
        if (trackedRounds.Count >= 3)
        {

            // Requires tracked rounds to reach CurrentRound - 1. For example, in round 5 at least
            // 4 must be tracked, otherwise highlights are cleared.
            if (trackedRounds.Count >= ServerInfo.CurrentRound - 1)
            {
                System.Random rand = new System.Random();

                List<HighlightInstance> highlightInstancesSorted = new List<HighlightInstance>();

                HighlightHeuristicDeadlyparts deadlyParts = new HighlightHeuristicDeadlyparts();
                // Indices 1 and 0 are read below, so this result must hold at least two entries,
                // and the lowlight result at least one.
                HighlightInstance[] deadlyPartsHighlights = deadlyParts.CalculateHighlights(trackedRounds.ToArray(), 2).Item2;

                HighlightHeuristicLowlight lowLight = new HighlightHeuristicLowlight();
                HighlightInstance[] lowlightHighlights = lowLight.CalculateHighlights(trackedRounds.ToArray(), 1).Item2;

                highlightInstancesSorted.Add(deadlyPartsHighlights[1]);
                highlightInstancesSorted.Add(deadlyPartsHighlights[0]);
                highlightInstancesSorted.Add(lowlightHighlights[0]);


                // The comparator returns a random sign, so the three entries end in an
                // unpredictable order.
                highlightInstancesSorted.Sort((el0, el1) => { return rand.Next() % 2 == 0 ? -1 : 1; });

                Debug.Log("Job computed highlights");

                this.highlightInstances = highlightInstancesSorted.ToArray();
            }
            else
            {
                Debug.Log("Didn't calculate highlights cause not enough rounds in");
                highlightInstances = new HighlightInstance[0];
            }
        }
    }
}
