/*
 * Asset holding every skin's color, materials, mesh, trail and hat prefabs, plus shared
 * locked-state materials and a crown hat prefab. It is loaded once from the Resources asset Skins
 * and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skins", order = 1)]
public class Skins : ScriptableObject
{
    /// <summary>
    /// Shared by all skins, not set per skin.
    /// </summary>
    public Material skinLockedMaterial;
    public Material skinLockedMaterialHover;
    public GameObject prefabHatCrown;

    public Skin[] skins;

    private static Skins inst;
    public static Skins Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<Skins>("Skins");
            }
            return inst;
        }
    }
}

[System.Serializable]
public class Skin
{
    public string skinName = "";
    public bool ownedFromBeginning;
    public bool exclusiveSeasonPass;

    public Color skinColor;
    public Material skinMaterial;
    public GameObject skinMeshPrefab;
    public Material skinMaterialHover;
    public GameObject prefabTrail;
    public GameObject prefabHat;
}
