/*
 * Holds a list of decal materials. They are loaded on first access of Inst from a Resources asset
 * named Decals and then cached statically.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Decals", order = 1)]
public class Decals : ScriptableObject
{
    public Material[] decals;
    
    private static Decals inst;
    public static Decals Inst { get
    {
        if (inst == null)
        {
            inst = Resources.Load<Decals>("Decals");
        }
        
        return inst;
    }}
}
