// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity engine), written from the calls src/ makes;
// it answers from the state the host feeds through EngineHost.PressKey/Tap/SetAxis/... (see EngineHost.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }
    }

    public static partial class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();
        internal static readonly HashSet<string> s_ButtonsHeld = new HashSet<string>();
        internal static readonly Dictionary<string, int> s_ButtonDown = new Dictionary<string, int>();
        internal static readonly Dictionary<string, int> s_ButtonUp = new Dictionary<string, int>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Touch[] s_Touches = new Touch[0];
        internal static int s_TouchesFrame = -1;
        internal static Vector3 s_MousePosition;
        internal static Touch[] s_PendingTouchEnd;

        internal static int NextFrame => EngineHost.InFrame ? Time.frameCount : Time.frameCount + 1;

        internal static void ResetState()
        {
            s_Held.Clear(); s_DownFrame.Clear(); s_UpFrame.Clear();
            s_ButtonsHeld.Clear(); s_ButtonDown.Clear(); s_ButtonUp.Clear(); s_Axes.Clear();
            s_Touches = new Touch[0]; s_TouchesFrame = -1; s_PendingTouchEnd = null;
            s_MousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }

        internal static void EndFrame()
        {
            // A tap's touch ends in the frame after it began; the mouse button is released then.
            if (s_PendingTouchEnd != null && s_TouchesFrame == Time.frameCount)
            {
                var ended = s_PendingTouchEnd;
                s_PendingTouchEnd = null;
                for (int i = 0; i < ended.Length; i++) ended[i].phase = TouchPhase.Ended;
                s_Touches = ended;
                s_TouchesFrame = Time.frameCount + 1;
                s_Held.Remove(KeyCode.Mouse0);
                s_UpFrame[KeyCode.Mouse0] = Time.frameCount + 1;
            }
        }

        static bool At(Dictionary<KeyCode, int> d, KeyCode k) => d.TryGetValue(k, out int f) && f == Time.frameCount;
        static bool At(Dictionary<string, int> d, string k) => k != null && d.TryGetValue(k, out int f) && f == Time.frameCount;

        public static bool GetKey(KeyCode key) => s_Held.Contains(key) || At(s_DownFrame, key);
        public static bool GetKeyDown(KeyCode key) => At(s_DownFrame, key);
        public static bool GetKeyUp(KeyCode key) => At(s_UpFrame, key);
        /// <summary>
        /// Key names are parsed as KeyCode enum names, ignoring case and spaces, with a lone digit
        /// read as the matching Alpha key. A name that matches none gives false in this stub,
        /// unlike Unity, which throws an ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);
        static bool TryKey(string name, out KeyCode k)
        {
            k = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
            if (n == "left shift" || n == "leftshift") n = "LeftShift";
            return Enum.TryParse(n, true, out k);
        }

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_MousePosition;

        /// <summary>
        /// A button that was never pressed gives false here, unlike Unity, which throws an
        /// ArgumentException for a button not set up in the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => s_ButtonsHeld.Contains(buttonName) || At(s_ButtonDown, buttonName);
        public static bool GetButtonDown(string buttonName) => At(s_ButtonDown, buttonName);
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName != null && s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static bool anyKeyDown { get { foreach (var f in s_DownFrame.Values) if (f == Time.frameCount) return true; return false; } }

        public static Touch[] touches => s_TouchesFrame == Time.frameCount ? (Touch[])s_Touches.Clone() : new Touch[0];
        public static Touch GetTouch(int index)
        {
            var t = touches;
            if (index < 0 || index >= t.Length) throw new ArgumentException("Index out of bounds.");
            return t[index];
        }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
    }

    public static partial class EngineHost
    {
        public static void PressKey(KeyCode key)
        {
            Input.s_Held.Add(key);
            Input.s_DownFrame[key] = Input.NextFrame;
        }
        public static void ReleaseKey(KeyCode key)
        {
            if (Input.s_Held.Remove(key)) Input.s_UpFrame[key] = Input.NextFrame;
        }
        public static void PressButton(string name)
        {
            Input.s_ButtonsHeld.Add(name);
            Input.s_ButtonDown[name] = Input.NextFrame;
        }
        public static void ReleaseButton(string name)
        {
            if (Input.s_ButtonsHeld.Remove(name)) Input.s_ButtonUp[name] = Input.NextFrame;
        }
        public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
        public static void SetMousePosition(Vector2 position) { Input.s_MousePosition = new Vector3(position.x, position.y, 0f); }
        // A touch and a mouse click at a screen position: down (touch Began) in the next frame, up (touch Ended) in the one after.
        public static void Tap(Vector2 position)
        {
            SetMousePosition(position);
            Input.s_DownFrame[KeyCode.Mouse0] = Input.NextFrame;
            Input.s_Held.Add(KeyCode.Mouse0);
            var t = new Touch { fingerId = 0, position = position, rawPosition = position, phase = TouchPhase.Began, tapCount = 1, deltaTime = FrameStep };
            Input.s_Touches = new[] { t };
            Input.s_TouchesFrame = Input.NextFrame;
            Input.s_PendingTouchEnd = new[] { t };
        }
        // The touches seen by the next frame only.
        public static void SetTouches(params Touch[] touches)
        {
            Input.s_Touches = touches ?? new Touch[0];
            Input.s_TouchesFrame = Input.NextFrame;
            Input.s_PendingTouchEnd = null;
        }
    }
}
