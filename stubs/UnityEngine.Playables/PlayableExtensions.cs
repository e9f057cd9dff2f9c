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
            playable.node.time = value;
        }

        internal static double GetDuration<U>(this U playable) where U : struct, IPlayable
        {
            return playable.node.duration;
        }

        internal static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.node.duration = value;
        }

        internal static int GetInputCount<U>(this U playable) where U : struct, IPlayable
        {
            return playable.node.inputs.Count;
        }

        internal static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            return playable.node.inputs[inputIndex];
        }

        internal static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            return playable.node.weights[inputIndex];
        }

        internal static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            playable.node.weights[inputIndex] = weight;
        }
    }
}
