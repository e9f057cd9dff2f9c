// Stand-in for Unity's coroutine yield types: YieldInstruction, WaitForSeconds, AsyncOperation (UnityEngine core module).
using System;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Done when Complete() is called (scene loads/unloads do it in the next Engine.Frame).
    // A subclass in the stand-in may override CheckDone to poll its own work; coroutines wait on isDone.
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        public bool isDone { get { return CheckDone(); } }

        internal virtual bool CheckDone()
        {
            return m_IsDone;
        }

        internal void Complete()
        {
            m_IsDone = true;
        }
    }
}
