/*
 * Turns experience points into a 1-based level and into the fraction of the way through that
 * level. It uses ascending thresholds from a Resources asset that init loads on the first call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/PlayerExperience", order = 1)]
public class PlayerExperience : ScriptableObject
{
    public int[] experienceLevels;

    static PlayerExperience inst;
    private static void init()
    {
        if (inst==null)
        {
            inst = Resources.Load<PlayerExperience>("PlayerExperience");
        }
    }

    /// <summary>
    /// The level is one plus the number of thresholds at or below expPoints. With thresholds [100,
    /// 250], 50 points give 1, 100 give 2 and 300 give 3.
    /// </summary>
    public static int GetExpLevel(int expPoints)
    {
        init();
        for (int i=0;i<inst.experienceLevels.Length;i++)
        {
            if (expPoints < inst.experienceLevels[i])
            {
                return i + 1;
            }
        }
        return inst.experienceLevels.Length + 1;
    }

    public static float GetProgress(int expPoints)
    {
        init();
        int currentLvl = GetExpLevel(expPoints);

        int startExp = 0;
        int endExp = 0;

        if (currentLvl > 1)
        {
            startExp = inst.experienceLevels[currentLvl - 2];
        }
        if (currentLvl < inst.experienceLevels.Length + 1)
        {
            endExp = inst.experienceLevels[currentLvl-1];
        } else
        {
            return 1f;
        }
        // With thresholds [100, 250] and 150 points: level 2, start 100, end 250, progress 50/150
        // ≈ 0.33. The top level always reports 1.
        return Mathf.Clamp((float)(expPoints - startExp) / (float)(endExp - startExp),0f,1f);
    }

}
