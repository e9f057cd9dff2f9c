// Stand-in for Unity's FrameData (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public struct FrameData
    {
    }
}
