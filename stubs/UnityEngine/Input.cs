// Stand-in for Unity's UnityEngine.Input: keys and touches fed by the host/tests; Down holds for the frame of the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysLastFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysThisFrame = new HashSet<KeyCode>();
        private static Touch[] s_touches = new Touch[0];

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_keys.Add(key);
            }
            else
            {
                s_keys.Remove(key);
            }
        }

        public static void SetTouches(params Touch[] touches) => s_touches = (Touch[])touches.Clone();

        public static bool GetKey(KeyCode key) => s_keysThisFrame.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_keysThisFrame.Contains(key) && !s_keysLastFrame.Contains(key);

        public static int touchCount => s_touches.Length;

        public static Touch GetTouch(int index) => s_touches[index];

        // Called by Engine.Step before the frame's scripts run: takes this frame's snapshot.
        internal static void BeginFrame()
        {
            s_keysLastFrame = s_keysThisFrame;
            s_keysThisFrame = new HashSet<KeyCode>(s_keys);
        }

        internal static void Reset()
        {
            s_keys.Clear();
            s_keysLastFrame = new HashSet<KeyCode>();
            s_keysThisFrame = new HashSet<KeyCode>();
            s_touches = new Touch[0];
        }
    }
}
