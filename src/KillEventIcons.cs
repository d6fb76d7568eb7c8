/*
 * Maps each kill event type to a sprite. The inspector list of type and icon pairs is loaded from
 * Resources, and the first Inst access turns it into a dictionary that GetIcon then reads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "KillEventIcons", menuName = "ScriptableObjects/KillEventIcons", order = 1)]
public class KillEventIcons : ScriptableObject
{
    public KillEventIconsDict[] icons;

    Dictionary<KillEventType, Sprite> iconsDict;

    private static KillEventIcons inst;
    public static KillEventIcons Inst
    {
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<KillEventIcons>("KillEventIcons");
                // The dictionary is built only here, so GetIcon works only on the instance
                // obtained through Inst.
                inst.iconsDict = new Dictionary<KillEventType, Sprite>();
                for (int i = 0; i < inst.icons.Length; i++)
                {
                    if (!inst.iconsDict.ContainsKey(inst.icons[i].killEventType))
                    {
                        inst.iconsDict.Add(inst.icons[i].killEventType, inst.icons[i].icon);
                    }
                    else
                    {
                        // A repeated type keeps its first icon; later entries with that type are
                        // logged and ignored.
                        Debug.LogError("Found double key in kill events icons array");
                    }
                }
            }
            return inst;
        }
    }

    public Sprite GetIcon(KillEventType killEventType)
    {
        if (iconsDict.ContainsKey(killEventType))
        {
            return iconsDict[killEventType];
        }
        // Types with no entry in the array yield null.
        return null;
    }
}

[System.Serializable]
public class KillEventIconsDict
{
    public KillEventType killEventType;
    public Sprite icon;
}
