// Stand-in for Unity's Debug (UnityEngine core module): logs to the console, errors to stderr.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        /// <summary>
        /// The context is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine("Error: " + message + (ReferenceEquals(context, null) ? "" : " (" + context.name + ")"));
        }
    }
}
