// Stand-in for the Unity player loop (Unity engine): the host's side used by the example and the tests: frames, scenes, registered assets, input, paths, prefab helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerHost
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public double dueTime;
        }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Action> s_NextFrame = new List<Action>();
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_ActiveScene = "";

        static string s_PersistentDataPath;
        static string s_DataPath;
        static string s_ContentRoot;
        static bool s_ContentRootSearched;

        public static List<string> openedUrls = new List<string>();
        public static string clipboard = "";
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    // The folder sits under the system temp folder, while Unity's
                    // persistentDataPath is a per-company, per-product user data folder.
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "CatFishing", "persistent");
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    // This folder is also under temp, whereas Unity's dataPath points at the
                    // project's Assets folder or the player's data folder.
                    s_DataPath = Path.Combine(Path.GetTempPath(), "CatFishing", "data");
                }
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set { s_DataPath = value; }
        }

        public static string contentRoot
        {
            get
            {
                if (s_ContentRoot == null && !s_ContentRootSearched)
                {
                    s_ContentRootSearched = true;
                    for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    {
                        if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                        {
                            s_ContentRoot = Path.Combine(dir.FullName, "src");
                            break;
                        }
                    }
                }
                return s_ContentRoot;
            }
            set { s_ContentRoot = value; }
        }

        public static void Step(float deltaTime = 1f / 60f, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                StepFrame(deltaTime);
            }
        }

        public static void Run(float seconds, float deltaTime = 0.1f)
        {
            Step(deltaTime, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
        }

        static void StepFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.deltaTime;
            Time.s_UnscaledTime += deltaTime;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);

            Action[] actions = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action action in actions)
            {
                action();
            }

            Behaviour[] behaviours = s_Behaviours.ToArray();
            foreach (Behaviour b in behaviours)
            {
                if (b.m_Live && !b.m_Started)
                {
                    b.m_Started = true;
                    IEnumerator routine = b.Send("Start") as IEnumerator;
                    if (routine != null && b is MonoBehaviour)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate is sent exactly once per stepped frame, using the frame's deltaTime.
            // Unity runs it zero or more times per frame on the fixed timestep, with
            // fixedDeltaTime.
            SendToStarted(behaviours, "FixedUpdate");
            SendToStarted(behaviours, "Update");

            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.IsDue())
                {
                    c.Advance();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (PendingInvoke invoke in s_Invokes.ToArray())
            {
                if (Time.s_Time + 1e-6 >= invoke.dueTime && s_Invokes.Remove(invoke) && !Object.IsNull(invoke.owner))
                {
                    invoke.owner.Send(invoke.methodName);
                }
            }

            SendToStarted(behaviours, "LateUpdate");

            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    Object.DestroyNow(o);
                }
            }
            Input.EndFrame();
        }

        static void SendToStarted(Behaviour[] behaviours, string message)
        {
            foreach (Behaviour b in behaviours)
            {
                if (b.m_Live && b.m_Started)
                {
                    b.Send(message);
                }
            }
        }

        internal static void NextFrame(Action action)
        {
            s_NextFrame.Add(action);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner)
                {
                    c.m_Done = true;
                }
            }
        }

        public static void Register(string address, Object asset)
        {
            GameObject go = asset as GameObject;
            if ((object)go == null && asset is Component)
            {
                go = ((Component)asset).gameObject;
            }
            if ((object)go != null)
            {
                go.isPrefabTemplate = true;
                go.m_DontDestroyOnLoad = go.transform.parent == null;
                go.Refresh();
            }
            s_Registered[address] = asset;
        }

        public static bool TryGetRegistered(string address, out Object asset)
        {
            return s_Registered.TryGetValue(address, out asset);
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        internal static void LoadScene(string name, bool single)
        {
            Action build;
            if (!s_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (single)
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    {
                        go.DestroyTree();
                    }
                }
                s_ActiveScene = name;
            }
            // The scene is built inside this call, while Unity's SceneManager.LoadScene only
            // finishes loading in the next frame.
            build();
        }

        public static void Quit()
        {
            quitRequested = true;
            SendToActive("OnApplicationQuit");
        }

        public static void Focus(bool focus)
        {
            SendToActive("OnApplicationFocus", focus);
        }

        static void SendToActive(string message, params object[] args)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_Awoken && b.gameObject.IsLive())
                {
                    b.Send(message, args);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    try
                    {
                        go.DestroyTree();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("Reset: " + e.Message);
                    }
                }
            }
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_NextFrame.Clear();
            s_Registered.Clear();
            s_Scenes.Clear();
            s_ActiveScene = "";
            openedUrls.Clear();
            clipboard = "";
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
        }

        public static void SetMouse(Vector3 position)
        {
            Input.s_MousePosition = position;
        }

        public static void MouseDown(int button)
        {
            Input.s_MouseHeld[button] = true;
            Input.s_MouseDown[button] = true;
        }

        public static void MouseUp(int button)
        {
            Input.s_MouseHeld[button] = false;
            Input.s_MouseUp[button] = true;
        }

        public static void KeyDown(KeyCode key)
        {
            Input.s_KeysDown.Add(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
        }

        public static T Fill<T>(T component) where T : Component
        {
            Assembly stubs = typeof(Object).Assembly;
            for (Type type = component.GetType(); type != null && type.Assembly != stubs; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    object value = Blank(f.FieldType, f.Name, component.gameObject);
                    if (value != null)
                    {
                        f.SetValue(component, value);
                    }
                }
            }
            return component;
        }

        static object Blank(Type type, string name, GameObject owner)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return Child(owner, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Child(owner, name, type).GetComponent(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            T component = go.AddComponent<T>();
            Fill(component);
            go.SetActive(active);
            return component;
        }

        public static GameObject Child(GameObject parent, string path, params Type[] components)
        {
            Transform t = parent.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            foreach (Type type in components)
            {
                if (t.gameObject.GetComponent(type) == null)
                {
                    t.gameObject.AddComponent(type);
                }
            }
            return t.gameObject;
        }

        public static T Child<T>(GameObject parent, string path) where T : Component
        {
            return Child(parent, path, typeof(T)).GetComponent<T>();
        }
    }
}
