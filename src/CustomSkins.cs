using System;
using UnityEngine;

//Class which can write and load a custom skin png file
public class CustomSkins
{
    /// <summary>
    /// Stores a custom skin in a png file
    /// </summary>
    /// <param name="index">the custom skin index</param>
    /// <param name="trailColor"></param>
    /// <param name="normalIndex"></param>
    /// <param name="skin"></param>
    public static void StoreSkin(int index, Color trailColor, int normalIndex, Texture2D skin)
    {
        byte[] pngBytes = skin.EncodeToPNG();

        // Meta format is "index|normalIndex|r|g|b" with channels as 0..255 ints.
        string metaString = index.ToString() + "|" + normalIndex.ToString();
        // Multiplying by 255.9 and truncating maps 1.0 to 255 and keeps 0.5 at 127 rather than
        // rounding values just under 1 down.
        metaString += "|" + (int)(trailColor.r * 255.9f);
        metaString += "|" + (int)(trailColor.g * 255.9f);
        metaString += "|" + (int)(trailColor.b * 255.9f);

        // Paths are relative to the working directory and the "data" folder must already exist, or
        // WriteAllBytes throws.
        System.IO.File.WriteAllBytes("./data/customSkin" + index + ".png", pngBytes);
        System.IO.File.WriteAllText("./data/customSkin" + index + ".meta", metaString);
        Debug.Log("Stored custom skin data");
    }
    /// <summary>
    /// Loads a custom .png skin given a index
    /// </summary>
    /// <param name="index">the index it should be</param>
    /// <returns>normal index, trailColor, png texture</returns>
    public static (int, Color, Texture2D) LoadSkin(int index)
    {
        string filePath = "./data/customSkin" + index + ".png";
        if (System.IO.File.Exists(filePath))
        {
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the PNG's
            // dimensions.
            Texture2D pngImage = new Texture2D(2, 2);
            pngImage.LoadImage(System.IO.File.ReadAllBytes(filePath));
            // The meta file is read unchecked; if only the PNG exists this throws, and fewer than
            // five parts throw on indexing.
            string v = System.IO.File.ReadAllText("./data/customSkin" + index + ".meta");
            int r = Convert.ToInt32(v.Split('|')[2]);
            int g = Convert.ToInt32(v.Split('|')[3]);
            int b = Convert.ToInt32(v.Split('|')[4]);
            Color color = new Color(r / 255f, g / 255f, b / 255f);
            return (Convert.ToInt32(v.Split('|')[1]), color, pngImage);
        }
        else
        {
            // -1 as normal index means flat, matching PaintShopCanvas's "no normal map" value.
            return (-1, Color.white, null);
        }
    }
    /// <summary>
    /// Load a player's skin
    /// </summary>
    /// <param name="player"></param>
    /// <returns>normal index, trail color, png texture</returns>
    public static (int, Color, Texture2D) LoadSkin(PlayerInfo player)
    {
        if (player.customSkinPngBytes != null)
        {
            Texture2D pngImage = new Texture2D(2, 2);
            pngImage.LoadImage(player.customSkinPngBytes);
            string v = player.customSkinMeta;
            // A null or malformed meta still returns the texture with flat normals and a white
            // trail instead of throwing.
            string[] parts = v != null ? v.Split('|') : new string[0];
            int normalIndex;
            int r, g, b;
            if (parts.Length >= 5
                && int.TryParse(parts[1], out normalIndex)
                && int.TryParse(parts[2], out r)
                && int.TryParse(parts[3], out g)
                && int.TryParse(parts[4], out b))
            {
                Color color = new Color(r / 255f, g / 255f, b / 255f);
                return (normalIndex, color, pngImage);
            }
            return (-1, Color.white, pngImage);
        }
        else
        {
            return (-1, Color.white, null);
        }
    }
    /// <summary>
    /// Loads a custom skin and returns material
    /// </summary>
    /// <param name="index">index of material (custom skin)</param>
    /// <returns></returns>
    public static Material CustomSkin(int index)
    {
        Material customSkinDefaultMat = Resources.Load<Material>("CustomSkinDefault");
        var loadRes = LoadSkin(index);
        int normalIndex = loadRes.Item1;
        Texture2D skin = loadRes.Item3;
        Material newMat = new Material(customSkinDefaultMat);
        // Only the lower bound is checked here, so a stored index past the normals array throws.
        if (normalIndex >= 0)
        {
            newMat.EnableKeyword("_NORMALMAP");
            newMat.SetTexture("_BumpMap", PaintShopNormals.Inst.normals[normalIndex]);
        }
        newMat.mainTexture = skin;
        newMat.color = Color.white;

        return newMat;
    }
    /// <summary>
    /// Loads a custom skin (from a player) and returns material
    /// </summary>
    /// <param name="player">a player</param>
    /// <returns></returns>
    public static Material CustomSkin(PlayerInfo player)
    {
        Material customSkinDefaultMat = Resources.Load<Material>("CustomSkinDefault");
        var loadRes = LoadSkin(player);
        int normalIndex = loadRes.Item1;
        Texture2D skin = loadRes.Item3;
        // Returns null when the player has no skin bytes, so callers must handle a missing
        // material.
        if (skin == null)
        {
            return null;
        }
        Material newMat = new Material(customSkinDefaultMat);
        if (normalIndex >= 0 && normalIndex < PaintShopNormals.Inst.normals.Length)
        {
            newMat.EnableKeyword("_NORMALMAP");
            newMat.SetTexture("_BumpMap", PaintShopNormals.Inst.normals[normalIndex]);
        }
        newMat.mainTexture = skin;
        newMat.color = Color.white;

        return newMat;
    }
}
