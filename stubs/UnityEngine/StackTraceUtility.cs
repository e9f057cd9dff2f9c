// Stand-in for Unity's StackTraceUtility (UnityEngine core module).
using System.Diagnostics;

namespace UnityEngine
{
    public class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
