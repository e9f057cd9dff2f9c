// Stand-in for Unity's UIVertex (UnityEngine UI module).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;

        public static UIVertex simpleVert = new UIVertex { color = Color.white };
    }
}
