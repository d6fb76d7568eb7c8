/*
 * Contract that rates tracked rounds and picks the requested number of highlights.
 */
using UnityEngine;

public interface HighlightHeuristic
{
    (float[] ratings, HighlightInstance[] highlights) CalculateHighlights(
        HighlightTrackedRound[] rounds, int highlightsAmount);
}
