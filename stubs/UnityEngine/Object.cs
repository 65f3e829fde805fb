// Stand-in for UnityEngine.Object (Unity engine): identity, name, Instantiate (tree copy), Destroy at the end of the frame, null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        internal int m_InstanceID;
        internal string m_Name;
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
            m_Name = "";
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = (T)Clone(original, parent);
            Transform t = RootTransform(copy);
            if (worldPositionStays && t != null)
            {
                Transform source = RootTransform(original);
                t.position = source.position;
                t.rotation = source.rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original, null);
            Transform t = RootTransform(copy);
            if (t != null)
            {
                // Position and rotation are set only after Clone has already sent Awake and
                // OnEnable, whereas Unity places the copy before those messages run.
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        static Transform RootTransform(Object o)
        {
            GameObject go = o as GameObject;
            if ((object)go != null)
            {
                return go.transform;
            }
            Component c = o as Component;
            return (object)c != null ? c.transform : null;
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                PlayerHost.s_PendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (!IsNull(go))
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if ((object)source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_InstanceID = ++s_NextInstanceID;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> copies = new List<Component>();
            GameObject root = CloneTree(source, map, copies);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (Component c in copies)
            {
                RemapFields(c, map);
            }
            foreach (Component c in copies)
            {
                c.OnAfterClone();
            }
            if (parent != null)
            {
                root.m_Transform.m_Parent = parent;
                parent.m_Children.Add(root.m_Transform);
            }
            root.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject go = new GameObject(source.m_Name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            go.m_Transform.CopyFrom(source.m_Transform);
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                // MemberwiseClone copies every field, private and non-serialized ones too, while
                // Unity's Instantiate copies only serialized fields and leaves the others at their
                // initial values.
                Component copy = (Component)c.MemberwiseClone();
                copy.m_InstanceID = ++s_NextInstanceID;
                copy.m_GameObject = go;
                Behaviour b = copy as Behaviour;
                if (b != null)
                {
                    b.m_Awoken = false;
                    b.m_Started = false;
                    b.m_Live = false;
                    PlayerHost.s_Behaviours.Add(b);
                }
                go.m_Components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, copies);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped))
                    {
                        f.SetValue(c, remapped);
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array arrayCopy = (Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    listCopy.Add(Remap(item, map));
                }
                return listCopy;
            }
            // Other references, such as plain serializable classes or dictionaries, stay shared
            // between original and copy, whereas Unity gives the clone its own copy of serialized
            // data.
            return value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                go.DestroyTree();
                return;
            }
            Component c = obj as Component;
            if ((object)c != null && !(c is Transform))
            {
                Behaviour b = c as Behaviour;
                if ((object)b != null)
                {
                    b.DoDisable();
                    if (b.m_Awoken)
                    {
                        b.m_Awoken = false;
                        b.Send("OnDestroy");
                    }
                }
                PlayerHost.StopCoroutines(c);
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            // A Transform is left untouched without any message, while Unity logs an error saying
            // a Transform cannot be destroyed.
            if ((object)c == null)
            {
                obj.m_Destroyed = true;
            }
        }
    }
}
