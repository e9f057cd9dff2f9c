// Stand-in for Unity's Texture2D (UnityEngine core module): pixels kept in memory, no GPU upload.
using System;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        internal TextureFormat m_Format = TextureFormat.RGBA32;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Allocate(width, height);
        }

        // Coordinates outside the texture repeat (the default wrap mode).
        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[Index(x, y)] = color;
        }

        // A format without alpha reads as opaque.
        public Color GetPixel(int x, int y)
        {
            Color color = m_Pixels[Index(x, y)];
            if (m_Format == TextureFormat.RGB24)
            {
                color.a = 1f;
            }
            return color;
        }

        // Uploading to the GPU has nothing to do here: the pixel array is the only copy.
        public void Apply()
        {
        }

        // Copies the source rectangle of the active render texture to (destX, destY); with no active
        // render texture (the screen) there is nothing rendered to read.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
            {
                return;
            }
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = Math.Min((int)source.width, Math.Min(from.m_Width - sx, m_Width - destX));
            int h = Math.Min((int)source.height, Math.Min(from.m_Height - sy, m_Height - destY));
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    SetPixel(destX + x, destY + y, from.m_Pixels[(sy + y) * from.m_Width + sx + x]);
                }
            }
        }

        private int Index(int x, int y)
        {
            x %= m_Width;
            y %= m_Height;
            if (x < 0)
            {
                x += m_Width;
            }
            if (y < 0)
            {
                y += m_Height;
            }
            return y * m_Width + x;
        }
    }
}
