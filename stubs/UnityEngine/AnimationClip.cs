// Stand-in for Unity's Motion and AnimationClip (UnityEngine animation module): assets only named here.
namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
    }
}
