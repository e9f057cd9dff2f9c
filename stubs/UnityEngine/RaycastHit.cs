// Stand-in for Unity's RaycastHit (UnityEngine physics module).
namespace UnityEngine
{
    /// <summary>
    /// Only the collider, point and distance are reported; Unity's hit also gives a surface normal.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public float distance
        {
            get { return m_Distance; }
        }
    }
}
