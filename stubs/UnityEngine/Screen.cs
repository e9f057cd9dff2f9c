// Stand-in for Unity's Screen (UnityEngine core module): a fixed portrait phone screen.
using System;

namespace UnityEngine
{
    public sealed class Screen
    {
        /// <summary>
        /// The size is fixed, unlike Unity, which reports the real display; a reset restores it.
        /// </summary>
        private const int DefaultWidth = 1080;
        private const int DefaultHeight = 1920;

        private static int s_Width = DefaultWidth;
        private static int s_Height = DefaultHeight;

        static Screen()
        {
            Engine.Resetting += ResetState;
        }

        public static int width
        {
            get { return s_Width; }
            internal set { s_Width = value; }
        }

        public static int height
        {
            get { return s_Height; }
            internal set { s_Height = value; }
        }

        private static void ResetState()
        {
            s_Width = DefaultWidth;
            s_Height = DefaultHeight;
        }
    }
}
