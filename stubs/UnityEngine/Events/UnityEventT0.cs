// Stand-in for UnityEngine.Events.UnityEvent<T0> (Unity engine): listeners of one argument, called in the order added.
namespace UnityEngine.Events
{
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
