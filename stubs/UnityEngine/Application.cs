// Stand-in for Unity's Application (UnityEngine core module).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        // UNITY_PERSISTENT_DATA_PATH if set, else <current directory>/persistent; read each time, folder created.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Each URL OpenURL was asked to open, in call order.
        internal static List<string> OpenedURLs = new List<string>();

        static Application()
        {
            Engine.Resetting += OpenedURLs.Clear;
        }

        public static bool isPlaying { get { return true; } }

        // The bundle identifier (the Player Settings value); a placeholder one here.
        public static string identifier { get; internal set; } = "com.example.game";

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
