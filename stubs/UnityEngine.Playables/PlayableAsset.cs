// Stand-in for Unity's PlayableAsset (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
