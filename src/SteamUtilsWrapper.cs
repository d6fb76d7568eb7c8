/*
 * Converts a Steam image handle into an uncompressed RGBA32 Texture2D. It returns null if Steam
 * reports no valid size or cannot copy the pixels.
 */
using UnityEngine;
using Steamworks;


public class SteamUtilsWrapper
{
    public static Texture2D GetSteamImageAsTexture2D(int iImage) 
    {
        Texture2D ret = null;
        uint ImageWidth;
        uint ImageHeight;
        bool bIsValid = SteamUtils.GetImageSize(iImage, out ImageWidth, out ImageHeight);

        if (bIsValid) 
        {
            // Four bytes per pixel, so a 64x64 image needs 16384 bytes.
            byte[] Image = new byte[(int)(ImageWidth * ImageHeight * 4)];

            bIsValid = SteamUtils.GetImageRGBA(iImage, Image, (int)(ImageWidth * ImageHeight * 4));
            if (bIsValid) 
            {
                // The texture has no mipmaps and is marked linear; Apply uploads the loaded bytes
                // to the GPU.
                ret = new Texture2D((int)ImageWidth, (int)ImageHeight, TextureFormat.RGBA32, false, true);
                ret.LoadRawTextureData(Image);
                ret.Apply();
            }
        }

        return ret;
    }
}
