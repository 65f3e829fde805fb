// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke on the stand-in clock.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// As in Unity, StartCoroutine runs the first step at once and returns null for an inactive
    /// object; StopCoroutine here only sets m_Done on the matching entries in
    /// PlayerHost.s_Coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.IsLive())
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            PlayerHost.s_Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in PlayerHost.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.m_Done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            PlayerHost.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            PlayerHost.s_Invokes.Add(new PlayerHost.PendingInvoke { owner = this, methodName = methodName, dueTime = Time.s_Time + time });
        }

        public void CancelInvoke()
        {
            PlayerHost.s_Invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerHost.s_Invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        }
    }
}
