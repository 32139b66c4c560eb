// Stand-in for UnityEngine.Input and KeyCode: pointer, mouse buttons and keys set by the start or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], wasHeld = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetMouseButton(int button, bool isHeld) => held[button] = isHeld;
        public static void PressKey(KeyCode key) => queued.Add(key);

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        /// <summary>
        /// True only during the one frame after PressKey was called, between BeginFrame and
        /// EndFrame; Unity reads the real keyboard instead, and this stub keeps no held or released
        /// state for keys.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                down[i] = held[i] && !wasHeld[i];
                up[i] = !held[i] && wasHeld[i];
                wasHeld[i] = held[i];
            }
            pressed.UnionWith(queued);
            queued.Clear();
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < held.Length; i++)
                down[i] = up[i] = false;
            pressed.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < held.Length; i++)
                held[i] = wasHeld[i] = false;
            queued.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
