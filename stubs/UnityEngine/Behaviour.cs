// Stand-in for UnityEngine.Behaviour (Unity engine): enabled, and the Unity messages (Awake, OnEnable, ...) found by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (IsNull(m_GameObject) || !m_Awoken || !m_GameObject.IsLive())
                {
                    return;
                }
                if (value)
                {
                    DoEnable();
                }
                else
                {
                    DoDisable();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !IsNull(m_GameObject) && m_GameObject.activeInHierarchy; }
        }

        internal void DoAwake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Send("Awake");
            }
        }

        internal void DoEnable()
        {
            if (m_Enabled && !m_Live && !m_Destroyed)
            {
                m_Live = true;
                Send("OnEnable");
            }
        }

        internal void DoDisable()
        {
            if (m_Live)
            {
                m_Live = false;
                Send("OnDisable");
            }
        }

        internal object Send(string message, params object[] args)
        {
            MethodInfo method = FindMethod(GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message reaches whoever sent it, whereas Unity logs
                // exceptions from its messages and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Methods[type] = methods;
            }
            string key = parameterCount == 0 ? name : name + "/" + parameterCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }
    }
}
