// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<TObject> (Addressables): Completed is called at once when already done.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// As with the untyped handle, a missing or released operation is read without throwing, unlike
    /// Addressables. Result gives default when the stored result is not a TObject.
    /// </summary>
    public struct AsyncOperationHandle<TObject>
    {
        internal ResourceOperation m_Op;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_Op = op;
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                AsyncOperationHandle<TObject> self = this;
                m_Op.AddCompleted(value, () => value(self));
            }
            remove { m_Op.RemoveCompleted(value); }
        }

        public bool IsDone
        {
            get { return m_Op != null && m_Op.isDone; }
        }

        public TObject Result
        {
            get { return m_Op != null && m_Op.result is TObject ? (TObject)m_Op.result : default(TObject); }
        }

        public AsyncOperationStatus Status
        {
            get { return m_Op != null ? m_Op.status : AsyncOperationStatus.None; }
        }

        public bool IsValid()
        {
            return m_Op != null && !m_Op.released;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(handle.m_Op);
        }
    }
}
