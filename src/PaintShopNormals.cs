/*
 * Asset listing the paint-shop normal textures, loaded once from the Resources path Paint
 * Shop/PaintShopNormals and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/PaintShop/PaintShopNormals", order = 1)]
public class PaintShopNormals : ScriptableObject
{
    /// <summary>
    /// Plain textures, unlike the brushes, which wrap each texture in a PaintBrush.
    /// </summary>
    public Texture[] normals;

    private static PaintShopNormals inst;
    public static PaintShopNormals Inst
    {
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<PaintShopNormals>("Paint Shop/PaintShopNormals");
            }
            return inst;
        }
    }

}
