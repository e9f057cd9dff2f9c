// Stand-in for Unity's RectOffset (UnityEngine core module).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only left is exposed, while Unity's RectOffset also exposes right, top and bottom.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        [SerializeField]
        private int m_Left;
        [SerializeField]
        private int m_Right;
        [SerializeField]
        private int m_Top;
        [SerializeField]
        private int m_Bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
    }
}
