// Stand-in for Unity's Coroutine (UnityEngine core module): a running iterator and what it waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        // Nested IEnumerators run on top of the routine that yielded them.
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        // Whether the thing it last yielded lets it go on this frame.
        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= m_YieldFrame)
                {
                    return false;
                }
                if (m_Wait is WaitForSeconds)
                {
                    return Time.time >= m_ResumeTime;
                }
                if (m_Wait is Coroutine other)
                {
                    return other.m_Done;
                }
                if (m_Wait is AsyncOperation op)
                {
                    return op.isDone;
                }
                // Any other yielded value, WaitForEndOfFrame included, lets the routine go on in
                // the next frame's coroutine pass, while Unity resumes WaitForEndOfFrame at the
                // end of the same frame.
                return true;
            }
        }

        // Steps the top iterator until something makes it wait or it ends.
        internal void Advance()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Engine.ReportException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    m_ResumeTime = Time.time + w.m_Seconds;
                }
                return;
            }
        }
    }
}
