// Stand-in for Unity's IPlayableBehaviour (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);

        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
}
