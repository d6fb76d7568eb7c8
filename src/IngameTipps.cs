/*
 * Asset holding the tip strings, loaded once from the Resources asset named IngameTipps and shared
 * through the static Inst accessor.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/IngameTipps", order = 1)]
public class IngameTipps : ScriptableObject
{
    public string[] tipps;

    private static IngameTipps inst;
    public static IngameTipps Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<IngameTipps>("IngameTipps");
            }
            return inst;
        }
    }
}
