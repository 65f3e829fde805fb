// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle (Addressables): a handle whose type is not known.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// A handle with no operation gives a null Result and a Status of None, and a released handle
    /// still reads its result; Addressables throws in both cases.
    /// </summary>
    public struct AsyncOperationHandle
    {
        internal ResourceOperation m_Op;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_Op = op;
        }

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                AsyncOperationHandle self = this;
                m_Op.AddCompleted(value, () => value(self));
            }
            remove { m_Op.RemoveCompleted(value); }
        }

        public bool IsDone
        {
            get { return m_Op != null && m_Op.isDone; }
        }

        public object Result
        {
            get { return m_Op != null ? m_Op.result : null; }
        }

        public AsyncOperationStatus Status
        {
            get { return m_Op != null ? m_Op.status : AsyncOperationStatus.None; }
        }

        public bool IsValid()
        {
            return m_Op != null && !m_Op.released;
        }
    }
}
