/*
 * Holds the horn sound list, loaded lazily from a Resources asset named Horns and cached
 * statically.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Horns", order = 1)]
public class Horns : ScriptableObject
{
    public HornSound[] horns;
    
    public int activeHornsAmount;
    
    private static Horns inst;
    public static Horns Inst{
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<Horns>("Horns");
                int activeCount = 0;
                for (int i = 0; i < inst.horns.Length; i++)
                {
                    inst.horns[i].copyrightDeactivated = false;
                    if (!inst.horns[i].copyrightDeactivated)
                    {
                        activeCount++;
                    }
                }

                inst.activeHornsAmount = activeCount;
            }
        
            return inst;
        }
    }
}
