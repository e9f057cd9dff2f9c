// Stand-in for Unity's Texture base class (UnityEngine core module): a size and a pixel array.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        // Row by row from the bottom row up, as Unity's GetPixels orders them.
        internal Color[] m_Pixels = new Color[0];

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }

        internal void Allocate(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }
    }
}
