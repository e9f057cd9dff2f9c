// Stand-in for Unity's UnityEngine.SocialPlatforms.GameCenter namespace (imported by the scripts, nothing used).
namespace UnityEngine.SocialPlatforms.GameCenter
{
    // A namespace only exists for other assemblies when it holds a type.
    internal static class GameCenterPlatform
    {
    }
}
