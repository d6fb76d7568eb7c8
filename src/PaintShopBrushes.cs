/*
 * Asset listing the paint-shop brush textures, loaded once from the Resources path Paint
 * Shop/PaintShopBrushes and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/PaintShop/PaintShopBrushes", order = 1)]
public class PaintShopBrushes : ScriptableObject
{
    public PaintBrush[] brushes;

    private static PaintShopBrushes inst;
    public static PaintShopBrushes Inst
    {
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<PaintShopBrushes>("Paint Shop/PaintShopBrushes");
            }
            return inst;
        }
    }

}


/// <summary>
/// Wraps one texture so the brushes form a serializable array.
/// </summary>
[System.Serializable]
public class PaintBrush
{
    public Texture brushTexture;
}
