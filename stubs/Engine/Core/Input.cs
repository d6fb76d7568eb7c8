// Plain stand-in for the engine's UnityEngine.Input and UnityEngine.KeyCode, written from the
// scripts' calls. There is no device: the host sets key, mouse and axis state through StandInHost,
// and each frame (StandInHost.RunFrame) turns it into held/down/up state.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, bool> pendingKeys = new Dictionary<KeyCode, bool>();
        private static readonly HashSet<KeyCode> pressedOnce = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();

        /// <summary>Axes and buttons of the input settings, by name: a button is held while its value is not 0.</summary>
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> pendingAxes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static Vector3 pendingMousePosition;
        private static string typed = "";

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown => down.Count > 0 || buttonsDown.Count > 0;

        /// <summary>The characters of the keys that went down this frame.</summary>
        public static string inputString => typed;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            // An axis the host never set gives 0 here. Unity throws an ArgumentException for a
            // name that is not set up in the input settings. Unity also smooths keyboard axes by
            // their sensitivity and gravity, while here the value jumps straight to what the host
            // set.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);

        public static string[] GetJoystickNames()
        {
            // Always empty here; Unity names the joysticks that are connected.
            return new string[0];
        }

        internal static void PressKey(KeyCode key)
        {
            pressedOnce.Add(key);
        }

        internal static void SetKey(KeyCode key, bool isDown)
        {
            pendingKeys[key] = isDown;
        }

        internal static void SetAxis(string name, float value)
        {
            pendingAxes[name] = value;
        }

        internal static void SetMousePosition(Vector3 position)
        {
            pendingMousePosition = position;
            mousePosition = position;
        }

        /// <summary>Turns what the host set since the last frame into this frame's state.</summary>
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            foreach (KeyCode key in releaseNextFrame)
            {
                if (!pressedOnce.Contains(key) && !(pendingKeys.TryGetValue(key, out bool stays) && stays))
                {
                    Release(key);
                }
            }
            releaseNextFrame.Clear();
            foreach (KeyValuePair<KeyCode, bool> change in pendingKeys)
            {
                if (change.Value)
                {
                    Press(change.Key);
                }
                else
                {
                    Release(change.Key);
                }
            }
            pendingKeys.Clear();
            foreach (KeyCode key in pressedOnce)
            {
                Press(key);
                releaseNextFrame.Add(key);
            }
            pressedOnce.Clear();
            foreach (KeyValuePair<string, float> change in pendingAxes)
            {
                bool wasDown = GetAxis(change.Key) != 0f;
                bool isDown = change.Value != 0f;
                if (isDown && !wasDown)
                {
                    buttonsDown.Add(change.Key);
                }
                else if (!isDown && wasDown)
                {
                    buttonsUp.Add(change.Key);
                }
                axes[change.Key] = change.Value;
            }
            pendingAxes.Clear();
            mousePosition = pendingMousePosition;
            typed = TypedText();
        }

        private static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        private static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>
        /// Only these keys make text: letters (upper case while Shift is held), codes Space to At
        /// as their own character, Backspace, and Return or KeypadEnter. So Shift+A gives 'A', but
        /// Shift+1 gives '1', where Unity gives the character the keyboard types ('!'). The
        /// characters come in the order the down set yields them, not in press order.
        /// </summary>
        private static string TypedText()
        {
            StringBuilder text = new StringBuilder();
            bool shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
            foreach (KeyCode key in down)
            {
                if (key >= KeyCode.A && key <= KeyCode.Z)
                {
                    char c = (char)('a' + (key - KeyCode.A));
                    text.Append(shift ? char.ToUpperInvariant(c) : c);
                }
                else if (key >= KeyCode.Space && key <= KeyCode.At)
                {
                    text.Append((char)key);
                }
                else if (key == KeyCode.Backspace)
                {
                    text.Append('\b');
                }
                else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                {
                    text.Append('\n');
                }
            }
            return text.ToString();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pendingKeys.Clear();
            pressedOnce.Clear();
            releaseNextFrame.Clear();
            axes.Clear();
            pendingAxes.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            pendingMousePosition = Vector3.zero;
            mousePosition = Vector3.zero;
            typed = "";
        }
    }

    /// <summary>The engine's key codes, with the engine's numbers (key bindings are saved by name).</summary>
    public enum KeyCode
    {
        /// <summary>
        /// Unity's enum has more members, such as Joystick1Button0 and those after it; names
        /// missing here don't exist in this stub.
        /// </summary>
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        LeftCurlyBracket = 123,
        Pipe = 124,
        RightCurlyBracket = 125,
        Tilde = 126,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        F13 = 294,
        F14 = 295,
        F15 = 296,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton2 = 332,
        JoystickButton3 = 333,
        JoystickButton4 = 334,
        JoystickButton5 = 335,
        JoystickButton6 = 336,
        JoystickButton7 = 337,
        JoystickButton8 = 338,
        JoystickButton9 = 339,
        JoystickButton10 = 340,
        JoystickButton11 = 341,
        JoystickButton12 = 342,
        JoystickButton13 = 343,
        JoystickButton14 = 344,
        JoystickButton15 = 345,
        JoystickButton16 = 346,
        JoystickButton17 = 347,
        JoystickButton18 = 348,
        JoystickButton19 = 349
    }
}
