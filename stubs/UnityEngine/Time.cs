// Stand-in for Unity's Time (UnityEngine core module); the player loop (Engine.Frame) advances it.
namespace UnityEngine
{
    public class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }

        internal static void ResetState()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            // Unlike Unity, there is no time scale and no wall clock: every clock here moves by
            // the frame's dt.
            deltaTime = dt;
            unscaledDeltaTime = dt;
            time += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }
}
