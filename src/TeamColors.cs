/*
 * Asset holding the team materials, their transparent variants and the team names, loaded once
 * from the Resources asset TeamColors and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/TeamColors", order = 1)]
public class TeamColors : ScriptableObject
{
    public Material[] teamMaterials;
    public Material[] teamMaterialsTranparent;
    public string[] teamNames;


    private static TeamColors inst;
    public static TeamColors Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<TeamColors>("TeamColors");
            }
            return inst;
        }
    }

}
