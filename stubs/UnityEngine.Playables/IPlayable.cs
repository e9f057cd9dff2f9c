// Stand-in for Unity's IPlayable (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public interface IPlayable
    {
        // The node that keeps the playable's state (Unity: its PlayableHandle).
        internal PlayableNode node { get; }
    }
}
