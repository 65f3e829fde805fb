// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): listeners called in the order added.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }
}
