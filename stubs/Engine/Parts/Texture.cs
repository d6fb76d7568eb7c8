// Plain stand-in for the engine's textures and sprites (UnityEngine.Texture, Texture2D, TextureFormat,
// Sprite), written from the scripts' calls. A Texture2D keeps its pixels in memory; EncodeToPNG and
// LoadImage read and write plain 8-bit PNG files (other image files are not read).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        /// <summary>A placeholder texture of 2x2 pixels.</summary>
        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[newWidth * newHeight];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.white;
            }
        }

        /// <summary>Pixels are stored row by row from the bottom row up, as the engine counts them.</summary>
        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are clamped to the edge in this stub, so GetPixelBilinear
            // clamps too, unlike Unity, which follows the texture's wrap mode (repeat by default).
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx);
            int y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        public Color[] GetPixels(int miplevel)
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            // The mip level is ignored and an array of the wrong length is copied as far as it
            // fits, unlike Unity, which reports an error when the length does not match the
            // level's pixel count.
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void Apply()
        {
        }

        /// <summary>Fills the texture from RGBA32 bytes, bottom row first.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            // Short data fills only the first pixels and the texture's format is ignored, unlike
            // Unity, which throws when the data is too small for the format and size.
            for (int i = 0; i < pixels.Length && i * 4 + 3 < data.Length; i++)
            {
                pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
            }
        }

        /// <summary>An 8-bit RGBA PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int pos = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[pos++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[row * width + x];
                    raw[pos++] = ToByte(c.r);
                    raw[pos++] = ToByte(c.g);
                    raw[pos++] = ToByte(c.b);
                    raw[pos++] = ToByte(c.a);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", ZlibCompress(raw));
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Reads a non-interlaced 8-bit PNG (gray, gray+alpha, RGB or RGBA) and takes its size.
        /// Returns false, leaving the texture as it was, for anything else.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
            {
                return false;
            }

            int pngWidth = 0;
            int pngHeight = 0;
            int colorType = 0;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    pngWidth = (int)ReadBigEndian(data, start);
                    pngHeight = (int)ReadBigEndian(data, start + 4);
                    colorType = data[start + 9];
                    if (data[start + 8] != 8 || data[start + 12] != 0)
                    {
                        return false;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = start + length + 4;
            }

            int channels = colorType == 0 ? 1 : colorType == 4 ? 2 : colorType == 2 ? 3 : colorType == 6 ? 4 : 0;
            if (channels == 0 || pngWidth <= 0 || pngHeight <= 0 || idat.Length < 2)
            {
                return false;
            }

            int stride = pngWidth * channels;
            byte[] raw = new byte[pngHeight * (stride + 1)];
            try
            {
                using (DeflateStream inflate = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = inflate.Read(raw, read, raw.Length - read);
                        if (n <= 0)
                        {
                            return false;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }

            byte[] prev = new byte[stride];
            byte[] line = new byte[stride];
            Resize(pngWidth, pngHeight);
            for (int row = 0; row < pngHeight; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? line[i - channels] : 0;
                    int up = prev[i];
                    int upLeft = i >= channels ? prev[i - channels] : 0;
                    int add = filter == 1 ? left : filter == 2 ? up : filter == 3 ? (left + up) / 2 : filter == 4 ? Paeth(left, up, upLeft) : 0;
                    line[i] = (byte)(line[i] + add);
                }
                for (int x = 0; x < pngWidth; x++)
                {
                    int o = x * channels;
                    float r = line[o] / 255f;
                    float g = channels >= 3 ? line[o + 1] / 255f : r;
                    float b = channels >= 3 ? line[o + 2] / 255f : r;
                    float a = channels == 4 ? line[o + 3] / 255f : channels == 2 ? line[o + 1] / 255f : 1f;
                    pixels[(pngHeight - 1 - row) * pngWidth + x] = new Color(r, g, b, a);
                }
                byte[] swap = prev;
                prev = line;
                line = swap;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Mathf.Clamp01(value) * 255f);
        }

        private static uint ReadBigEndian(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static void WriteBigEndian(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] content)
        {
            byte[] typeAndContent = new byte[4 + content.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, typeAndContent, 0);
            Array.Copy(content, 0, typeAndContent, 4, content.Length);
            byte[] buffer = new byte[4];
            WriteBigEndian(buffer, 0, (uint)content.Length);
            stream.Write(buffer, 0, 4);
            stream.Write(typeAndContent, 0, typeAndContent.Length);
            WriteBigEndian(buffer, 0, Crc32(typeAndContent));
            stream.Write(buffer, 0, 4);
        }

        private static byte[] ZlibCompress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
            uint a = 1;
            uint b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            byte[] adler = new byte[4];
            WriteBigEndian(adler, 0, b << 16 | a);
            output.Write(adler, 0, 4);
            return output.ToArray();
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte value in data)
            {
                crc ^= value;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc ^ 0xFFFFFFFF;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored in this stub, and so is the pixels-per-unit of the
        /// overload below, unlike Unity, which cuts the sprite from that rect and places it by that
        /// pivot and scale.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }
}
