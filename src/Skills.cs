/*
 * Asset listing the skills, each with a prefab, name and description, loaded once from the
 * Resources asset Skills and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills", order = 1)]
public class Skills : ScriptableObject
{
    public SkillInfo[] skills;


    private static Skills inst;
    public static Skills Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<Skills>("Skills");
            }
            return inst;
        }
    }
}

[System.Serializable]
public class SkillInfo
{
    public GameObject skillPrefab;
    public string skillName;
    public string skillDescription;
}
