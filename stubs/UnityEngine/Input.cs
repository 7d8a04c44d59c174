// Stand-in for UnityEngine.Input: the key, mouse button and mouse position state the host sets
// through EngineLoop, taken in at the start of each frame; GetKeyDown/Up and GetMouseButtonDown/Up
// come from the change since the previous frame. There is no scroll wheel, no touches and no named
// buttons here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> now = new HashSet<KeyCode>();
        private static HashSet<KeyCode> before = new HashSet<KeyCode>();
        private static Vector3 mouse;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return Vector2.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return now.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return now.Contains(key) && !before.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return before.Contains(key) && !now.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        // Everything reads as released for the rest of the frame.
        public static void ResetInputAxes()
        {
            now.Clear();
            before.Clear();
        }

        internal static void Set(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
                pressed.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        internal static void Commit()
        {
            HashSet<KeyCode> previous = before;
            before = now;
            now = previous;
            now.Clear();
            now.UnionWith(held);
            now.UnionWith(pressed);
            pressed.Clear();
            mouse = EngineLoop.MousePosition;
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            now.Clear();
            before.Clear();
            mouse = Vector3.zero;
        }
    }
}
