// Stand-in for the operation behind an Addressables AsyncOperationHandle: result, status, and the Completed handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal class ResourceOperation
    {
        internal object result;
        internal AsyncOperationStatus status;
        internal bool isDone;
        internal bool released;
        private readonly List<KeyValuePair<Delegate, Action>> m_Completed = new List<KeyValuePair<Delegate, Action>>();

        internal void AddCompleted(Delegate handler, Action call)
        {
            // A handler added after the operation is done runs at once, inside AddCompleted;
            // Addressables instead defers it to a later update.
            if (isDone)
            {
                call();
            }
            else
            {
                m_Completed.Add(new KeyValuePair<Delegate, Action>(handler, call));
            }
        }

        internal void RemoveCompleted(Delegate handler)
        {
            int i = m_Completed.FindIndex(c => c.Key.Equals(handler));
            if (i >= 0)
            {
                m_Completed.RemoveAt(i);
            }
        }

        internal void Complete(object result, AsyncOperationStatus status)
        {
            this.result = result;
            this.status = status;
            isDone = true;
            KeyValuePair<Delegate, Action>[] calls = m_Completed.ToArray();
            m_Completed.Clear();
            foreach (KeyValuePair<Delegate, Action> c in calls)
            {
                c.Value();
            }
        }
    }
}
