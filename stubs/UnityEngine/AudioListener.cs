// Stand-in for Unity's AudioListener (UnityEngine audio module): the global volume setting.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        static AudioListener()
        {
            Engine.Resetting += ResetState;
        }

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }

        private static void ResetState()
        {
            s_Volume = 1f;
        }
    }
}
