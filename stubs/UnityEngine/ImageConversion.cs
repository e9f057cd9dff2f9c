// Stand-in for Unity's ImageConversion (UnityEngine image conversion module): writes a real 8-bit PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly uint[] s_CrcTable = BuildCrcTable();

        // RGB24 textures give an RGB PNG, others RGBA; PNG rows run top down, the texture's bottom up.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            // Nothing here checks that the texture is readable, whereas Unity's EncodeToPNG fails
            // on a texture without read access; single-channel formats such as R8 also come out as
            // RGBA here but as grayscale in Unity.
            bool alpha = tex.m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            int width = tex.m_Width;
            int height = tex.m_Height;

            byte[] raw = new byte[height * (1 + width * channels)];
            int i = 0;
            for (int row = 0; row < height; row++)
            {
                raw[i++] = 0; // filter: none
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color c = tex.m_Pixels[y * width + x];
                    raw[i++] = ToByte(c.r);
                    raw[i++] = ToByte(c.g);
                    raw[i++] = ToByte(c.b);
                    if (alpha)
                    {
                        raw[i++] = ToByte(c.a);
                    }
                }
            }

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }

            byte[] header = new byte[13];
            WriteUInt32(header, 0, (uint)width);
            WriteUInt32(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = (byte)(alpha ? 6 : 2); // colour type: RGBA or RGB
            header[10] = 0; // compression
            header[11] = 0; // filter method
            header[12] = 0; // no interlace

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeAndData = new byte[4 + data.Length];
            for (int k = 0; k < 4; k++)
            {
                typeAndData[k] = (byte)type[k];
            }
            Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);

            byte[] number = new byte[4];
            WriteUInt32(number, 0, (uint)data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteUInt32(number, 0, Crc32(typeAndData));
            stream.Write(number, 0, 4);
        }

        private static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
