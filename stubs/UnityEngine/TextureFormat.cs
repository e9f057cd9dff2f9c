// Stand-in for Unity's TextureFormat (UnityEngine core module).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }
}
