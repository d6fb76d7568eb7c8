/*
 * Maps an Elo-style score to a rank index and computes a new score after a match. Rank thresholds
 * come from a Resources asset loaded on first use through Inst. CalculateNewRank works on scores
 * divided by 100. It counts the player as beating every listed worse opponent and losing to every
 * better one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Ranks", order = 1)]
public class Ranks : ScriptableObject
{
    public Rank[] ranks;

    static Ranks inst;
    public static Ranks Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<Ranks>("Ranks");
            }
            return inst;
        }
    }

    /// <summary>
    /// Scans from the last rank down and returns the highest index whose minElo is at most
    /// eloPoints, or 0 if none is. With minElo [0, 1000, 2000], a score of 1500 gives 1.
    /// </summary>
    public int GetRank(int eloPoints)
    {
        for (int i = ranks.Length-1; i >= 0; i--)
        {
            if (ranks[i].minElo<=eloPoints)
            {
                return i;
            }
        }
        return 0;
    }

    public int CalculateNewRank(int curElo, List<int> elosWorseThanSelf, List<int> elosBetterThanSelf)
    {
        float kFactor = 10f;
        float amountTimes = 0;
        float actualScore= 0;
        for (int i = 0; i < elosWorseThanSelf.Count; i++)
        {
            float expScore = eloExpectedScore(curElo * 0.01f, elosWorseThanSelf[i] * 0.01f);
            actualScore += eloAdjustElo(curElo * 0.01f, kFactor, 1, expScore);
            amountTimes++;
        }
        for (int i = 0; i < elosBetterThanSelf.Count; i++)
        {
            float expScore = eloExpectedScore(curElo * 0.01f, elosBetterThanSelf[i] * 0.01f);
            actualScore += eloAdjustElo(curElo * 0.01f, kFactor, 0, expScore);
            amountTimes++;
        }

        // The result is the average of the per-opponent updated ratings, scaled back up by 100 and
        // truncated. For 1000 against one worse 1000: expected score 0.5, update 10 + 10·(1 − 0.5)
        // = 15, result 1500.
        actualScore /= amountTimes;
        int newElo = (int)(actualScore*100);
        if (newElo<1)
        {
            newElo = 1;
        }
        return newElo;
    }

    static float eloExpectedScore(float rA, float rB)
    {
        return 1f / ( 1f + Mathf.Pow(10f, -1f * ((rA - rB) / 400f)));
    }


    static float eloAdjustElo(float oldElo, float kFactor, float actualScore, float expectedScore)
    {
        return oldElo + kFactor * (actualScore - expectedScore);
    }


    /// <summary>
    /// Returns e^(0.0003·x) capped at 2000, and 2000 outright once x reaches 20000.
    /// </summary>
    static float eloFunction(float x)
    {
        if (x>=20000f)
        {
            return 2000f;
        }

        return Mathf.Min(Mathf.Exp(0.0003f * x), 2000f);
    }
}


[System.Serializable]
public class Rank
{
    public int minElo;
    public GameObject rankIconPrefab;
    public GameObject rankBrokenPrefab;
}
