// Stand-in for Steamworks.SteamUtils of the Steam client library's C# binding, the image calls
// only. No images (avatars) exist here, so every handle is invalid.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = 0;
            pnHeight = 0;
            return false;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            return false;
        }
    }
}
