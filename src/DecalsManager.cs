using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the decals of one round's decal set (set 0 is round 1) as they stood at a time of that
/// round, for the highlight replays. A set lists its decals in the order they appeared, each with
/// its round time. No script places decals in the sets yet (the server's create-decal message has
/// no client handler), so the sets stay empty and the replays show none.
/// </summary>
public class DecalsManager : MonoBehaviour
{
    private class PlacedDecal
    {
        public float time;
        public GameObject decal;
    }

    private List<List<PlacedDecal>> decalSets = new List<List<PlacedDecal>>();

    /// <summary>
    /// The set shown now, and how many of its decals (from the first) are shown.
    /// </summary>
    private int shownSet = -1;
    private int shownCount = 0;

    /// <summary>
    /// Hides every decal, then shows those of set that appeared at or before time.
    /// </summary>
    public void SetDecalsExactlyTo(int set, float time)
    {
        for (int i = 0; i < decalSets.Count; i++)
        {
            for (int j = 0; j < decalSets[i].Count; j++)
            {
                decalSets[i][j].decal.SetActive(false);
            }
        }
        shownSet = set;
        shownCount = 0;
        showUpTo(time);
    }

    /// <summary>
    /// Shows the further decals of set up to time, for a replay time that only moves forward;
    /// another set than the one shown is set exactly instead.
    /// </summary>
    public void IncrementlySetTo(int set, float time)
    {
        if (set != shownSet)
        {
            SetDecalsExactlyTo(set, time);
            return;
        }
        showUpTo(time);
    }

    private void showUpTo(float time)
    {
        if (shownSet < 0 || shownSet >= decalSets.Count)
        {
            return;
        }

        List<PlacedDecal> decals = decalSets[shownSet];
        while (shownCount < decals.Count && decals[shownCount].time <= time)
        {
            decals[shownCount].decal.SetActive(true);
            shownCount++;
        }
    }
}
