// Stand-in for Unity's PlayState (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }
}
