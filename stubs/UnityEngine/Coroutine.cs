// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine, stepped by PlayerHost each frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal double m_ResumeTime = -1;
        internal Coroutine m_WaitFor;
        internal int m_LastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool IsDue()
        {
            if (m_Done || m_LastFrame == Time.frameCount)
            {
                return false;
            }
            if (m_WaitFor != null && !m_WaitFor.m_Done)
            {
                return false;
            }
            return m_ResumeTime < 0 || Time.s_Time + 1e-6 >= m_ResumeTime;
        }

        void ResumeWaiters()
        {
            foreach (Coroutine c in PlayerHost.s_Coroutines.ToArray())
            {
                if (c.m_WaitFor == this && !c.m_Done)
                {
                    c.Advance();
                }
            }
        }

        internal void Advance()
        {
            m_LastFrame = Time.frameCount;
            m_WaitFor = null;
            m_ResumeTime = -1;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch
                {
                    m_Done = true;
                    // The exception goes on to whoever stepped the routine, whereas Unity logs it
                    // and ends only that coroutine.
                    throw;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                        ResumeWaiters();
                    }
                    continue;
                }
                object current = top.Current;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null)
                {
                    m_ResumeTime = Time.s_Time + wait.m_Seconds;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (!other.m_Done)
                    {
                        m_WaitFor = other;
                        return;
                    }
                    continue;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !ReferenceEquals(nested, top))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                // Any other yielded value resumes on a later frame, while Unity holds
                // WaitForEndOfFrame until the frame's end and WaitForFixedUpdate until the physics
                // step.
                return;
            }
        }
    }
}
