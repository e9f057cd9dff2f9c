// Stand-in for Unity's Collider, SphereCollider and BoxCollider (UnityEngine physics module).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Sweeps a sphere of the given radius (0 for a ray) from origin along the unit direction; on a hit
        // gives the travelled distance and the contact point on this collider, in world space. A shape the
        // sweep starts inside is not hit (as in Unity).
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point)
        {
            distance = 0f;
            point = Vector3.zero;
            return false;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point)
        {
            point = Vector3.zero;
            Vector3 scale = transform.lossyScale;
            float worldRadius = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 worldCenter = transform.position;
            if (!Physics.RaySphere(origin - worldCenter, direction, worldRadius + radius, out distance))
            {
                return false;
            }
            Vector3 sweptCenter = origin + direction * distance;
            point = worldCenter + (sweptCenter - worldCenter).normalized * worldRadius;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point)
        {
            point = Vector3.zero;
            Vector3 scale = transform.lossyScale;
            float[] half =
            {
                Math.Abs(m_Size.x * scale.x) * 0.5f,
                Math.Abs(m_Size.y * scale.y) * 0.5f,
                Math.Abs(m_Size.z * scale.z) * 0.5f,
            };
            // The box's own frame without scale, so distances stay world distances.
            Vector3 worldCenter = transform.position;
            Quaternion rotation = transform.rotation;
            Quaternion toLocal = Quaternion.Inverse(rotation);
            Vector3 o = toLocal * (origin - worldCenter);
            Vector3 d = toLocal * direction;
            float[] lo = { o.x, o.y, o.z };
            float[] ld = { d.x, d.y, d.z };
            if (!Physics.RayRoundedBox(lo, ld, half, radius, out distance))
            {
                return false;
            }
            Vector3 swept = o + d * distance;
            Vector3 contact = new Vector3(
                Math.Clamp(swept.x, -half[0], half[0]),
                Math.Clamp(swept.y, -half[1], half[1]),
                Math.Clamp(swept.z, -half[2], half[2]));
            point = worldCenter + rotation * contact;
            return true;
        }
    }
}
