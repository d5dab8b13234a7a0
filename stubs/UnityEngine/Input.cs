// Stand-in for the engine's Input (UnityEngine): mouse, one touch and keys, set by the host between frames; the touch is also the mouse (position and button 0), as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static Vector3 s_Mouse;
        static readonly bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        static readonly List<KeyValuePair<int, bool>> s_MouseEvents = new List<KeyValuePair<int, bool>>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();
        static bool s_HasPendingTouch, s_HasTouch;
        static Touch s_PendingTouch, s_Touch;

        internal static void Reset()
        {
            s_Mouse = Vector3.zero; s_MouseEvents.Clear(); s_PendingKeys.Clear(); s_Keys.Clear();
            for (int i = 0; i < 3; i++) s_Held[i] = s_Down[i] = s_Up[i] = false;
            s_HasPendingTouch = s_HasTouch = false;
        }
        internal static void SetMouse(Vector3 p) => s_Mouse = p;
        internal static void SetButton(int b, bool down) { if (b >= 0 && b < 3) s_MouseEvents.Add(new KeyValuePair<int, bool>(b, down)); }
        internal static void PressKey(KeyCode k) => s_PendingKeys.Add(k);
        internal static void SetTouch(TouchPhase phase, Vector2 pos)
        {
            var prev = s_HasPendingTouch ? s_PendingTouch.position : s_HasTouch ? s_Touch.position : pos;
            s_PendingTouch = new Touch { fingerId = 0, phase = phase, position = pos, rawPosition = pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos - prev, tapCount = 1, deltaTime = 1f / 60f };
            s_HasPendingTouch = true;
            s_Mouse = pos;
            if (phase == TouchPhase.Began) SetButton(0, true);
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) SetButton(0, false);
        }

        internal static void BeginFrame()
        {
            for (int b = 0; b < 3; b++)
                for (int i = 0; i < s_MouseEvents.Count; i++)
                    if (s_MouseEvents[i].Key == b)
                    {
                        bool d = s_MouseEvents[i].Value; s_MouseEvents.RemoveAt(i);
                        if (d != s_Held[b]) { s_Held[b] = d; if (d) s_Down[b] = true; else s_Up[b] = true; }
                        break;
                    }
            s_Keys.UnionWith(s_PendingKeys); s_PendingKeys.Clear();
            if (s_HasPendingTouch) { s_Touch = s_PendingTouch; s_HasTouch = true; s_HasPendingTouch = false; }
        }
        internal static void EndFrame()
        {
            for (int b = 0; b < 3; b++) s_Down[b] = s_Up[b] = false;
            s_Keys.Clear();
            if (s_HasTouch)
            {
                if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled) s_HasTouch = false;
                else { s_Touch.phase = TouchPhase.Stationary; s_Touch.deltaPosition = Vector2.zero; }
            }
        }

        public static Vector3 mousePosition => s_Mouse;
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_Held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_Down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_Up[button];
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
        /// <summary>
        /// A key counts as held only in the frame it was pressed, so this matches GetKeyDown; in
        /// Unity GetKey stays true for every frame the key is held down.
        /// </summary>
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        /// <summary>
        /// Always false here, as key releases are never tracked; Unity returns true in the frame a
        /// key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool anyKey => s_Keys.Count > 0 || s_Held[0] || s_Held[1] || s_Held[2];
        public static bool anyKeyDown => s_Keys.Count > 0 || s_Down[0] || s_Down[1] || s_Down[2];
        /// <summary>
        /// Ignores the axis name and returns 0; Unity reads the configured axis and throws for a
        /// name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static Vector3 acceleration => Vector3.zero;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; }
        public static bool touchSupported => true;
        public static int touchCount => s_HasTouch ? 1 : 0;
        public static Touch[] touches => s_HasTouch ? new[] { s_Touch } : new Touch[0];
        public static Touch GetTouch(int index)
        {
            if (!s_HasTouch || index != 0) throw new System.ArgumentException("Index out of bounds.");
            return s_Touch;
        }
    }
}
