// Stand-in for Unity's UnityEngine.Input and KeyCode: no device is read; the start presses keys for
// one frame and sets the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>True during the frame in which the start pressed the key.</summary>
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        /// <summary>In screen coordinates (the same as world coordinates here).</summary>
        // Start/tests only: not Unity API: the setter.
        public static Vector3 mousePosition { get; set; }

        // Start/tests only: not Unity API. The key is down (GetKey and GetKeyDown) during the next Step only.
        public static void PressKey(KeyCode key) { pending.Add(key); }

        internal static void BeginFrame()
        {
            pressed.Clear();
            pressed.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame() { pressed.Clear(); }

        internal static void Clear()
        {
            pending.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
