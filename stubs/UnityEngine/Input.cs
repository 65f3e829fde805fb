// Stand-in for UnityEngine.Input (Unity engine): mouse and keys as the host set them; Down/Up last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static readonly bool[] s_MouseHeld = new bool[3];
        internal static readonly bool[] s_MouseDown = new bool[3];
        internal static readonly bool[] s_MouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return s_MouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_MouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_MouseUp[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            // This reads the same one-frame set as GetKeyDown, so a held key counts only on its
            // first frame, while Unity's GetKey stays true as long as the key is held.
            return s_KeysDown.Contains(key);
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++)
            {
                s_MouseHeld[i] = false;
            }
            s_MousePosition = Vector3.zero;
        }
    }
}
