// Stand-in for Unity's Camera (UnityEngine core module): a perspective camera looking down its transform's +Z over the Screen; renders nothing but a clear.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Unity's default camera background colour, what a render with nothing drawn leaves.
        private static readonly Color ClearColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // Screen point in pixels (origin bottom left) to a ray from the near plane through it.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            float x = (pos.x / Screen.width * 2f - 1f) * tanHalf * aspect;
            float y = (pos.y / Screen.height * 2f - 1f) * tanHalf;
            Vector3 local = new Vector3(x, y, 1f);
            Quaternion rotation = transform.rotation;
            Vector3 origin = transform.position + rotation * (local * m_NearClipPlane);
            return new Ray(origin, rotation * local);
        }

        // World point to viewport coordinates: x, y in 0..1 across the view, z the depth in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (local.z * tanHalf * aspect) + 1f) * 0.5f;
            float y = (local.y / (local.z * tanHalf) + 1f) * 0.5f;
            return new Vector3(x, y, local.z);
        }

        // Nothing is drawn: the target texture is cleared to the background colour.
        public void Render()
        {
            if (m_TargetTexture != null)
            {
                Array.Fill(m_TargetTexture.m_Pixels, ClearColor);
            }
        }
    }
}
