// Stand-in for Unity's PlayableExtensions (Playables API, UnityEngine.Playables).
namespace UnityEngine.Playables
{
    public static class PlayableExtensions
    {
        public static double GetTime<U>(this U playable) where U : struct, IPlayable
        {
            return playable.node.time;
        }

        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable
        {
            return playable.node.speed;
        }

        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.node.speed = value;
        }

        // Hooks (tests playing Timeline's part, PlayableDirector).
        internal static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
        {
            // Only internal code can set the time here, whereas Unity's PlayableExtensions.SetTime
            // is public.
            playable.node.time = value;
        }
    }
}
