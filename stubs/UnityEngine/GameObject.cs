// Stand-in for UnityEngine.GameObject (Unity engine): name, tag, layer, active state, components and the Transform tree; Find over the live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool isPrefabTemplate;

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name;
            // Every object here gets a RectTransform, while Unity gives a new GameObject a plain
            // Transform unless a UI component needs a RectTransform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerHost.s_GameObjects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsLive()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.isPrefabTemplate)
                {
                    return false;
                }
            }
            return activeInHierarchy;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Refresh();
        }

        public bool CompareTag(string tag)
        {
            // Any string is simply compared here, whereas Unity logs an error for a tag that is
            // not defined in the project.
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                PlayerHost.s_Behaviours.Add(b);
                if (IsLive())
                {
                    b.DoAwake();
                    if (IsLive())
                    {
                        b.DoEnable();
                    }
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    T c = go.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                {
                    T c = t.m_GameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in PlayerHost.s_GameObjects)
            {
                if (go.m_Name == path[path.Length - 1] && go.IsLive() && go.MatchesPath(path))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerHost.s_GameObjects)
            {
                if (go.tag == tag && go.IsLive())
                {
                    return go;
                }
            }
            return null;
        }

        bool MatchesPath(string[] path)
        {
            Transform t = m_Transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (path[i].Length == 0 && i == 0)
                {
                    return t == null;
                }
                if (t == null || t.m_GameObject.m_Name != path[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return true;
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(m_Transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
            {
                AddSubtree(child, list);
            }
        }

        internal void Refresh()
        {
            foreach (GameObject go in Subtree())
            {
                if (go.m_Destroyed)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.m_Destroyed)
                    {
                        continue;
                    }
                    if (go.IsLive())
                    {
                        b.DoAwake();
                        if (go.IsLive())
                        {
                            b.DoEnable();
                        }
                    }
                    else
                    {
                        b.DoDisable();
                        PlayerHost.StopCoroutines(b);
                    }
                }
            }
        }

        internal void DestroyTree()
        {
            List<GameObject> tree = Subtree();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        b.DoDisable();
                    }
                    PlayerHost.StopCoroutines(c);
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Awoken)
                    {
                        b.m_Awoken = false;
                        b.Send("OnDestroy");
                    }
                }
            }
            if (m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
        }
    }
}
