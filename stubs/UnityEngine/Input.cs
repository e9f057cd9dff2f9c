// Stand-in for Unity's Input and KeyCode (UnityEngine input module): only the keys pressed for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public class Input
    {
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static int s_DownFrame = -1;

        static Input()
        {
            Engine.Resetting += ResetState;
        }

        // True during the frame the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return Time.frameCount == s_DownFrame && s_Down.Contains(key);
        }

        // Presses the key for the next frame only, as a device would.
        internal static void PressKey(KeyCode key)
        {
            if (s_DownFrame != Time.frameCount + 1)
            {
                s_Down.Clear();
                s_DownFrame = Time.frameCount + 1;
            }
            s_Down.Add(key);
        }

        private static void ResetState()
        {
            s_Down.Clear();
            s_DownFrame = -1;
        }
    }
}
